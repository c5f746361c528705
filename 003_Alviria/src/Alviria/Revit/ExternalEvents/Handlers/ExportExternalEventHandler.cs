/*
 * Carries out export requests queued for the Revit external event. Execute takes one pending
 * request id and passes it to the flat-text, BIMML or glTF routine. Each routine first refuses
 * family documents and active views that are not exactly View3D. Flat-text export builds a
 * IxnotecModel from the view's fire analytical model, writes it into the current session
 * directory, and then calls ExportSavedImages for the A, D, R and J image sets. That routine
 * replays each saved camera shot: it loads the shot's data into the manage panels, refreshes the
 * results display, turns the view to the shot's camera, renders a PNG, and at the end puts back
 * the view's earlier orientation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using System.Windows.Forms;

using Alviria.Revit.Services;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.Sessions;

using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Analysis;
using Alviria.Revit.Utils;

using System.IO;
using ZenveRix.Ixnotec;


namespace Alviria.Revit.ExternalEvents.Handlers
{
    public partial class ExportExternalEventHandler : IExternalEventHandlerBase
    {
        
        /// <summary>
        /// Ids start at 1000 and count up, so ExportAsFolder is 1001 and ExportAsPDF3d is 1006.
        /// Execute compares the int taken from the request against these values cast to int.
        /// </summary>
        public enum RequestIds { ExportAsFile = 1000, ExportAsFolder, ExportAsZipFolder, ExportAsBimml, ExportResultsAsFolder, ExportAsGltf, ExportAsPDF3d };

        //---------------------------------------------------------------
        public ExportExternalEventHandler() : base()
        {
            _name = "Export handler";
            // _request holds the pending id that Execute takes. The ExternalEvent created here
            // lets Revit call Execute inside its API context.
            _request = new Requests.Request();
            _event = ExternalEvent.Create(this);
        }
        //---------------------------------------------------------------
        public override void Execute(UIApplication uiapp)
        {
            // Without an active document, no request is taken and nothing runs.
            if (uiapp.ActiveUIDocument != null && uiapp.ActiveUIDocument.Document != null)
            {
                try
                {
                    // Take yields the pending id. For example, 1002 lands on the zip case and runs
                    // FlatTextExport with exportType 3.
                    switch (_request.Take())
                    {
                        // exportType 1, 2 and 3 select monolith file, folder and zip output inside
                        // FlatTextExport.
                        case (int)RequestIds.ExportAsFile: FlatTextExport(uiapp, 1); break;
                        case (int)RequestIds.ExportAsFolder: FlatTextExport(uiapp, 2); break;
                        case (int)RequestIds.ExportAsZipFolder: FlatTextExport(uiapp, 3); break;
                        case (int)RequestIds.ExportAsBimml: BimmlExport(uiapp); break;
                        case (int)RequestIds.ExportResultsAsFolder: FlatTextResultsExport(uiapp, 2); break;
                        case (int)RequestIds.ExportAsGltf: GltfExport(uiapp); break;
                        case (int)RequestIds.ExportAsPDF3d: Pdf3dExport(uiapp); break;
                        default:
                            // Any id outside the enum ends here with a fixed message.
                            MessageBox.Show(String.Format("{0}:\r\n{1}", "EUR001", "Unknown request"));
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Any exception from an export is caught here, so it ends in a message box
                    // rather than leaving Execute. The exception message becomes the caption and
                    // the stack trace becomes the body.
                    String caption;
                    String msg = e.StackTrace;
                    caption = e.Message;
                    MessageBox.Show(String.Format("{0}:\r\n{1}", caption, msg));
                }
                // GC.KeepAlive keeps this handler reachable up to this point on both branches.
                GC.KeepAlive(this);
            }
            else
                GC.KeepAlive(this);
        }
        //---------------------------------------------------------------
        private void BimmlExport(UIApplication uiApplication)
        {
            // Uses the same guard order as the other exports. Family documents are refused first.
            // Then the active view must be exactly View3D and must be analytical; the test is
            // GetType equality, not a subtype test.
            Document document = uiApplication.ActiveUIDocument.Document;
            if (document.IsFamilyDocument)
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                String strMessage = StringConstants.MSG_ACTIVE_DOCUMENT_IS_A_FAMILY;
                messageService.ShowMessage(strMessage);
                GC.KeepAlive(this);
            }
            else
            {
                Type typeView = typeof(View3D);                
                // The view check comes before FireAnalyticalModel is built, because the cast to
                // View3D relies on it.
                if (document.ActiveView.GetType() == typeView && AnalyticalModel.IsAnalytical(document.ActiveView))
                {
                    FireAnalyticalModel analyticalModel = new FireAnalyticalModel((View3D)document.ActiveView);
                    // An invalid model, or cancelling the folder dialog, ends the export without
                    // any message.
                    if (analyticalModel.IsValid())
                    {
                        FolderBrowserDialog db = new FolderBrowserDialog();
                        if (db.ShowDialog() == DialogResult.OK)
                        {
                            // Unlike the flat-text path, output goes to a folder the user picks,
                            // not the session directory, and no session is needed.
                            BimmlExporter exporter = new BimmlExporter();                            
                            exporter.SetOutputDir(db.SelectedPath);
                            exporter.Export(analyticalModel);       
                            GC.KeepAlive(this);
                        }
                    }
                }
                else
                {
                    MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                    String strMessage = StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL;
                    messageService.ShowMessage(strMessage);
                    GC.KeepAlive(this);
                }
            }
        }
        //
        //---------------------------------------------------------------
        private void GltfExport(UIApplication uiApplication)
        {
            // Only the family-document check and the exact View3D check apply here; no analytical
            // model or session is needed. The exporter is given the active view itself rather than
            // a FireAnalyticalModel.
            Document document = uiApplication.ActiveUIDocument.Document;
            if (document.IsFamilyDocument)
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                String strMessage = StringConstants.MSG_ACTIVE_DOCUMENT_IS_A_FAMILY;
                messageService.ShowMessage(strMessage);
                GC.KeepAlive(this);
            }
            else
            {
                Type typeView = typeof(View3D);
                if (document.ActiveView.GetType() == typeView)
                {                    
                        // Cancelling the dialog exports nothing.
                        FolderBrowserDialog db = new FolderBrowserDialog();
                        if (db.ShowDialog() == DialogResult.OK)
                        {
                            BimmlExporter exporter = new BimmlExporter();
                            exporter.SetOutputDir(db.SelectedPath);
                            exporter.Export(document.ActiveView);
                            GC.KeepAlive(this);
                    }
                    
                }
                else
                {
                    MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                    String strMessage = StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL;
                    messageService.ShowMessage(strMessage);
                    GC.KeepAlive(this);
                }
            }
        }
        //
        //---------------------------------------------------------------
        private void Pdf3dExport(UIApplication uiApplication)
        {
            // Same guards as BimmlExport. The model is written as flat text into the picked folder
            // and attached to a PDF that carries the view as U3D and the model description.
            Document document = uiApplication.ActiveUIDocument.Document;
            MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
            if (document.IsFamilyDocument)
                messageService.ShowMessage(StringConstants.MSG_ACTIVE_DOCUMENT_IS_A_FAMILY);
            else if (document.ActiveView.GetType() != typeof(View3D) || !AnalyticalModel.IsAnalytical(document.ActiveView))
                messageService.ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
            else
            {
                View3D view3d = (View3D)document.ActiveView;
                FireAnalyticalModel analyticalModel = new FireAnalyticalModel(view3d);
                FolderBrowserDialog db = new FolderBrowserDialog();
                if (analyticalModel.IsValid() && db.ShowDialog() == DialogResult.OK)
                {
                    IxnotecModel ixnotecModel = IxnotecModel.Create(analyticalModel);
                    ixnotecModel.loadFromModelPropertyObject(analyticalModel.GetModelPropertyElement());
                    ixnotecModel.Normalize();
                    FlatTextExporter exporter = new FlatTextExporter(document, view3d);
                    exporter.SetOutputDir(db.SelectedPath);
                    exporter.ExportAsMonolithFile(ixnotecModel);
                    string modelPath = System.IO.Path.Combine(exporter.GetOutputDir(), exporter.GetOutputFilename());

                    Ixnotec.Converters.Pdf3dConverter converter = new Ixnotec.Converters.Pdf3dConverter();
                    foreach (string line in ixnotecModel.Info.Description)
                        converter.AddDescriptionLine(line);
                    converter.Attachments.Add(modelPath);
                    converter.SetU3dFilepath(System.IO.Path.ChangeExtension(modelPath, ".u3d"));
                    converter.Convert(view3d);
                }
            }
            GC.KeepAlive(this);
        }
        //
        //---------------------------------------------------------------
        private void FlatTextExport(UIApplication uiApplication, int exportType)
        {
            // exportType comes from Execute. A value of 2 writes a folder, 3 reaches
            // NotImplementedMessage, and any other value writes one monolith file.
            Document document = uiApplication.ActiveUIDocument.Document;
            if (document.IsFamilyDocument)
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                String strMessage = StringConstants.MSG_ACTIVE_DOCUMENT_IS_A_FAMILY;
                messageService.ShowMessage(strMessage);
                GC.KeepAlive(this);
            }
            else
            {
                Type typeView = typeof(View3D);
                if (document.ActiveView.GetType() == typeView)
                {
                    View3D view3d = (View3D)document.ActiveView;
                    // Output goes to the current session's directory. So if there is no session,
                    // or the view is not analytical, the method exports nothing and shows no
                    // message. The not-analytical message below appears only for views that are
                    // not View3D.
                    if (SessionManager.Instance.CurrentSession != null && AnalyticalModel.IsAnalytical(view3d))
                    {
                        FireAnalyticalModel analyticalModel = new FireAnalyticalModel(view3d);
                        if (analyticalModel.IsValid())
                        {
                            // The model is created from the analytical model, filled from its
                            // model property element and normalized before any exporter sees it.
                            // The image export below reads its shots and cameras from this same
                            // instance.
                            IxnotecModel ixnotecModel = IxnotecModel.Create(analyticalModel);
                            ixnotecModel.loadFromModelPropertyObject(analyticalModel.GetModelPropertyElement());
                            ixnotecModel.Normalize();
                            String dirOut = SessionManager.Instance.CurrentSession.Directory;
                            FlatTextExporter exporter = new FlatTextExporter(document, view3d);
                            exporter.SetOutputDir(dirOut);
                            if (exportType == 2) //to folder
                            {                                
                                exporter.ExportAsFolder(ixnotecModel);
                                // For folder output, images go into a subfolder named after the
                                // output file: with session directory S and output file model.txt,
                                // dirOut becomes S\model. For zip and monolith output, dirOut
                                // stays S.
                                dirOut = System.IO.Path.Combine(dirOut, System.IO.Path.GetFileNameWithoutExtension(exporter.GetOutputFilename()));
                            }
                            else if (exportType == 3) //to zip
                            {
                                NotImplementedMessage();
                            }
                            else //to file
                            {
                                exporter.ExportAsMonolithFile(ixnotecModel);
                            }
                            // The four image sets are exported in turn against the same view. Each
                            // call puts the view orientation back when it finishes.
                            ExportSavedImages(uiApplication, view3d, ixnotecModel.AImageSet, dirOut);
                            ExportSavedImages(uiApplication, view3d, ixnotecModel.DImageSet, dirOut);
                            ExportSavedImages(uiApplication, view3d, ixnotecModel.RImageSet, dirOut);
                            ExportSavedImages(uiApplication, view3d, ixnotecModel.JImageSet, dirOut);
                        }
                    }
                }
                else
                {
                    MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                    String strMessage = StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL;
                    messageService.ShowMessage(strMessage);
                }
                // Reached on every non-family path, including the early exits.
                GC.KeepAlive(this);
            }
        }
        //
        //---------------------------------------------------------------
        private void FlatTextResultsExport(UIApplication uiApplication, int exportType)
        {
            Document document = uiApplication.ActiveUIDocument.Document;
            if (document.IsFamilyDocument)
            {
                MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                String strMessage = StringConstants.MSG_ACTIVE_DOCUMENT_IS_A_FAMILY;
                messageService.ShowMessage(strMessage);
                GC.KeepAlive(this);
            }
            else
            {
                Type typeView = typeof(View3D);
                if (document.ActiveView.GetType() == typeView)
                {
                    View3D view3d = (View3D)document.ActiveView;
                    if (SessionManager.Instance.CurrentSession != null && AnalyticalModel.IsAnalytical(view3d))
                    {
                        FireAnalyticalModel analyticalModel = new FireAnalyticalModel(view3d);
                        if (analyticalModel.IsValid())
                        {
                            String strResults = analyticalModel.GetStringProperty("LoadedResults");
                            if (!String.IsNullOrEmpty(strResults))
                            {
                                IxnotecModel ixnotecModel = IxnotecModel.Create();
                                ixnotecModel.FromBinaryString(strResults);                                
                                String dirOut = SessionManager.Instance.CurrentSession.Directory;
                                dirOut = System.IO.Path.Combine(dirOut, "Results");
                                ixnotecModel.Normalize();
                                FlatTextExporter exporter = new FlatTextExporter(document, view3d);
                                exporter.SetOutputDir(dirOut);
                                if (exportType == 2) //to folder
                                {                                    
                                    dirOut = System.IO.Path.Combine(dirOut, System.IO.Path.GetFileNameWithoutExtension(exporter.GetOutputFilename()));
                                    ixnotecModel.WriteAsFolder(dirOut);
                                }
                                else if (exportType == 3) //to zip
                                {
                                    NotImplementedMessage();
                                }
                                else //to file
                                {
                                    exporter.ExportAsMonolithFile(ixnotecModel);
                                }
                            }
                        }
                    }
                }
                else
                {
                    MessageService messageService = ServiceProvider.Instance.GetService<MessageService>();
                    String strMessage = StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL;
                    messageService.ShowMessage(strMessage);
                }
                GC.KeepAlive(this);
            }
        }
        //
        //---------------------------------------------------------------
        private void ExportSavedImages(UIApplication uiApplication, View3D view3d, ImgSetScheldue scheldue, String outputDir)
        {
            // Nothing happens without a view or when the set has no items. Each item with
            // ParamsType 1 names a saved visual shot, whose camera and data are replayed in the
            // live view before a render.
            if (view3d != null)
            {
                if (scheldue.Items.Count > 0)
                {
                    VDataItem vGroups = null;
                    VDataItem vChill1 = null;
                    VDataItem vChill2 = null;
                    VDataItem vAnimated = null;
                    Dictionary<ElementId, bool> hiddenGroups = new Dictionary<ElementId, bool>();
                    IxnotecModel ixnotecModel = scheldue.Parent;
                    // Parent must be the IxnotecModel, because VShots, VCams, VDatas and AImages
                    // are all read from it below.
                    if (Common.IsInstance(ixnotecModel, typeof(IxnotecModel)))
                    {
                        // saving current orientations
                        ViewOrientation3D orientation = view3d.GetOrientation();

                        FireAnalyticalModel analyticalModel = null;
                        if (Common.IsInstance(view3d, typeof(View3D)))
                        {
                            analyticalModel = new FireAnalyticalModel(view3d);
                        }

                        // Items is keyed by int, and each entry produces at most one PNG.
                        foreach (KeyValuePair<int, ImgSetItem> sizeEntry in scheldue.Items)
                        {
                            // visual data
                            if (sizeEntry.Value.ParamsType == 1 && sizeEntry.Value.Params.Count >= 1)
                            {
                                // Params[0] holds the shot index and is cast to int. If the index
                                // is missing from VShots, or the shot's camera is missing from
                                // VCams, the item is skipped without an image.
                                int vshotIndex = (int)sizeEntry.Value.Params[0]; // vshot
                                if (ixnotecModel.VShots.Items.ContainsKey(vshotIndex))
                                {
                                    VShotItem vshot = ixnotecModel.VShots.Items[vshotIndex];
                                    if (ixnotecModel.VCams.Items.ContainsKey(vshot.Camera))
                                    {
                                        VCamItem vcam = ixnotecModel.VCams.Items[vshot.Camera];
                                        // The camera stores origin, direction and up.
                                        // ViewOrientation3D takes eye, up and forward, which is
                                        // why the orientation is set below with vecO, vecU, vecD
                                        // in that order.
                                        XYZ vecO = new XYZ(vcam.OriginX, vcam.OriginY, vcam.OriginZ);
                                        XYZ vecD = new XYZ(vcam.DirectionX, vcam.DirectionY, vcam.DirectionZ);
                                        XYZ vecU = new XYZ(vcam.ViewUpX, vcam.ViewUpY, vcam.ViewUpZ);
                                        // These are reset for every shot, so data picked for one
                                        // shot never carries into the next; a kind with no match
                                        // stays null.
                                        vGroups = null;
                                        vChill1 = null;
                                        vChill2 = null;
                                        vAnimated = null;
                                        // vshot.Params lists VData indices, and unknown indices
                                        // are ignored. If several items match the same kind, the
                                        // last one in the list wins.
                                        foreach (int itemIndex in vshot.Params)
                                        {
                                            if (ixnotecModel.VDatas.Items.ContainsKey(itemIndex))
                                            {
                                                VDataItem vdataItem = ixnotecModel.VDatas.Items[itemIndex];
                                                // Each kind is picked by both data type and exact
                                                // Comment text. A PROPERTIES item goes to vChill1
                                                // when its comment is Value1 and to vChill2 when it
                                                // is Value2.
                                                if (vdataItem.DataType == VDataType.DT_GROUPS)
                                                {
                                                    if (vdataItem.Comment == "Groups")
                                                        vGroups = vdataItem;
                                                }
                                                if (vdataItem.DataType == VDataType.DT_RESULTS_CONTROL_HOLDER)
                                                {
                                                    if (vdataItem.Comment == "Value1")
                                                        vChill1 = vdataItem;
                                                }
                                                if (vdataItem.DataType == VDataType.DT_RESULTS_CONTROL_HOLDER)
                                                {
                                                    if (vdataItem.Comment == "Value2")
                                                        vChill2 = vdataItem;
                                                }
                                                if (vdataItem.DataType == VDataType.DT_ANIMATION_CONTROL_HOLDER)
                                                {
                                                    if (vdataItem.Comment == "Slider")
                                                        vAnimated = vdataItem;
                                                }
                                            }
                                        }

                                        // setting groups and results
                                        ManagePanelHolder.Instance.Properties.InitTreeViewWithVData(vGroups);
                                        // Groups are first loaded into the properties panel and
                                        // then hidden through the dockable panel handler, if that
                                        // handler is registered.
                                        DockableManagePaneRequestHandler dockableManagePanelRequestHandler = ExternalEventService.Instance.GetEventHandler<DockableManagePaneRequestHandler>();
                                        if (dockableManagePanelRequestHandler != null)
                                        {
                                            dockableManagePanelRequestHandler.HideGroups(uiApplication);
                                        }
                                        // Both value slots and the slider are loaded into the
                                        // calculation panel before RefreshResults runs, so the
                                        // display shows this shot's results when the image is
                                        // taken.
                                        ManagePanelHolder.Instance.Calculation.InitResultsControlHolderWithVData(vChill1);
                                        ManagePanelHolder.Instance.Calculation.InitResultsControlHolderWithVData2(vChill2);
                                        ManagePanelHolder.Instance.Calculation.InitAnimationControlHolderWithVData(vAnimated);
                                        ResultsDisplayExternalEventHandler resultsDisplayerHandler = ExternalEventService.Instance.GetEventHandler<ResultsDisplayExternalEventHandler>();
                                        if (resultsDisplayerHandler != null)
                                            resultsDisplayerHandler.RefreshResults(uiApplication, ManagePanelHolder.Instance.Calculation);

                                        // restoring saved orientation                                        
                                        using (Transaction transaction = new Transaction(view3d.Document, "ALVIRIA:Ixnotec - Set view orientation"))
                                        {
                                            // SetOrientation changes the document, so it runs
                                            // inside a committed transaction. SaveOrientation is
                                            // then called on the new camera before rendering.
                                            transaction.Start();
                                            view3d.SetOrientation(new ViewOrientation3D(vecO, vecU, vecD));
                                            view3d.SaveOrientation();
                                            transaction.Commit();
                                        }
                                        // setting data provider
                                        AImgScheldue anotherScheldue = AImgScheldue.Create(scheldue.Parent);
                                        // A fresh AImgScheldue takes the set's data type and
                                        // modeling, the item's number and PNG format. It is used
                                        // only to produce the file name inside outputDir.
                                        anotherScheldue.DataType = scheldue.DataType;
                                        anotherScheldue.Format = AImgFormat.PNG;
                                        anotherScheldue.Number = sizeEntry.Value.Number;
                                        anotherScheldue.Modeling = scheldue.Modeling;
                                        String outputFilename = System.IO.Path.Combine(outputDir, anotherScheldue.GetDataFilename());
                                        // export
                                        int imageWidth = Alviria.Revit.Ixnotec.AnimationCfg.Instance.ImageWidth;
                                        // The image width comes from AnimationCfg, and the render
                                        // of the view's document is written under the name built
                                        // above.
                                        ImageUtils.ExportViewAsImage(view3d.Document, outputFilename, imageWidth, null);
                                    }
                                }
                            }
                            // user data
                            else if (sizeEntry.Value.ParamsType == 0)
                            {
                                // Items with ParamsType 0 are matched against the parent's AImages
                                // by number and data type.
                                foreach (AImgScheldue aScheldue in scheldue.Parent.AImages)
                                {
                                    if (aScheldue.Number == sizeEntry.Value.Number && aScheldue.DataType == scheldue.DataType)
                                    {
                                        if (aScheldue.Content != null && aScheldue.Content.Length > 0)
                                        {
                                            String outputFilename = System.IO.Path.Combine(outputDir, aScheldue.GetDataFilename());
                                            File.WriteAllBytes(outputFilename, aScheldue.Content);
                                        }
                                    }
                                }
                            }
                        }

                        // After all items, one transaction puts back the orientation read before
                        // the loop, so the view ends where it started even though every shot moved
                        // it.
                        using (Transaction transaction = new Transaction(view3d.Document, "ALVIRIA:Ixnotec - Set view orientation"))
                        {
                            transaction.Start();
                            if (analyticalModel != null)
                            {
                                foreach (KeyValuePair<ElementId, bool> entry in hiddenGroups)
                                {
                                    IAnalyticalModelElement groupBase = analyticalModel.Database.Get(entry.Key);
                                    if (groupBase != null && groupBase.IsValid && groupBase.isInstance(typeof(AnalyticalModelElementReferenceGroup)))
                                    {
                                        AnalyticalModelElementReferenceGroup group = (AnalyticalModelElementReferenceGroup)groupBase;
                                        if (group.SubGroups.Count == 0)
                                        {
                                            analyticalModel.HideGroup(group.AnalyticalType, !entry.Value);
                                        }
                                    }
                                }
                                foreach (KeyValuePair<ElementId, bool> entry in hiddenGroups)
                                {
                                    IAnalyticalModelElement groupBase = analyticalModel.Database.Get(entry.Key);
                                    if (groupBase != null && groupBase.IsValid && groupBase.isInstance(typeof(AnalyticalModelElementReferenceGroup)))
                                    {
                                        AnalyticalModelElementReferenceGroup group = (AnalyticalModelElementReferenceGroup)groupBase;
                                        if (group.SubGroups.Count > 0)
                                        {
                                            if (!entry.Value)
                                            {
                                                foreach (KeyValuePair<ElementId, AnalyticalModelElementReferenceGroup> iter in group.SubGroups)
                                                {
                                                    analyticalModel.HideGroup(iter.Value.AnalyticalType, !entry.Value);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // restoring saved orientation                                        
                            view3d.SetOrientation(orientation);
                            // SaveOrientation follows the restored orientation, just as it does
                            // for each shot.
                            view3d.SaveOrientation();
                            transaction.Commit();
                        }
                    }
                }
            }
            // Reached on every path, including the early exits when there is no view or no items.
            GC.KeepAlive(this);
        }
        //---------------------------------------------------------------
    }
}
