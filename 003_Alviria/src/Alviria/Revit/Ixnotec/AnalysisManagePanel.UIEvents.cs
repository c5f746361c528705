/*
 * Handles the panel's WPF events for reviewing simulation results. Most buttons, and some combo
 * boxes, do no work themselves: they record a RequestId on one of two external-event handlers and
 * raise its event. ResultsDisplayExternalEventHandler takes view, palette, slice and animation
 * requests, and DockableManagePaneRequestHandler takes image, description and session requests.
 * The selection handlers for servers, modelings, modeling types, data, view and value types
 * instead read the imported IxnotecModel in importedResults_ and refill the dependent combo boxes,
 * the time slider and the population groups, so a change at one level cascades to the lists below
 * it. There are two parallel result groups, each with its own control holder and value-type map.
 * Region objects and slice settings are kept as panel state.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Services;
using Alviria.Revit.Utils;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace Alviria.Revit.Ixnotec
{
    public abstract partial class AnalysisManagePanel : IManagePanel
    {
        #region UI_events

        /**
         * @brief событие- кнопка "Сброс вида"
         */
        protected void OnResetRegionViewButtonClick(object sender, RoutedEventArgs e)
        {
            // Every request follows the same two steps: Make stores the RequestId on the handler,
            // here with this panel as the second argument, and Raise then fires the handler's
            // event. Make must come first or the handler would act on an older request. If
            // GetEventHandler returns null, the ?. operators skip both calls and the click does
            // nothing.
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.ResetRegionView, this);
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();

        }

        /**
         * @brief событие- кнопка "Показать M-значения"
         */
        protected void OnShowMValuesButtonClick(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // Unlike the reset-view request, this one passes null instead of the panel, so
            // SHOW_M_VALUES reaches the handler with no panel reference.
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.ShowMValuesTable, null);
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();
        }

        /**
         * @brief событие- кнопка "Показать пирротекст"
         * @note Выводит на экран "пирротекст"
         */
        protected void OnShowPyrotextButtonClick(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // Goes to DockableManagePaneRequestHandler rather than the results display handler,
            // and its Make call takes only the request id.
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.ViewPyrotext);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        /**
         * @brief событие- кнопка "Сохранить снимек окна" 1
         */
        protected void OnSaveImageButtonClick(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // Sends the same SAVE_VIEW request as OnModelSaveViewButton_Click, so both buttons
            // produce the identical request.
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.SaveImage);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        /**
         * @brief событие- кнопка "Сохранить снимек окна" 2
         */

        protected void OnSaveImageWithScaleButtonClick(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // Differs from OnSaveImageButtonClick only in the request id, SAVE_VIEW_WITH_SCALE; no
            // panel reference or other argument is sent.
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.SaveImageWithScale);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        /**
         * @brief событие- кнопка "Дополнить иллюстрацию"
         */
        protected void OnAppendImageButtonClick(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // Uses APPEND_IMAGE, which is a separate request from the APPEND_MODEL_VIEW sent by
            // OnModelAppendViewButton_Click.
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.AppendImageToPyrotext);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        /**
         * @brief событие- кнопка "Показать иллюстрирующий вид"
         */
        protected void OnShowViewButtonClick(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // Uses SHOW_VIEW, which is a separate request from the SHOW_MODEL_VIEW sent by
            // OnModelShowViewButton_Click.
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.ViewPyrotextImages);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        /**
         * @brief событие- выбор варианта из верхнего комбо-бокса панели "Настройка расчетов", не внутренний
         */
        protected void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Servers are matched by display name. The first ServerEntry whose Name equals the
            // selected string wins and the break ends the search, so a duplicate name later in the
            // list is never used. If nothing matches, for example when the selection is null,
            // TaskComboBox keeps its old items.
            foreach (ServerEntry se in CalculationCfg.Instance.Servers)
            {
                string SI = se.Name;

                if ((string)m_ServerCbx.SelectedItem == SI)
                {
                    // Clearing first keeps tasks from the previously selected server out of the
                    // new list.
                    TaskComboBox.Items.Clear();
                    // выбираем варианты расчетов
                    foreach (TaskEntry te in se.Tasks)
                    {
                        // Each task is shown as "Comment (Name)"; for example, comment Full run
                        // and name t1 give "Full run (t1)". The items hold only this text, not the
                        // TaskEntry itself.
                        TaskComboBox.Items.Add(string.Format("{0} ({1})", te.Comment, te.Name));
                    }
                    // выбираем 1-ый элемент из списка
                    if (TaskComboBox.Items.Count >= 1)
                    {
                        // A server with at least one task ends with its first task selected. With
                        // zero tasks the box stays empty and has no selection.
                        TaskComboBox.SelectedIndex = 0;
                    }
                    break;
                }
            }
        }
        /**
         * @brief событие- выбор варианта из нижнего комбо-бокса панели "Палитра"
         */
        protected void OnPaletteSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Passes the combo box on so that ChildStateChanged can check its name; only a box
            // whose name contains selected_palette leads to a palette update.
            ChildStateChanged(sender);
        }

        // слушатели

        /**
         * @brief событие- выбор варианта из верхнего комбо-бокса панели "Результаты"
         */
        protected void OnModelingSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // dt will hold the time step and ds the total calculated time. Null means not found
            // yet, which lets each default below apply on its own.
            double? dt = null;
            double? ds = null;
            IxnotecModel pm = importedResults_;
            if (pm != null)
            {
                foreach (MValueScheldue i in pm.MValues)
                {
                    // A schedule counts only if both its modeling and its case equal the current
                    // selections. The outer loop has no break, so when several schedules match, a
                    // later one can replace ds, and also dt if no step was found before.
                    if (i.Modeling == GetModeling() && i.Case == GetCase())
                    {
                        // The step is found through two links: the DSolv item numbered as the
                        // modeling gives DTimeNum, and the DTime item with that number gives Step.
                        // If the DTime lookup fails, the search moves on to the next DSolv item
                        // with that number.
                        foreach (KeyValuePair<int, DSolvItem> j in importedResults_.DSolv.Items)
                        {
                            if (j.Value.Number == GetModeling())
                            {
                                foreach (KeyValuePair<int, DTimeItem> k in importedResults_.DTime.Items)
                                {
                                    if (k.Value.Number == j.Value.DTimeNum)
                                    {
                                        dt = k.Value.Step;
                                        break;
                                    }
                                }
                                if (dt != null)
                                {
                                    break;
                                }
                            }
                        }
                        foreach (KeyValuePair<int, MValueItem> j in i.Items)
                        {
                            // The calculated time comes from the first MV_CALC_TIME item that has
                            // at least one parameter. Items with an empty Params list are passed
                            // over, so Params[0] is never read from an empty list.
                            if (j.Value.ValueType == MValueType.MV_CALC_TIME && j.Value.Params.Count >= 1)
                            {
                                ds = j.Value.Params[0];
                                break;
                            }
                        }
                    }
                }
            }
            // Fallbacks when no model is loaded or nothing matched: a step of 1.0 and a maximum of
            // 60.
            if (dt == null)
            {
                dt = 1.0;
            }
            if (ds == null)
            {
                ds = 60;
            }
            double step = (double)dt;
            double maxTime = (double)ds;
            // Example: a DTime step of 0.5 and a calculated time of 120 give a slider from 0 to
            // 120 in steps of 0.5. With no imported model it runs from 0 to 60 in steps of 1.
            SetSlider(0, maxTime, step);


            // первый контрол
            Dictionary<string, int> vtm = valueTypesMap_;
            ResultsViewType rvt = GetViewType();
            int dataType = GetDataType();
            UpdateValuesList(dataType, rvt, vtm);
            // The second result group is refreshed the same way from its own map and selections,
            // so a modeling change updates both groups.
            Dictionary<string, int> vtm2 = valueTypesMap2_;
            ResultsViewType rvt2 = GetViewType2();
            int dataType2 = GetDataType2();
            UpdateValuesList(dataType2, rvt2, vtm2);

        }

        /**
         * @brief событие- выбор варианта из комбо-бокса "Вид расчета"
         */
        protected virtual void OnModelingTypesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing happens unless the holder has a selected_modeling_type control, and the cast
            // that follows treats that control as a ComboBox.
            if (resultControlsHolder_.GetProperty("selected_modeling_type") is Control ctrl)
            {
                List<string> cs = new List<string>();
                ComboBox cb = (ComboBox)ctrl;

                // With no selected item the list stays empty and SetCases still receives it, which
                // leaves no cases to choose.
                if (cb.SelectedItem != null)
                {
                    if (cb.SelectedItem.ToString() == global::StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_EVAC_TYPE)
                    {
                        foreach (KeyValuePair<int, ECaseItem> i in importedResults_.ECase.Items)
                        {
                            // Case numbers are turned into strings and deduplicated with Contains,
                            // keeping the order in which they first appear. For example, ECase
                            // numbers 1, 2, 1 become "1", "2".
                            string cc = i.Value.Number.ToString();
                            if (!cs.Contains(cc))
                            {
                                cs.Add(cc);
                            }
                        }
                    }
                    else if (cb.SelectedItem.ToString() == global::StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_FH_TYPE)
                    {
                        // Fire-hazard cases come from the FireCase table under the same
                        // deduplication rule.
                        foreach (KeyValuePair<int, FireCaseItem> i in importedResults_.FireCase.Items)
                        {
                            string cc = i.Value.Number.ToString();
                            if (!cs.Contains(cc))
                            {
                                cs.Add(cc);
                            }
                        }
                    }
                    else
                    {
                        // так мы можем обработать случай цунами, когда случаи нет (!)
                        cs.Add("1");
                    }
                }
                SetCases(cs);
            }
        }

        /**
         * @brief событие- выбор варианта из справочника "Представление"
         */
        protected void OnDataTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // UpdateValuesList receives the same dictionary instance that the combo box is filled
            // from afterwards, so the box lists whatever keys that call leaves in valueTypesMap_.
            Dictionary<string, int> vtm = valueTypesMap_;
            ResultsViewType rvt = GetViewType();
            int dataType = GetDataType();
            UpdateValuesList(dataType, rvt, vtm);

            if (resultControlsHolder_.GetProperty("selected_value_type") is Control ctrl1)
            {
                var ctrl = (ComboBox)ctrl1;
                // Items are cleared before refilling so that keys from the previous data type do
                // not remain. Keys are then added in the dictionary's enumeration order.
                ctrl.Items.Clear();
                foreach (KeyValuePair<string, int> item in valueTypesMap_)
                {
                    ctrl.Items.Add(item.Key);
                }
                if (ctrl.Items.Count > 0)
                {
                    // In WPF, setting SelectedIndex raises this combo box's own SelectionChanged
                    // event, so selecting the first value type passes the change on to its
                    // listeners. An empty map leaves the box with no selection.
                    ctrl.SelectedIndex = 0;
                }
            }
        }

        protected void OnDataTypeSelectionChanged2(object sender, SelectionChangedEventArgs e)
        {
            // Mirrors OnDataTypeSelectionChanged for the second result group, using
            // resultControlsHolder2_ and valueTypesMap2_.
            Dictionary<string, int> vtm2 = valueTypesMap2_;
            ResultsViewType rvt2 = GetViewType2();
            int dataType2 = GetDataType2();
            UpdateValuesList(dataType2, rvt2, vtm2);

            if (resultControlsHolder2_.GetProperty("selected_value_type") is Control ctrl1)
            {
                var ctrl = (ComboBox)ctrl1;
                ctrl.Items.Clear();
                foreach (KeyValuePair<string, int> item in valueTypesMap2_)
                {
                    ctrl.Items.Add(item.Key);
                }
                if (ctrl.Items.Count > 0)
                {
                    ctrl.SelectedIndex = 0;
                }
            }
        }

        /**
         * @brief событие- изменение кол-ва значений видимости (?а не только видимости) по типу визуализации
         */
        protected void OnViewTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Dictionary<string, int> vtm = valueTypesMap_;
            ResultsViewType rvt = GetViewType();
            int dataType = GetDataType();
            UpdateValuesList(dataType, rvt, vtm);
            // On a view type change, only the first group refreshes the options list; the
            // second-group handler below has no UpdateOptionsList call.
            UpdateOptionsList();

            if (resultControlsHolder_.GetProperty("selected_value_type") is Control ctrl1)
            {
                var ctrl = (ComboBox)ctrl1;
                ctrl.Items.Clear();
                foreach (KeyValuePair<string, int> item in valueTypesMap_)
                {
                    ctrl.Items.Add(item.Key);
                }
                if (ctrl.Items.Count > 0)
                {
                    ctrl.SelectedIndex = 0;
                }
            }
        }

        protected void OnViewTypeSelectionChanged2(object sender, SelectionChangedEventArgs e)
        {
            // Second-group counterpart of the handler above: it refreshes valueTypesMap2_ and
            // refills the second holder's value-type box from it.
            Dictionary<string, int> vtm2 = valueTypesMap2_;
            ResultsViewType rvt2 = GetViewType2();
            int dataType2 = GetDataType2();
            UpdateValuesList(dataType2, rvt2, vtm2);

            if (resultControlsHolder2_.GetProperty("selected_value_type") is Control ctrl2)
            {
                var ctrl = (ComboBox)ctrl2;
                ctrl.Items.Clear();
                foreach (KeyValuePair<string, int> item in valueTypesMap2_)
                {
                    ctrl.Items.Add(item.Key);
                }
                if (ctrl.Items.Count > 0)
                {
                    ctrl.SelectedIndex = 0;
                }
            }
        }

        /**
         * @brief событие- выбор варианта из последнего комбо-бокса панели "Результаты"
         */
        protected void OnDisplayStyleSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // Sends UPDATE_VIEW with this panel, the same request used by the slider mouse-up and
            // by SetSliceInfos.
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.RefreshResults, this);
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();
        }

        /**
         * @brief событие- выбор варианта из комбо-бокса которые определяет параметры раскраски
         */
        protected void OnValueTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // All current selections are read up front. The lookups below use the modeling, value
            // type, data type and view type.
            int mId = GetModeling();
            int cId = GetCase();
            int dataType = GetDataType();
            ResultsViewType rvt = GetViewType();
            int vType = GetValueType();

            IxnotecModel pm = importedResults_;
            if (pm != null)
            {
                VNameScheldue vns = null;
                // Takes the first VName schedule for the selected modeling. If there is none, the
                // method returns early and the population groups stay as they were.
                foreach (VNameScheldue i in pm.VNames)
                {
                    if (i.Modeling == mId)
                    {
                        vns = i;
                        break;
                    }
                }

                if (vns == null)
                {
                    return; // тут что то не так
                }
                VNameItem vi = null;
                // vi only confirms that the modeling defines the chosen value type. If it does
                // not, the method again returns without touching the groups.
                foreach (KeyValuePair<int, VNameItem> i in vns.Items)
                {
                    if (i.Value.ValueType == vType)
                    {
                        vi = i.Value;
                        break;
                    }
                }

                if (vi == null)
                {
                    return; // тут что то пошло не так
                }

                List<int> gr = new List<int>();
                // Groups are collected only for RDDT_SOLV data shown in RVT_OBJECT view. Any other
                // combination passes an empty list to SetPopulationGroups.
                if (dataType == (int)ResultDisplayDataType.RDDT_SOLV &&
                     rvt == ResultsViewType.RVT_OBJECT)
                {
                    foreach (OValueScheldue i in importedResults_.OValues)
                    {
                        // Zero and negative NumberInGroup values are skipped, and each number is
                        // kept once in first-seen order. For example, 0, 2, 1, 2 give [2, 1].
                        if (i.NumberInGroup > 0 && !gr.Contains(i.NumberInGroup))
                        {
                            gr.Add(i.NumberInGroup);
                        }
                    }
                }
                SetPopulationGroups(gr);
            }
        }

        /**
         * @brief определяет ход симуляции
         */
        protected void OnSliderPreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The redraw is requested on mouse-up, not on value changes, so one UPDATE_VIEW is
            // sent when the button is released.
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.RefreshResults, this);
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();
        }

        #endregion


        // управление анимацией

        /**
         * @brief запускает процесс анимации
         */
        protected void OnPlayButtonClick(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // Animation requests go to the display handler without a panel reference. Start,
            // record, save, parameters and stop differ only in their RequestId.
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.ResultsAnimation);
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();
        }

        /**
        * @brief включает запись кадров в папку
        * @note контролирует запись кадров
        */
        protected void OnRecordButtonClick(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.ResultsAnimationRecordToFile);
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();
        }

        /**
        * @brief собирает видео из кадров и сохраняет в файле, печатая результат в журнал
        */
        protected void OnAppendAnimationButtonClick(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.ResultsAnimationRecordToModel);
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();
        }

        /**
        * @brief выводит на экран окно с параметрами анимации
        */
        protected void OnAnimationParametersButtonClick(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.SetupAnimationParameters);
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();
        }

        /**
         * @brief останавливает анимацию
         */
        protected void OnStopButtonClick(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.StopResultsAnimation);
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();
        }

        /**
         * @brief события
         */
        protected void OnRewindLeftButtonClick(object sender, RoutedEventArgs e)
        {
            // Steps back by one time step; for example, at 10 with a step of 0.5 the slider goes
            // to 9.5. No bound is checked here; the new value goes straight to ChangeSliderValue.
            ChangeSliderValue(GetSliderValue() - GetTimeStep());
        }

        protected void OnRewindRightButtonClick(object sender, RoutedEventArgs e)
        {
            // Steps forward by one time step, for example 10 + 0.5 = 10.5.
            ChangeSliderValue(GetTimeStep() + GetSliderValue());
        }

        /**
         * появляется при нажатии "подтверди кнопку"
         */
        protected void OnSliderStepTextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter applies the typed value. Other keys are ignored, so typing alone does not
            // move the slider.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                TextBox tb = animationControlsHolder_.GetCurrentSliderValueTextbox();
                double dd = 0;
                // Parsing uses en-US rules, so the decimal separator must be a dot: "12.5" gives
                // 12.5, while "12,5" fails because NumberStyles.Float does not allow thousands
                // separators. On failure TryParse leaves dd at 0, and the slider is moved to 0.
                double.TryParse(tb.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), out dd);
                ChangeSliderValue(dd);
            }
        }

        /**
        * появляется если пользователь убрал курсор из поля
        */
        protected void OnSliderStepTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = animationControlsHolder_.GetCurrentSliderValueTextbox();
            double dd = 0;
            // Leaving the field applies the text in the same way as Enter, so pressing Enter and
            // then leaving the field sets the same value twice.
            double.TryParse(tb.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), out dd);
            ChangeSliderValue(dd);
        }

        protected void OnDefaultButton_Click(object sender, RoutedEventArgs e)
        {
            MessageService ms = Alviria.Revit.Services.ServiceProvider.Instance.GetService<MessageService>();
            string msg = global::StringConstants.MESSAGES_FUNCTION_NOT_IMPLEMENTED;
            ms.ShowMessage(msg);
        }

        //сечения
        protected void OpenSlicesTable(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // Slice tables are opened through the display handler's SHOW_M_SLICES request, with no
            // panel reference.
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.OpenSlicesTable);
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();
        }

        /// <summary>
        /// Вывод снимка изображения
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">события</param>
        protected void OnModelSaveViewButton_Click(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.SaveImage);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        /// <summary>
        /// Дополнение иллюстрации
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">события</param>
        protected void OnModelAppendViewButton_Click(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // APPEND_MODEL_VIEW here and SHOW_MODEL_VIEW below are the model-view requests, kept
            // apart from APPEND_IMAGE and SHOW_VIEW.
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.AppendImageToPyrotextModel);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        /// <summary>
        /// показ изображения
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">события</param>
        protected void OnModelShowViewButton_Click(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.ViewPyrotextModelImages);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        /// <summary>
        /// Изменения описания
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">события</param>
        protected void OnModelEditDescriptionButton_Click(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.EditPyrotextModelDescription);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        //_Выбор сеанса из ComboBox
        protected void OnSessionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // Any change of the selected session sends INIT_STORED_ITEMS without a panel
            // reference, unlike the delete and export requests.
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.UpdateSessionData);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        //_Кнопка создания сеанса
        protected void OnCreateSessionButton_Click(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.CaseCreation);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        //_Кнопка удаления сеанса
        protected void OnRemoveSessionButton_Click(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // Delete and export pass this panel with the request, while session creation does not.
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.RemoveSession, this);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        //_Кнопка экспорта сеанса
        protected void OnExportSessionButton_Click(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.ExportSession, this);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }


        /// <summary>
        /// Обработчик события нажатия кнопки "Рассчитать параметры эвакуации по модели"
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">события</param>
        protected void OnCalculateModelEvacuationParamsButton_Click(object sender, RoutedEventArgs e)
        {
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            // The evacuation parameter calculation is requested as PREPARE_ARM, with this panel
            // attached.
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.CalculateModelEvacuationParameters, this);
            ees.GetEventHandler<DockableManagePaneRequestHandler>()?.Event.Raise();
        }

        /**
        * @brief вспомогательный обработчик события, вынесено в отдельную функцию 
        */
        public override void ChildStateChanged(object child)
        {
            // Only ComboBox children are handled; a null child or any other control is ignored,
            // and the type is checked before the cast.
            if (child != null && Alviria.Revit.Utils.Common.IsInstance(child, typeof(ComboBox)))
            {
                // Matching uses Contains on the control's Name, so any combo box whose name
                // includes selected_palette, with any prefix or suffix, triggers UPDATE_PALETTE.
                if (((ComboBox)child).Name.Contains("selected_palette"))
                {
                    ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
                    ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.RefreshScale, this);
                    ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();
                }
            }
        }

        //территория вывода


        public void ClearRegionObjects()
        {
            // The list instance is kept and only emptied, so a list obtained earlier from
            // GetRegionObjects is empty afterwards too.
            regionObjects_.Clear();
        }

        public List<ElementId> GetRegionObjects()
        {
            // Returns the stored list itself, not a copy. Changes made by the caller alter the
            // panel's region set directly, without the duplicate check in AddRegionObject.
            return regionObjects_;
        }

        public void AddRegionObject(ElementId objId)
        {
            // Duplicates are rejected with List.Contains, which compares through ElementId's
            // Equals, so adding the same id twice leaves a single entry.
            if (!regionObjects_.Contains(objId))
            {
                regionObjects_.Add(objId);
            }
        }

        //получить сечения
        public unsafe List<SliceInfo> GetSliceInfos(bool* ds)
        {
            *ds = DrawSlice;
            // The draw flag is written through the pointer, so callers need an unsafe context and
            // must pass the address of a bool. The returned list is the stored SLICES instance
            // itself.
            return SLICES;
        }

        //передать инфо по сечениям в контрол
        public void SetSliceInfos(List<SliceInfo> list)
        {
            // The caller's list is stored by reference, not copied, and ModifiedSlice marks that
            // the slice set has changed.
            SLICES = list;
            ModifiedSlice = true;
            // DrawSlice becomes true if at least one slice has SliceDisplay set; an empty list
            // leaves it false. A null list would throw in the foreach before any view update is
            // requested.
            DrawSlice = false;
            foreach (SliceInfo i in list)
            {
                if (i.SliceDisplay == true)
                {
                    DrawSlice = true;
                    break;
                }
            }



            // The redraw is requested only after SLICES, ModifiedSlice and DrawSlice are all set,
            // so the request is raised with the new slice state already in place.
            ExternalEventService ees = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance;
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.RefreshResults, this);
            ees.GetEventHandler<ResultsDisplayExternalEventHandler>()?.Event.Raise();
        }

        public int GetTransparency()
        {
            return TRANSPARECY;
        }
    }
}
