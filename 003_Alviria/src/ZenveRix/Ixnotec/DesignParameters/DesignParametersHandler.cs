/*
 * Writes fire-engineering design data from the Revit model onto the fire analytical model. For
 * each analytical room it first copies the room code. It then builds JSON-style objects keyed by
 * scenario number for population type, fire load type, burning start time and fire point. These
 * come from the parent space's instance comment or, when that yields no scenarios, from the
 * handler's type map keyed by the room code. Room values go to the analytical room and, when one
 * exists, its associated room shell. Doors get openness and passability objects from their parent
 * element's comment, written only to the analytical door.
 */
using Alviria.Revit.Analysis;
using Autodesk.Revit.DB;
using System.Globalization;

namespace ZenveRix.Ixnotec.DesignParameters
{
    public partial class DesignParametersHandler
    {
        /// <summary>
        /// Runs the room pass and then the door pass. The two write to different analytical
        /// elements: rooms and shells versus doors.
        /// </summary>
        static internal void SyncParametersToAnalyticalModel(DesignParametersHandler handler, FireAnalyticalModel analyticalView)
        {
            SyncScenarioToSpace(handler, analyticalView);
            SyncDoorOpennessToOpening(handler, analyticalView);
        }

        /// <summary>
        /// A parent comment that parses into at least one scenario takes precedence for a room, and
        /// the type map is then skipped for it. This holds even if every filter below rejects all
        /// scenarios. Otherwise the type map supplies a full set of values with defaults.
        /// </summary>
        static private void SyncScenarioToSpace(DesignParametersHandler handler, FireAnalyticalModel analyticalView)
        {
            Document doc = analyticalView.Representation.Document;
            // The type map is fetched once, before the loop, and reused for every room's fallback
            // lookup.
            var typeMap = handler.GetTypesMap();

            foreach (FireAnalyticalModelRoom mass in analyticalView.GetAnalyticalRooms())
            {
                string name = mass.Name;
                // The room code serves both as the fire engineering type written below and as the
                // key into the type map for the fallback.
                string type = mass.Code;

                AnalyticalRoomShell roomShell = mass.GetAssociatedRoomShell();
                // The type is written before any comment lookup, so rooms without comments or
                // type-map entries still receive it.
                mass.SetParameter(s_FireEngineeringTypePropertyName, type);

                if (roomShell != null)
                {
                    roomShell.SetParameter(s_FireEngineeringTypePropertyName, type);
                }


                // ParentId links the analytical room to the model element whose instance comment
                // holds per-room scenario data.
                var spaceId = mass.ParentId;

                Element space = doc.GetElement(spaceId);

                // A missing parent element or comments parameter leaves commentText null, which
                // sends the room straight to the type-map fallback.
                Parameter commentP = null;
                if (space != null)
                    commentP = space.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);

                string commentText = null;
                if (commentP != null)
                    commentText = commentP.AsString();

                // The whitespace check also covers empty text, so blank comments fall through to
                // the type map.
                if (!string.IsNullOrEmpty(commentText) && !string.IsNullOrWhiteSpace(commentText))
                {
                    var scenarios = handler.ParseCommentString(commentText);

                    // Zero parsed scenarios also fall through to the type map. Any other count
                    // ends this room's processing at the continue statements below.
                    if (scenarios.Count > 0)
                    {
                        string str = string.Empty;


                        // Only scenarios with a positive population type are written. Scenarios 1
                        // and 2 carrying 2 and 0 make str "1":2, with a trailing comma.
                        foreach (var s in scenarios)
                        {
                            if(s.PopulationType>0)
                            {
                                var value = s.PopulationType;
                                var property = s.Number;
                                string format = "\"{0}\":{1},";

                                str += string.Format(format, property, value);
                            }
                        }


                        // If no scenario passed the filter, str stays empty and the parameter is
                        // left untouched on both elements. The Substring call below needs at least
                        // one character.
                        if (!string.IsNullOrEmpty(str))
                        {
                            string backBracket = "}";

                            // Dropping the last character removes the trailing comma before the
                            // brace is appended, so "1":2, becomes {"1":2} once the opening brace
                            // is prepended.
                            string temp1 = str.Substring(0, str.Length - 1) + backBracket;
                            string temp2 = string.Format("{0}", temp1);

                            string populationType = "{" + temp2;

                            string parameter = DesignParametersHandler.s_PopulationTypePropertyName;
                            mass.SetParameter(parameter, populationType);

                            {
                                // The shell's string is rebuilt from the same str, so it matches
                                // what was written to the room.
                                temp1 = str.Substring(0, str.Length - 1) + backBracket;
                                temp2 = string.Format("{0}", temp1);

                                populationType = "{" + temp2;

                                parameter = DesignParametersHandler.s_PopulationTypePropertyName;

                                if(roomShell != null)
                                roomShell.SetParameter(parameter, populationType);
                            }
                        }


                        // str is cleared so each property's object contains only its own entries.
                        str = string.Empty;


                        foreach (var s in scenarios)
                        {
                            // This uses the same positive-only filter and object shape as
                            // population type, written under the fire load type property.
                            if (s.FireLoadType > 0)
                            {
                                var value2 = s.FireLoadType;
                                var property2 = s.Number;
                                string format = "\"{0}\":{1},";

                                str += string.Format(format, property2, value2);
                            }
                        }


                        if (!string.IsNullOrEmpty(str))
                        {
                            string backBracket = "}";
                            string temp1 = str.Substring(0, str.Length - 1) + backBracket;
                            string temp2 = string.Format("{0}", temp1);

                            string fireLoadType = "{" + temp2;

                            string parameter = DesignParametersHandler.s_FireLoadTypePropertyName;
                            mass.SetParameter(parameter, fireLoadType);

                            {
                                backBracket = "}";
                                temp1 = str.Substring(0, str.Length - 1) + backBracket;
                                temp2 = string.Format("{0}", temp1);

                                fireLoadType = "{" + temp2;

                                parameter = DesignParametersHandler.s_FireLoadTypePropertyName;

                                if(roomShell != null)
                                roomShell.SetParameter(parameter, fireLoadType);
                            }
                        }


                        str = string.Empty;

                        foreach (var s in scenarios)
                        {
                            if (s.StartTimeOfBurning > 0)
                            {
                                var value3 = s.StartTimeOfBurning;
                                var property3 = s.Number;
                                string format = "\"{0}\":{1},";

                                // Invariant culture keeps the decimal separator of any fractional
                                // start time a period. A comma separator would break the
                                // comma-separated object.
                                str += string.Format(CultureInfo.InvariantCulture, format, property3, value3);
                            }
                        }

                        if (!string.IsNullOrEmpty(str))
                        {
                            string backBracket = "}";
                            string temp1 = str.Substring(0, str.Length - 1) + backBracket;
                            string temp2 = string.Format("{0}", temp1);

                            string fireLoadType = "{" + temp2;

                            string parameter = DesignParametersHandler.s_StartTimeOfBurningPropertyName;
                            mass.SetParameter(parameter, fireLoadType);

                            {
                                backBracket = "}";
                                temp1 = str.Substring(0, str.Length - 1) + backBracket;
                                temp2 = string.Format("{0}", temp1);

                                fireLoadType = "{" + temp2;
                                parameter = DesignParametersHandler.s_StartTimeOfBurningPropertyName;

                                if(roomShell != null)
                                roomShell.SetParameter(parameter, fireLoadType);
                            }
                        }

                        str = string.Empty;

                        foreach (var s in scenarios)
                        {
                            // double.MinValue on either coordinate marks an unset fire point, and
                            // such scenarios are left out of this object.
                            if (s.FirePointX == double.MinValue || s.FirePointY == double.MinValue)
                            {
                                continue;
                            }
                            
                            {
                                var value4 = s.FirePointY;
                                // value5 is X and value4 is Y, so the array reads [X,Y]. For
                                // example, scenario 3 at (2.5, 4) gives "3":[2.5,4].
                                var value5 = s.FirePointX;
                                var property4 = s.Number;
                                string format = "\"{0}\":[{1},{2}],";

                                str += string.Format(CultureInfo.InvariantCulture, format, property4, value5, value4);
                            }
                        }


                        // Both this continue and the one after the else skip the type-map block.
                        // So once comment scenarios exist, the type map is never used for this
                        // room, even when no fire point was written.
                        if (string.IsNullOrEmpty(str))
                            continue;
                        else
                        {
                            string backBracket = "}";
                            string temp1 = str.Substring(0, str.Length - 1) + backBracket;
                            string temp2 = string.Format("{0}", temp1);

                            string fireLoadType = "{" + temp2;

                            string parameter = DesignParametersHandler.s_FirePointPropertyName;
                            mass.SetParameter(parameter, fireLoadType);

                            if (roomShell != null)
                            {
                                backBracket = "}";
                                temp1 = str.Substring(0, str.Length - 1) + backBracket;
                                temp2 = string.Format("{0}", temp1);

                                fireLoadType = "{" + temp2;
                                parameter = DesignParametersHandler.s_FirePointPropertyName;

                                roomShell.SetParameter(parameter, fireLoadType);
                            }
                        }

                        continue;
                    }
                }


                // This is the fallback for a missing, blank or scenario-less comment. The
                // do/while(false) body runs exactly once. Room codes absent from the type map get
                // no scenario properties.
                do
                {
                    if (typeMap.ContainsKey(type))
                    {
                        string str = string.Empty;
                        var scenariosOfTypes = typeMap[type];

                        // Unlike the comment path, every scenario of the type is written, with
                        // non-positive population types defaulting to 1. Scenario 1 at 0 and
                        // scenario 2 at 3 give {"1":1,"2":3}.
                        foreach (var s in scenariosOfTypes)
                        {
                            if (s.PopulationType <= 0)
                                str += string.Format("\"{0}\":{1},", s.Number, 1);
                            else
                                str += string.Format("\"{0}\":{1},", s.Number, s.PopulationType);
                        }

                        string backBracket = "}";
                        string temp1 = str.Substring(0, str.Length - 1) + backBracket;
                        string temp2 = string.Format("{0}", temp1);

                        var _populationType = "{" + temp2;
                        string parameter = DesignParametersHandler.s_PopulationTypePropertyName;
                        mass.SetParameter(parameter, _populationType);

                        // The shell receives a string rebuilt from the same str, identical to the
                        // room's value.
                        if (roomShell != null)
                        {
                            backBracket = "}";
                            temp1 = str.Substring(0, str.Length - 1) + backBracket;
                            temp2 = string.Format("{0}", temp1);

                            _populationType = "{" + temp2;

                            parameter = DesignParametersHandler.s_PopulationTypePropertyName;

                            roomShell.SetParameter(parameter, _populationType);
                        }

                        str = string.Empty;
                        foreach (var s in scenariosOfTypes)
                        {
                            // Non-positive fire load types also default to 1, so every scenario
                            // number of the type appears in the object.
                            if (s.FireLoadType <= 0)
                                str += string.Format("\"{0}\":{1},", s.Number, 1);
                            else
                                str += string.Format("\"{0}\":{1},", s.Number, s.FireLoadType);
                        }

                        backBracket = "}";
                        temp1 = str.Substring(0, str.Length - 1) + backBracket;
                        temp2 = string.Format("{0}", temp1);

                        var _fireLoadType = "{" + temp2;
                        parameter = DesignParametersHandler.s_FireLoadTypePropertyName;
                        mass.SetParameter(parameter, _fireLoadType);

                        if (roomShell != null)
                        {
                            backBracket = "}";
                            temp1 = str.Substring(0, str.Length - 1) + backBracket;
                            temp2 = string.Format("{0}", temp1);

                            _fireLoadType = "{" + temp2;

                            parameter = DesignParametersHandler.s_FireLoadTypePropertyName;

                            roomShell.SetParameter(parameter, _fireLoadType);
                        }

                        str = string.Empty;
                        foreach (var s in scenariosOfTypes)
                        {
                            // Non-positive start times are written as 0. That branch formats
                            // without invariant culture, which prints zero the same way in any
                            // culture.
                            if (s.StartTimeOfBurning <= 0.0d)
                            { str += string.Format("\"{0}\":{1},", s.Number, 0.0d); }
                            else
                            { str += string.Format(CultureInfo.InvariantCulture, "\"{0}\":{1},", s.Number, s.StartTimeOfBurning); }
                        }

                        backBracket = "}";
                        temp1 = str.Substring(0, str.Length - 1) + backBracket;
                        temp2 = string.Format("{0}", temp1);

                        var _startTimeOfBurning = "{" + temp2;

                        parameter = DesignParametersHandler.s_StartTimeOfBurningPropertyName;
                        mass.SetParameter(parameter, _startTimeOfBurning);

                        if (roomShell != null)
                        {
                            backBracket = "}";
                            temp1 = str.Substring(0, str.Length - 1) + backBracket;
                            temp2 = string.Format("{0}", temp1);

                            _startTimeOfBurning = "{" + temp2;

                            parameter = DesignParametersHandler.s_StartTimeOfBurningPropertyName;

                            roomShell.SetParameter(parameter, _startTimeOfBurning);
                        }

                        str = string.Empty;
                        foreach (var s in scenariosOfTypes)
                        {
                            // An unset fire point (either coordinate at double.MinValue) becomes
                            // [0,0] rather than being dropped, so every scenario number stays
                            // present.
                            if (s.FirePointX == double.MinValue || s.FirePointY == double.MinValue)
                                str += string.Format("\"{0}\":[{1},{2}],", s.Number, 0, 0);
                            else
                            {
                                str += string.Format(CultureInfo.InvariantCulture, "\"{0}\":[{1},{2}],", s.Number, s.FirePointX, s.FirePointY);
                            }
                        }

                        backBracket = "}";
                        temp1 = str.Substring(0, str.Length - 1) + backBracket;
                        temp2 = string.Format("{0}", temp1);

                        var _firePoint = "{" + temp2;
                        parameter = DesignParametersHandler.s_FirePointPropertyName;
                        // Fire point goes to the room last, after population type, fire load type
                        // and start time, each built from a freshly cleared str.
                        mass.SetParameter(parameter, _firePoint);

                        if (roomShell != null)
                        {
                            backBracket = "}";
                            temp1 = str.Substring(0, str.Length - 1) + backBracket;
                            temp2 = string.Format("{0}", temp1);

                            _firePoint = "{" + temp2;
                            parameter = DesignParametersHandler.s_FirePointPropertyName;

                            roomShell.SetParameter(parameter, _firePoint);
                        }
                    }
                }
                while (false);

            }
        }


