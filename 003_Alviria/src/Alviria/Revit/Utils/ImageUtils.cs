/*
 * Exports the current Revit view as a JPEG, either in memory through an imaging service with an
 * optional scale image merged in, or to the next numbered file in a folder. It also builds ribbon
 * tabs, panels and push buttons whose icons are loaded from paths relative to the plug-in
 * assembly. BuildRibbonPanel first tries to create the tab and only then finds or creates the
 * panel, and AddButton needs the panel that call returns.
 */
using Autodesk.Revit.DB;
using System;
using System.Drawing;
using System.IO;

namespace Alviria.Revit.Utils
{
    /***
     * Class for managing exported images in various ways.
     */
    partial class ImageUtils
    {
        /**
         * Combines the source images using the specified dpi value.
         */
        public static Bitmap CombineImages(Stream source1, Stream source2, ImageResolution dpi)
        {
            // Maps the resolution enum to a numeric dpi for the float overload. Values other than
            // these four return null.
            switch (dpi)
            {
                case ImageResolution.DPI_72:
                    return CombineImages(source1, source2, 72f);
                case ImageResolution.DPI_150:
                    return CombineImages(source1, source2, 150f);
                case ImageResolution.DPI_300:
                    return CombineImages(source1, source2, 300f);
                case ImageResolution.DPI_600:
                    return CombineImages(source1, source2, 600f);
                default:
                    return null;
            }
        }

        // the second image (scale) to the right of the first, on white, at the given dpi
        public static Bitmap CombineImages(Stream source1, Stream source2, float dpi)
        {
            using (Image first = Image.FromStream(source1))
            using (Image second = Image.FromStream(source2))
            {
                Bitmap result = new Bitmap(first.Width + second.Width, Math.Max(first.Height, second.Height));
                result.SetResolution(dpi, dpi);
                using (Graphics g = Graphics.FromImage(result))
                {
                    g.Clear(System.Drawing.Color.White);
                    g.DrawImage(first, 0, 0, first.Width, first.Height);
                    g.DrawImage(second, first.Width, 0, second.Width, second.Height);
                }
                return result;
            }
        }

        /**
         * In-memory kép készítés.
         */
        public static void ExportViewAsImage(Document doc, string filepath, int imageWidth, byte[] scaleImageBytes)
        {
            var imagingService = Services.ServiceProvider.Instance.GetService<Services.ImagingService>();
            if (imagingService != null)
            {
                // A width of zero or less falls back to 500 pixels.
                var pixelSize = imageWidth > 0 ? imageWidth : 500;

                byte[] imageBytes = imagingService.MakeViewImageInMemory(doc, pixelSize, ImageFileType.JPEGMedium);
                if (imageBytes != null)
                {
                    System.IO.File.WriteAllBytes(filepath, imageBytes);
                }

                // When a scale image is given, the combined 600 dpi image overwrites the plain
                // JPEG written just above at the same path. If combining returns null, the plain
                // JPEG stays.
                if (scaleImageBytes != null && imageBytes != null)
                {
                    var scaleMs = new MemoryStream(scaleImageBytes);
                    using (Bitmap combinedImage = CombineImages(new MemoryStream(imageBytes), scaleMs, ImageResolution.DPI_600))
                    {
                        if (combinedImage != null)
                        {
                            combinedImage.Save(filepath, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                    }
                }
            }
        }

        public static void ExportViewAsImage(Document doc, string folderPath, int imageWidth)
        {
            try
            {
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                // count existing files in the output path
                int cnt = 0;

                // Every file in the folder is counted, whatever its extension, and the count
                // becomes the next file name: with three files present the export goes to "3.jpg".
                foreach (var file in Directory.EnumerateFiles(folderPath))
                {
                    cnt += 1;
                }

                string exportFile = Path.Combine(folderPath, string.Format("{0}.jpg", cnt));

                ImageExportOptions exportOptions = new ImageExportOptions();
                // Only the visible region of the active view is exported, fitted to the page at
                // the given pixel width, or 500 when the width is not positive.
                exportOptions.ExportRange = ExportRange.VisibleRegionOfCurrentView;
                exportOptions.FilePath = exportFile;
                exportOptions.ZoomType = ZoomFitType.FitToPage;
                var pixelSize = imageWidth > 0 ? imageWidth : 500;
                exportOptions.PixelSize = pixelSize;
                exportOptions.ImageResolution = ImageResolution.DPI_600;
                doc.ExportImage(exportOptions);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
            }
        }
    }

    class RibbonUtils
    {
        /// <summary>
        /// The stream is opened on the file at iconPath, so a missing icon file throws here.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage GetIcon(string iconPath)
        {
            System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
            using (var stream = File.OpenRead(iconPath))
            {
                bitmap.BeginInit();
                bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
            }

            return bitmap;
        }

        public static void AddButton(Autodesk.Revit.UI.RibbonPanel ribbonPanel, string pluginName, string pluginAssemblyPath, string code,
            string title, string tooltip, string smallIconPath, string largeIconPath, string commandName, string commandAvailName)
        {
            string iconFolder = Path.GetDirectoryName(pluginAssemblyPath);
            // The button's internal name is "{pluginName}.PushButtonData.{code}", e.g.
            // "Plug.PushButtonData.run". The icon paths are resolved against the folder of the
            // plug-in assembly.
            Autodesk.Revit.UI.PushButtonData btn = new Autodesk.Revit.UI.PushButtonData(
                string.Format("{0}.PushButtonData.{1}", pluginName, code),
                title,
                pluginAssemblyPath,
                commandName);

            btn.Image = GetIcon(Path.Combine(iconFolder, smallIconPath));
            btn.LargeImage = GetIcon(Path.Combine(iconFolder, largeIconPath));
            btn.AvailabilityClassName = commandAvailName;
            btn.ToolTip = tooltip;
            ribbonPanel.AddItem(btn);
        }

        public static Autodesk.Revit.UI.RibbonPanel TryCreateRibbonPanel(Autodesk.Revit.UI.UIControlledApplication controlledApplication, string ribbonTabName, string ribbonGroupName)
        {
            // Returns an existing panel of that name on the tab, so repeated calls do not add
            // duplicate panels.
            foreach (Autodesk.Revit.UI.RibbonPanel rp in controlledApplication.GetRibbonPanels(ribbonTabName))
            {
                if (rp.Name == ribbonGroupName)
                {
                    return rp;
                }
            }

            return controlledApplication.CreateRibbonPanel(ribbonTabName, ribbonGroupName);
        }

        /// <summary>
        /// Create ribbon tab in Revit, return false if tab already exists
        /// </summary>
        public static bool TryCreateRibbonTab(Autodesk.Revit.UI.UIControlledApplication controlledApplication, string ribbonTabName)
        {
            try // create tab only if it doesn't already exist
            {
                // Revit throws ArgumentException when the tab already exists, which is turned into
                // a false result.
                controlledApplication.CreateRibbonTab(ribbonTabName);
                return true;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Create panel in Revit
        /// </summary>
        public static Autodesk.Revit.UI.RibbonPanel BuildRibbonPanel(Autodesk.Revit.UI.UIControlledApplication application, string ribbonTabName, string ribbonGroupName)
        {
            // Creates the tab when it is missing, then finds or creates the panel on it, whether
            // or not the tab already existed.
            TryCreateRibbonTab(application, ribbonTabName);

            return TryCreateRibbonPanel(application, ribbonTabName, ribbonGroupName);
        }
    }
}
