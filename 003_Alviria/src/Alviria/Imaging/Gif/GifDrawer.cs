/*
 * Gathers the image files of one folder and encodes them with ImageSharp into one animated GIF.
 * Load must succeed first, because it fixes the sorted frame list that Save reads. The setters
 * only store options. Save(ref bytes) applies them: it keeps every skip-th file, sizes the frames
 * to the first one, and sets the delays and the repeat count. The dialog and path overloads both
 * route through it, so every output shares one encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Alviria.Imaging.Gif
{
    /// <summary>
    /// Builds an animated GIF from the image files of a folder, in file name order.
    /// Delays are in milliseconds; every n-th frame is kept (n = skip multiplicity).
    /// </summary>
    public class GifDrawer
    {
        private static readonly string[] Extensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };
        private List<string> _frames = new List<string>();
        private string _folder = string.Empty;
        private int _delay = 100;
        private int _lastFrameDelay = 100;
        private bool _isLooped = true;
        private int _skip = 1;

        public bool Load(string folder)
        {
            if (!Directory.Exists(folder)) return false;
            _folder = folder;
            // The extension is lowered before matching, so ".PNG" counts. Ordinal sorting puts
            // "frame10.png" before "frame2.png", so frame numbers need zero padding.
            _frames = Directory.GetFiles(folder).Where(f => Extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
            // A folder with no images returns false, but _folder is still updated and the old
            // frame list is replaced by an empty one.
            return _frames.Count > 0;
        }

        public void SetDelay(int delay) { _delay = delay; }
        public void SetLastFrameDelay(int delay) { _lastFrameDelay = delay; }
        public void SetIsLooped(bool isLooped) { _isLooped = isLooped; }
        /// <summary>
        /// Values of 0 or less become 1, which keeps the modulo in Save from dividing by zero and
        /// means every frame is kept.
        /// </summary>
        public void SetSkipMultiplicity(int skip) { _skip = Math.Max(1, skip); }

        // asks for the file name
        public void Save()
        {
            using (var dialog = new System.Windows.Forms.SaveFileDialog { Filter = "GIF|*.gif", InitialDirectory = _folder })
            {
                // Only OK writes a file; cancelling the dialog saves nothing.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) Save(dialog.FileName);
            }
        }

        public void Save(string path)
        {
            byte[] bytes = null;
            Save(ref bytes);
            File.WriteAllBytes(path, bytes);
        }

        public void Save(ref byte[] bytes)
        {
            // Keeps indices 0, skip, 2·skip and so on; with 7 files and skip 3, files 0, 3 and 6
            // remain. files[0] needs at least one kept file.
            List<string> files = _frames.Where((f, i) => i % _skip == 0).ToList();
            using (Image<Rgba32> gif = Image.Load<Rgba32>(files[0]))
            {
                foreach (string file in files.Skip(1))
                {
                    using (Image<Rgba32> frame = Image.Load<Rgba32>(file))
                    {
                        // Every frame is stretched to the first image's size, because all frames
                        // of the GIF share one canvas.
                        if (frame.Size() != gif.Size()) frame.Mutate(x => x.Resize(gif.Width, gif.Height));
                        gif.Frames.AddFrame(frame.Frames.RootFrame);
                    }
                }
                for (int i = 0; i < gif.Frames.Count; i++)
                {
                    // GIF delays are in hundredths of a second, so the milliseconds are divided by
                    // 10 with truncation: 100 ms gives 10 and 125 ms gives 12. The last frame gets
                    // its own delay.
                    gif.Frames[i].Metadata.GetGifMetadata().FrameDelay = (i == gif.Frames.Count - 1 ? _lastFrameDelay : _delay) / 10;
                }
                // A repeat count of 0 makes the GIF loop forever; 1 plays it once.
                gif.Metadata.GetGifMetadata().RepeatCount = (ushort)(_isLooped ? 0 : 1);
                using (MemoryStream stream = new MemoryStream())
                {
                    gif.SaveAsGif(stream);
                    bytes = stream.ToArray();
                }
            }
        }
    }
}
