/*
 * Produces images for the add-in in two ways. It builds animated GIFs from a folder of frames with
 * GifDrawer, either saved to a file or returned as bytes. It also exports the current Revit view
 * as an image and returns its bytes through a temporary file. Both GIF methods copy the same four
 * timing and looping settings from GifCreationOptions to the drawer before saving.
 */
using System;
using Alviria.Imaging.Gif;

namespace Alviria.Revit.Services
{
    public class ImagingService : IServiceBase
    {
        public ImagingService()
        {
        }

        public void MakeGif(Imaging.GifCreationOptions options)
        {
            GifDrawer drawer = new GifDrawer();
            // If loading the frames fails, MakeGif returns without saving or reporting anything.
            bool success = drawer.Load(options.SourceFolder);
            if (success == true)
            {
                drawer.SetDelay(options.FramesDelay);
                drawer.SetIsLooped(options.IsLooped);
                drawer.SetLastFrameDelay(options.LoopDelay * 1000);
                drawer.SetSkipMultiplicity(options.FrameSkipFrequency);

                // AST_REQUEST uses the drawer's parameterless Save. Any other save type writes
                // into the source folder itself; for example, SourceFolder "C:\frames" and
                // OutputFilename "anim.gif" give "C:\frames\anim.gif".
                if (options.SaveType == Imaging.GifSaveType.AST_REQUEST)
                {
                    drawer.Save();
                }
                else
                {
                    string outFilename = options.OutputFilename;
                    string folderName = options.SourceFolder;

                    drawer.Save(System.IO.Path.Combine(folderName, outFilename));
                }
            }
        }

        public byte[] MakeGifInMemory(Imaging.GifCreationOptions options)
        {
            GifDrawer drawer = new GifDrawer();
            bool success = drawer.Load(options.SourceFolder);
            if (success == true)
            {
                drawer.SetDelay(options.FramesDelay);
                drawer.SetIsLooped(options.IsLooped);
                drawer.SetLastFrameDelay(options.LoopDelay * 1000);
                drawer.SetSkipMultiplicity(options.FrameSkipFrequency);

                // The array is passed by ref, so the method returns whatever array Save leaves in
                // this variable.
                byte[] bytes = new byte[1];

                drawer.Save(ref bytes);

                return bytes;
            }

            // Null means the frames could not be loaded, and callers must check for it.
            return null;
        }

        public byte[] MakeViewImageInMemory(Autodesk.Revit.DB.Document doc, int pixelSize, Autodesk.Revit.DB.ImageFileType format)
        {
            // ".img" is the fallback for any format not listed below.
            string extension = ".img";
            switch (format)
            {
                case Autodesk.Revit.DB.ImageFileType.BMP:
                    extension = ".bmp";
                    break;
                case Autodesk.Revit.DB.ImageFileType.JPEGLossless:
                    extension = ".jpg";
                    break;
                case Autodesk.Revit.DB.ImageFileType.JPEGMedium:
                    extension = ".jpg";
                    break;
                case Autodesk.Revit.DB.ImageFileType.JPEGSmallest:
                    extension = ".jpg";
                    break;
                case Autodesk.Revit.DB.ImageFileType.PNG:
                    extension = ".png";
                    break;
                case Autodesk.Revit.DB.ImageFileType.TARGA:
                    extension = ".targa";
                    break;
                case Autodesk.Revit.DB.ImageFileType.TIFF:
                    extension = ".tiff";
                    break;
            }

            // A GUID name keeps concurrent exports from colliding in the temp folder.
            String path  = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString() + extension);

            Autodesk.Revit.DB.ImageExportOptions opt = new Autodesk.Revit.DB.ImageExportOptions();
            // The export takes the visible region of the active view, fitted to the page at 600
            // DPI, with pixelSize as the image size.
            opt.ExportRange = Autodesk.Revit.DB.ExportRange.VisibleRegionOfCurrentView;
            opt.ZoomType = Autodesk.Revit.DB.ZoomFitType.FitToPage;
            opt.ImageResolution = Autodesk.Revit.DB.ImageResolution.DPI_600;
            opt.FilePath = path;
            opt.PixelSize = pixelSize;
            opt.HLRandWFViewsFileType = format;

            doc.ExportImage(opt);

            // Returns null if no file appears at exactly this path after the export.
            if (System.IO.File.Exists(opt.FilePath) == true)
            {
                byte[] viewBytes = System.IO.File.ReadAllBytes(opt.FilePath);
                // The temp file is removed once its bytes are in memory.
                System.IO.File.Delete(opt.FilePath);

                return viewBytes;
            }

            return null;
        }
    }
}
