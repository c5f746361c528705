/*
 * Hosts the calculation dockable pane and fills its session fields. The constructor sets the pane
 * id and name, subscribes a ConfigObserver to CalculationCfg so that configuration changes reach
 * UpdateCalcParams, then builds the expanders and wraps ContentPanel in the scroller. UpdateData()
 * does not load anything itself: it only queues an UpdateSessionData request on the pane request
 * handler. UpdateCasesList, SelectSession and UpdateData(session) write the session list, the
 * selection and the detail text boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.Utils;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Dialogs;
using System.Windows.Controls;
using System.Windows;
using System.Runtime.InteropServices;
using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.ExternalEvents.Handlers;
namespace Alviria.Revit.Ixnotec
{
    public class CalculationManagePanel :
        AnalysisManagePanel
    {
        private ConfigObserver _cfgObserver;

        public CalculationManagePanel() :
        base()
        {
            // A fixed GUID gives the pane the same DockablePaneId every time the panel is
            // constructed.
            Guid uiADynamicPanelId = new Guid("{0AA3A200-2AF2-4872-8D8D-7A88F2749ECC}");
            m_PaneId = new DockablePaneId(uiADynamicPanelId);
            m_PaneName = String.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.CALCULATION_MANAGE_PANEL_TITLE);
            _cfgObserver = new ConfigObserver(this);

            // Registered before the UI is built; the observer holds this panel and calls
            // UpdateCalcParams on it for each notification.
            CalculationCfg.Instance.AddObserver(_cfgObserver);

            regionObjects_ = new List<ElementId>();

            InitializeComponent();
            InitUserParamsExpander();
            InitDataExpander();
            InitCalcParamsExpander();
            InitReportExpander();
            InitCalcProgressExpander();
            InitLogExpander();
            InitResultsViewExpander();
            InitResultsExpander();
            InitResultsExpander2();
            InitAnimationExpander();
            InitPaletteExpander();
            // Done last: ContentPanel is nested in ContentScroller, which becomes the pane
            // content, so the panel can scroll.
            ContentScroller.Content = ContentPanel;
            Content = ContentScroller;
        }

        /// <summary>
        /// Записать в контейнер построчную дату и время команды
        /// </summary>
        /// <param name="val"></param>
        public void SetCaseCreationDateTime(string val)
        {
            m_DataTimeTbx.Text = val;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Записать объем результатов расчета
        /// </summary>
        /// <param name="val"></param>
        public void SetCaseDataSize(string val)
        {
            m_DataSizeTbx.Text = val;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Записать тип хранения данных
        /// </summary>
        /// <param name="val"></param>
        public void SetCaseDataStoringType(int val)
        {
            // 0 shows "В проекте" (in the project); any other value, e.g. 1, shows "Внешний файл"
            // (an external file).
            m_DataStoringTypeTbx.Text = val == 0 ? "В проекте" : "Внешний файл";
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Записать LKID
        /// </summary>
        /// <param name="val"></param>
        public void SetCaseModelLkid(string val)
        {
            m_LkidTbx.Text = val;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Обновить набор номеров команд
        /// </summary>
        /// <param name="idsCollection"></param>
        public void UpdateCasesList(List<string> idsCollection)
        {
            // The list is rebuilt from scratch. A null collection leaves it empty, and duplicates
            // are dropped, so ["3","5","3"] yields 3, 5.
            m_SessionCbx.Items.Clear();
            if (idsCollection != null)
            {
                foreach (var id in idsCollection)
                {
                    if (!m_SessionCbx.Items.Contains(id))
                        m_SessionCbx.Items.Add(id);
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Обновить данные на панели управления
        /// </summary>
        public void UpdateData()
        {
            // Queues UpdateSessionData on the pane request handler and raises its event. If no
            // handler is registered, nothing happens.
            var eventHandler = ExternalEventService.Instance.GetEventHandler<DockableManagePaneRequestHandler>();
            if (eventHandler != null)
            {
                eventHandler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.UpdateSessionData);
                eventHandler.Event.Raise();
            }

            GC.KeepAlive(this);
        }

        // Shows the data of the selected session (none: the fields are cleared).
        public void UpdateData(Alviria.Revit.Sessions.Session session)
        {
            if (session == null)
            {
                m_DataTimeTbx.Text = m_DataSizeTbx.Text = m_DataStoringTypeTbx.Text = m_LkidTbx.Text = string.Empty;
                return;
            }
            // A null creation time shows as an empty string; the storing type goes through
            // SetCaseDataStoringType's 0/other mapping.
            SetCaseCreationDateTime(session.CreationDateTime != null ? session.CreationDateTime.ToString() : string.Empty);
            SetCaseDataSize(session.DataSize.ToString());
            SetCaseDataStoringType((int)session.DataStoringType);
            SetCaseModelLkid(session.ModelLKID);
        }

        /// <summary>
        /// Выбрать нужную команду расчета
        /// </summary>
        /// <param name="caseId"></param>
        public void SelectSession(string caseId)
        {
            // An id that is not in the list leaves the selection unchanged, and the assignment is
            // skipped when the id is already selected.
            if (m_SessionCbx.Items.Contains(caseId))
            {
                if ((m_SessionCbx.SelectedItem == null) || (m_SessionCbx.SelectedItem.ToString() != caseId))
                    m_SessionCbx.SelectedItem = caseId;
            }
            GC.KeepAlive(this);
        }
    }
}
