/*
 * Keeps one process-wide holder for the add-in's four dockable panes. Init builds the
 * preprocessing, calculation, properties and source-data panes in that order. It stores each pane,
 * then passes it to Register, which gives the host application the pane's id, name and provider.
 * Every pane accessor returns null until Init has run.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Alviria.Revit.Ixnotec
{
    public class ManagePanelHolder
    {
        /// <summary>
        /// Created once when the type is initialised, so every caller of Instance gets this same
        /// holder.
        /// </summary>
        private static readonly ManagePanelHolder instance_ = new ManagePanelHolder();

        private ManagePanelHolder(ManagePanelHolder _)
        {
            preprocPane_ = null;
            calcPane_ = null;
            propertiesPane_ = null;
            sourceDataPane_ = null;
            throw new System.InvalidOperationException("singleton cannot be copy-constructed");
        }

        /// <summary>
        /// Private, so only the static field creates the holder.
        /// </summary>
        private ManagePanelHolder()
        {
            preprocPane_ = null;
            calcPane_ = null;
            propertiesPane_ = null;
            sourceDataPane_ = null;
        }

        public static ManagePanelHolder Instance
        {
            get { return instance_; }
        }

        private PreprocessorManagePanel preprocPane_;

        public PreprocessorManagePanel Preprocessor
        {
            get { return preprocPane_; }
            private set { preprocPane_ = value; }
        }

        private CalculationManagePanel calcPane_;

        public CalculationManagePanel Calculation
        {
            get { return calcPane_; }
            private set { calcPane_ = value; }
        }

        private PropertiesDockablePane propertiesPane_;

        public PropertiesDockablePane Properties
        {
            get { return propertiesPane_; }
            private set { propertiesPane_ = value; }
        }

        private SourceDataManagePanel sourceDataPane_;

        public SourceDataManagePanel SourceData
        {
            get { return sourceDataPane_; }
            private set { sourceDataPane_ = value; }
        }

        /// <summary>
        /// Each field is set before its Register call. If a registration throws, the panes already
        /// stored stay reachable and the later ones stay null.
        /// </summary>
        public void Init(UIControlledApplication application)
        {
            PreprocessorManagePanel preproc = new PreprocessorManagePanel();
            preprocPane_ = preproc;
            Register(application, preproc);

            CalculationManagePanel calc = new CalculationManagePanel();
            calcPane_ = calc;
            Register(application, calc);

            PropertiesDockablePane props = new PropertiesDockablePane();
            propertiesPane_ = props;
            Register(application, props);

            SourceDataManagePanel sourceData = new SourceDataManagePanel();
            sourceDataPane_ = sourceData;
            Register(application, sourceData);
        }

        /// <summary>
        /// The pane must also implement IDockablePaneProvider. Otherwise the cast throws
        /// InvalidCastException and that pane is not registered.
        /// </summary>
        private void Register(UIControlledApplication application, IManagePanel pane)
        {
            string name = pane.PaneName;
            DockablePaneId paneId = pane.PaneGUID;
            application.RegisterDockablePane(paneId, name, (IDockablePaneProvider)pane);

            System.GC.KeepAlive(this);
        }
    }
}
