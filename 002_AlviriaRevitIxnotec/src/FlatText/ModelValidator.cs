/*
 * Checks the data sections of an IxnotecModel against schedules in model.UndefinedScheldues, which
 * are matched by their trimmed lower-case name. Validate runs the LCase, reference, TenType and
 * E-case checks in that order, and each check collects a message for each problem it finds. Each
 * section needs a named schedule to exist, and every item's key field (Type, TimePeriod, GroupNum,
 * MovCaseNum) must be a key of that schedule's Items. Some checks fall back to the "@a-std"
 * schedule, where a single item with a matching first parameter is enough. Messages gather in one
 * list that is read through GetMessages.
 */
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class ModelValidator
    {
        /// <summary>
        /// Filled by the checks and never cleared, so messages from repeated Validate calls on one
        /// instance pile up.
        /// </summary>
        private List<string> _messages;

        public ModelValidator()
        {
            _messages = null;
            _messages = new List<string>();
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first failing check, so later checks are skipped and
        /// add no messages. For example, if the LCase check fails, reference, TenType and E-case
        /// problems go unreported in that call.
        /// </summary>
        public bool Validate(IxnotecModel model)
        {
            return ValidateLCaseData(model) && ValidateReferences(model) && ValidateTentypes(model)
                   && ValidateECases(model);
        }

        /// <summary>
        /// Gets messages from validator
        /// </summary>
        /// <returns>list of strings</returns>
        public IReadOnlyList<string> GetMessages()
        {
            // Returns the same list the checks append to, so it also shows messages added by later
            // Validate calls.
            return _messages;
        }

        /// <summary>
        /// Validation of LCaseData
        /// </summary>
        /// <param name="model">rowpack data</param>
        /// <returns>true/false</returns>
        private bool ValidateLCaseData(IxnotecModel model)
        {
            bool isValid = true;
            // A model with no LCase items passes without looking up any schedule.
            if (model.LCaseData.Items.Count > 0)
            {
                UndefinedScheldue floadShedule = null;

                // The loop does not stop at a match, so if several schedules share the name, the
                // last one is used.
                foreach (UndefinedScheldue shedule in model.UndefinedScheldues)
                {
                    var f = shedule.Name.ToLower().Trim();
                    if (f.Equals("@a-fload")) floadShedule = shedule;
                }

                if (floadShedule == null)
                {
                    UndefinedScheldue floadAstdShedule = null;
                    foreach (UndefinedScheldue shedule in model.UndefinedScheldues)
                    {
                        var f = shedule.Name.ToLower().Trim();
                        if (f.Equals("@a-std")) floadAstdShedule = shedule;
                    }

                    if (floadAstdShedule != null)
                    {
                        // Fallback: a single "@a-std" item whose first parameter is 202 or 10
                        // makes the whole check pass at once, without comparing any LCase type.
                        foreach (var item in floadAstdShedule.Items)
                        {
                            if (item.Value.Params.Count > 0 && (item.Value.Params[0] == 202 || item.Value.Params[0] == 10))
                            {
                                return true;
                            }
                        }
                    }

                    // Reached when there is neither a fload schedule nor a matching "@a-std" item;
                    // the per-item loop below does not run.
                    _messages.Add(StringConstants.MSG_FTMV100_MISSING_FLOAD_FILE);
                    return false;
                }

                // Every item is checked even after a failure, so each missing type gets its own
                // message. For example, types 1, 2, 3 against fload keys {1, 3} add one message
                // ending "(2)" and return false.
                foreach (var lCaseItem in model.LCaseData.Items)
                {
                    bool existsItem = false;
                    foreach (var floadItem in floadShedule.Items)
                    {
                        if (floadItem.Key != lCaseItem.Value.Type) continue;
                        existsItem = true;
                        break;
                    }

                    if (!existsItem)
                    {
                        _messages.Add(string.Format("{0} ({1})", StringConstants.MSG_FTMV105_MISSING_SPECIFIED_FIRE_LOAD_TYPE, lCaseItem.Value.Type));
                    }

                    // Once any item is missing, isValid stays false for the rest of the loop.
                    if (isValid && existsItem)
                    {
                        isValid = true;
                    }
                    else
                    {
                        isValid = false;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validation of References
        /// </summary>
        /// <param name="model">rowpack data</param>
        /// <returns>true/false</returns>
        private bool ValidateReferences(IxnotecModel model)
        {
            bool isValid = true;
            if (model.References.Items.Count > 0)
            {
                UndefinedScheldue tspanShedule = null;

                foreach (UndefinedScheldue shedule in model.UndefinedScheldues)
                {
                    var f = shedule.Name.ToLower().Trim();
                    if (f.Equals("@a-tspan")) tspanShedule = shedule;
                }

                // There is no "@a-std" fallback here, so a missing tspan schedule always fails
                // when references exist.
                if (tspanShedule == null)
                {
                    _messages.Add(StringConstants.MSG_FTMV101_MISSING_TSPAN_FILE);
                    return false;
                }

                // Each reference's TimePeriod must equal a key of the tspan schedule, and every
                // missing period is reported.
                foreach (var itemRef in model.References.Items)
                {
                    bool existsItem = false;
                    foreach (var tspanItem in tspanShedule.Items)
                    {
                        if (tspanItem.Key != itemRef.Value.TimePeriod) continue;
                        existsItem = true;
                        break;
                    }

                    if (!existsItem)
                    {
                        _messages.Add(string.Format("{0} ({1})", StringConstants.MSG_FTMV106_MISSING_SPECIFIED_TIME_PERIOD, itemRef.Value.TimePeriod));
                    }

                    if (isValid && existsItem)
                    {
                        isValid = true;
                    }
                    else
                    {
                        isValid = false;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validation of TenTypes
        /// </summary>
        /// <param name="model">rowpack data</param>
        /// <returns>true/false</returns>
        private bool ValidateTentypes(IxnotecModel model)
        {
            bool isValid = true;
            if (model.TenTypes.Items.Count > 0)
            {
                UndefinedScheldue tenTypesShedule = null;

                foreach (UndefinedScheldue shedule in model.UndefinedScheldues)
                {
                    var f = shedule.Name.ToLower().Trim();
                    if (f.Equals("@a-gten")) tenTypesShedule = shedule;
                }

                if (tenTypesShedule == null)
                {
                    UndefinedScheldue tenTypesAstdShedule = null;
                    foreach (UndefinedScheldue shedule in model.UndefinedScheldues)
                    {
                        var f = shedule.Name.ToLower().Trim();
                        if (f.Equals("@a-std")) tenTypesAstdShedule = shedule;
                    }

                    // Same fallback as for LCase data, but the accepted first-parameter codes are
                    // 105 or 10. A match passes without checking any GroupNum.
                    if (tenTypesAstdShedule != null)
                    {
                        foreach (var item in tenTypesAstdShedule.Items)
                        {
                            if (item.Value.Params.Count > 0 && (item.Value.Params[0] == 105 || item.Value.Params[0] == 10))
                            {
                                return true;
                            }
                        }
                    }

                    _messages.Add(StringConstants.MSG_FTMV102_MISSING_GTEN_FILE);
                    return false;
                }

                // Each TenType item's GroupNum must be a key of the gten schedule; misses are
                // reported one by one and make the result false.
                foreach (var itemRef in model.TenTypes.Items)
                {
                    bool existsItem = false;
                    foreach (var tenItem in tenTypesShedule.Items)
                    {
                        if (tenItem.Key != itemRef.Value.GroupNum) continue;
                        existsItem = true;
                        break;
                    }

                    if (!existsItem)
                    {
                        _messages.Add(string.Format("{0} ({1})", StringConstants.MSG_FTMV107_MISSING_SPECIFIED_POPULATION_GROUP_NUMBER, itemRef.Value.GroupNum));
                    }

                    if (isValid && existsItem)
                    {
                        isValid = true;
                    }
                    else
                    {
                        isValid = false;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validation of E-Cases
        /// </summary>
        /// <param name="model">rowpack data</param>
        /// <returns>true/false</returns>
        private bool ValidateECases(IxnotecModel model)
        {
            bool isValid = true;
            if (model.ECase.Items.Count > 0)
            {
                // Schedules are looked up again for every E-case. Failures set isValid but do not
                // return, so one call can report several problems for each E-case.
                foreach (var itemEcase in model.ECase.Items)
                {
                    UndefinedScheldue movShedule = null;
                    foreach (UndefinedScheldue shedule in model.UndefinedScheldues)
                    {
                        var f = shedule.Name.ToLower().Trim();
                        // The expected name embeds the E-case's MovFuncCaseNum; for example, a
                        // value of 3 looks for "@a-fmove-3" among the lower-cased names.
                        if (f.Equals(string.Format("@a-fmove-{0}", itemEcase.Value.MovFuncCaseNum)))
                            movShedule = shedule;
                    }

                    if (movShedule == null)
                    {
                        UndefinedScheldue movAStdShedule = null;
                        foreach (UndefinedScheldue shedule in model.UndefinedScheldues)
                        {
                            var f = shedule.Name.ToLower().Trim();
                            if (f.Equals("@a-std"))
                                movAStdShedule = shedule;
                        }

                        bool isFind = false;
                        if (movAStdShedule != null)
                        {
                            // Unlike the other fallbacks, a matching "@a-std" item (first
                            // parameter 102 or 10) only sets isFind; the movcase check below still
                            // runs.
                            foreach (var store in movAStdShedule.Items)
                            {
                                if (store.Value.Params.Count > 0)
                                {
                                    if (store.Value.Params[0] == 102 ||
                                        store.Value.Params[0] == 10)
                                    {
                                        isFind = true;
                                    }
                                }
                            }
                        }

                        if (!isFind)
                        {
                            _messages.Add(string.Format("{0} ({1})", StringConstants.MSG_FTMV103_MISSING_FMOVE_FILE,
                                itemEcase.Value.MovFuncCaseNum));
                            isValid = false;
                        }
                    }

                    UndefinedScheldue movCaseShedule = null;
                    foreach (UndefinedScheldue shedule in model.UndefinedScheldues)
                    {
                        var f = shedule.Name.ToLower().Trim();
                        if (f.Equals("@a-movcase")) movCaseShedule = shedule;
                    }

                    // With no movcase schedule, this message is added once per E-case, for example
                    // twice for two E-cases.
                    if (movCaseShedule == null)
                    {
                        _messages.Add(StringConstants.MSG_FTMV104_MISSING_MOVCASE_FILE);
                        isValid = false;
                    }
                    else
                    {
                        // The E-case's MovCaseNum must be a key of the movcase schedule's Items.
                        if (!movCaseShedule.Items.ContainsKey(itemEcase.Value.MovCaseNum))
                        {
                            _messages.Add(string.Format("{0} ({1})", StringConstants.MSG_FTMV108_MISSING_SPECIFIED_MOVEMENT_SCENARIO, itemEcase.Value.MovCaseNum));
                            isValid = false;
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validation of F-Cases
        /// </summary>
        /// <param name="model">rowpack data</param>
        /// <returns>true/false</returns>
        private bool ValidateFCases(IxnotecModel model)
        {
            bool isValid = true;

            return isValid;
        }
    }
}