        /// <summary>
        /// Each analytical door gets coefficients only from its parent element's instance comment,
        /// with no type-map fallback. A door is skipped when its parent element, the comments
        /// parameter or non-blank text is missing.
        /// </summary>
        static private void SyncDoorOpennessToOpening(DesignParametersHandler handler, FireAnalyticalModel analyticalView)
        {
            Document doc = analyticalView.Representation.Document;

            handler.GetTypesMap();

            foreach (FireAnalyticalModelDoor openingElement in analyticalView.GetAnalyticalDoors())
            {
                var doorId = openingElement.ParentId;
                Element door = doc.GetElement(doorId);
                if (door == null)
                    continue;

                Parameter commentP = door.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);

                if (commentP == null)
                    continue;

                string commentText = commentP.AsString();

                if (string.IsNullOrEmpty(commentText) || string.IsNullOrWhiteSpace(commentText))
                    continue;

                // The same comment parser as the room pass turns the text into scenarios, each
                // carrying its own number and door coefficients.
                var scenarios = handler.ParseCommentString(commentText);

                if (scenarios.Count > 0)
                {
                    string str = string.Empty;

                    foreach (var s in scenarios)
                    {
                        // Only coefficients exactly equal to 0 or 1 are written. Scenarios 1 and 2
                        // with openness 1 and 0.5 give {"1":1}.
                        if (s.OpennessCoef == 0 || s.OpennessCoef == 1)
                        {
                            // After the cast to double, the values 0 and 1 format as 0 and 1 under
                            // any culture.
                            var value = (double)s.OpennessCoef;
                            var property = s.Number;
                            string format = "\"{0}\":{1},";

                            str += string.Format(format, property, value);
                        }
                    }


                    // An empty str, meaning no scenario had a coefficient of 0 or 1, leaves the
                    // door's openness parameter unset.
                    if (!string.IsNullOrEmpty(str))
                    {
                        string backBracket = "}";

                        // Trimming the trailing comma and wrapping in braces produces the same
                        // object shape as the room properties.
                        string temp1 = str.Substring(0, str.Length - 1) + backBracket;
                        string temp2 = string.Format("{0}", temp1);

                        string populationType = "{" + temp2;

                        string parameter = DesignParametersHandler.s_OpennessCoefPropertyName;
                        openingElement.SetParameter(parameter, populationType);
                    }


                    // str is cleared so the passability object holds no openness entries.
                    str = string.Empty;

                    foreach (var s in scenarios)
                    {
                        // Passability follows the same rule: only values of exactly 0 or 1 are
                        // included, keyed by scenario number.
                        if (s.PassabilityCoef == 0 || s.PassabilityCoef == 1)
                        {
                            var value = (double)s.PassabilityCoef;
                            var property = s.Number;
                            string format = "\"{0}\":{1},";

                            str += string.Format(format, property, value);
                        }
                    }

                    // As with openness, the parameter is written only when at least one scenario
                    // qualified.
                    if (!string.IsNullOrEmpty(str))
                    {
                        string backBracket = "}";

                        string temp1 = str.Substring(0, str.Length - 1) + backBracket;
                        string temp2 = string.Format("{0}", temp1);

                        string populationType = "{" + temp2;

                        string parameter = DesignParametersHandler.s_PassabilityCoefPropertyName;
                        openingElement.SetParameter(parameter, populationType);
                    }

                }
            }
        }
    }
}
