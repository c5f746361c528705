/*
 * Holds the settings that ImagingService reads when it builds a GIF: the folder the frames come
 * from, the output name, frame timing, looping, frame skipping and how the result is saved. Every
 * value is a plain field behind a property, with no checks, so callers get exactly what they set.
 */
namespace Alviria.Revit.Imaging
{
    public class GifCreationOptions
    {
        private string sourceFolder_;
        private string outputFilename_;
        private int framesDelay_;
        private int loopDelay_;
        private bool isLooped_;
        private int frameSkipFrequency_;
        private GifSaveType saveType_;

        public GifCreationOptions()
        {
            sourceFolder_ = string.Empty;
            outputFilename_ = string.Empty;
            // FramesDelay goes to GifDrawer.SetDelay unchanged; it defaults to 10.
            framesDelay_ = 10;
            // ImagingService multiplies LoopDelay by 1000 before passing it as the last-frame
            // delay, so the default 1 becomes 1000.
            loopDelay_ = 1;
            isLooped_ = true;
            // Zero is passed to SetSkipMultiplicity as-is.
            frameSkipFrequency_ = 0;
        }

        public string SourceFolder
        {
            get { return sourceFolder_; }
            set { sourceFolder_ = value; }
        }

        public string OutputFilename
        {
            get { return outputFilename_; }
            set { outputFilename_ = value; }
        }

        public int FramesDelay
        {
            get { return framesDelay_; }
            set { framesDelay_ = value; }
        }

        public int LoopDelay
        {
            get { return loopDelay_; }
            set { loopDelay_ = value; }
        }

        public bool IsLooped
        {
            get { return isLooped_; }
            set { isLooped_ = value; }
        }

        public int FrameSkipFrequency
        {
            get { return frameSkipFrequency_; }
            set { frameSkipFrequency_ = value; }
        }

        public GifSaveType SaveType
        {
            get { return saveType_; }
            // The constructor never assigns saveType_, so it keeps the enum's default value until
            // set.
            set { saveType_ = value; }
        }
    }
}
