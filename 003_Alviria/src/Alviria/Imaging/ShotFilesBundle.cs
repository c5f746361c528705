/*
 * ShotFilesBundle holds the metadata and decoded picture of one saved shot file, and builds a
 * fixed-size WinForms tile that shows it with three action buttons. Init has to run first, because
 * it fills the path, the name parts, the byte size and the image. CreateControl then copies those
 * values into labels and a picture box, and the click handlers act on the same stored path. The
 * three button image properties must be set before CreateControl, since it reads them only once
 * while building the buttons. The copy to the clipboard runs on a separate STA thread, and the
 * handler waits for that thread before it returns.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using ZenveRix.Utils;

namespace Alviria.Imaging
{
	class ShotFilesBundle
	{
		private int _num;
		public int Number
		{
			get { return _num; }
			set { _num = value; }
		}
		private int _pixelSizeX;
		public int PixelSizeX
		{
			get { return _pixelSizeX; }
			set { _pixelSizeX = value; }
		}
		private int _pixelSizeY;
		public int PixelSizeY
		{
			get { return _pixelSizeY; }
			set { _pixelSizeY = value; }
		}
		/// <summary>
		/// Holds the length in bytes of the file as read by Init; CreateControl shows it through
		/// StringUtils.BytesToString.
		/// </summary>
		private int _fileSize;
		public int FileSize
		{
			get { return _fileSize; }
			set { _fileSize = value; }
		}
		private string _filename;
		public string Filename
		{
			get { return _filename; }
			set { _filename = value; }
		}
		private string _directory;
		public string Directory
		{
			get { return _directory; }
			set { _directory = value; }
		}
		private string _path;
		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}
		private string _name;
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		private string _description;
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
		private System.Drawing.Image _image;
		public System.Drawing.Image Image
		{
			get { return _image; }
			set { _image = value; }
		}
		/// <summary>
		/// Read only inside CreateControl, so assigning a new image after the tile exists does not
		/// change buttons already built.
		/// </summary>
		private System.Drawing.Image _pdfButtonImage;
		public System.Drawing.Image pdfButtonImage_
		{
			get { return _pdfButtonImage; }
			set { _pdfButtonImage = value; }
		}
		private System.Drawing.Image _svgButtonImage;
		public System.Drawing.Image svgButtonImage_
		{
			get { return _svgButtonImage; }
			set { _svgButtonImage = value; }
		}
		private System.Drawing.Image _jpgButtonImage;
		public System.Drawing.Image jpgButtonImage_
		{
			get { return _jpgButtonImage; }
			set { _jpgButtonImage = value; }
		}


		// fills the bundle from a saved shot file; the image is read from a copy of the bytes so the file stays free
		public void Init(int num, string path, string name, string description)
		{ _num = num;
			_path = path;
			// For a path such as C:\shots\a-IMG-3-x.png, this gives the file name a-IMG-3-x.png
			// and the directory C:\shots.
			_filename = System.IO.Path.GetFileName(path);
			_directory = System.IO.Path.GetDirectoryName(path);
			_name = name;
			_description = description;
			// A missing or locked file makes ReadAllBytes throw, and the exception leaves Init and
			// goes to its caller.
			byte[] bytes = File.ReadAllBytes(path);
			_fileSize = bytes.Length;
			try
			{ _image = System.Drawing.Image.FromStream(new MemoryStream(bytes));
				// When decoding fails, these pixel sizes are never assigned, so a new bundle keeps
				// the default 0x0 and the info label shows that.
				_pixelSizeX = _image.Width;
				_pixelSizeY = _image.Height;
			}
			catch(ArgumentException)
			{ _image = null; // not a raster image (pdf, svg)
			}
			GC.KeepAlive(this);
		}

		#region callbacks

		/// <summary>
		/// Opens the file with the program the shell associates with it; if the file has been
		/// deleted since the tile was built, the click does nothing.
		/// </summary>
		public void buttonOpen_Click(object sender, EventArgs e)
		{ if(File.Exists(_path)){
				System.Diagnostics.Process.Start(_path);
			}
			GC.KeepAlive(this);
		}
		
		public void buttonCopyToClipboard_Click(object sender, EventArgs e)
		{ if(File.Exists(_path)){
				// The clipboard call needs an STA thread, so it runs on its own thread; Join
				// blocks the UI thread until the copy finishes.
				Thread t = new Thread(FileToClipboard);
				t.SetApartmentState(ApartmentState.STA);
				// ParameterizedThreadStart passes a single object, so the path is wrapped in an
				// array and FileToClipboard unwraps element 0.
				t.Start(new Object[] { _path });
				t.Join();
			}
			GC.KeepAlive(this);
		}

		public void buttonSaveAs_Click(object sender, EventArgs e)
		{ using(SaveFileDialog sfd = new SaveFileDialog())
			{ sfd.FileName = _filename;
				if(sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{ byte[] b = File.ReadAllBytes(_path);
					File.WriteAllBytes(sfd.FileName, b);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Used as the Paint handler of both the tile panel and its picture box. The size is
		/// reduced by 1 because DrawRectangle covers width+1 pixels: a 260-wide panel gives a
		/// rectangle from column 0 to 259, which stays inside the control.
		/// </summary>
		public void panel_Paint(object sender, PaintEventArgs e)
		{ Graphics g = e.Graphics;
			int h, w;
			h = ((Control)sender).Height-1;
			w = ((Control)sender).Width-1;
			using(System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.Black))
				g.DrawRectangle(p, 0, 0, w, h);
			GC.KeepAlive(this);
		}

		public void FileToClipboard(Object argv)
		{ System.Collections.Specialized.StringCollection filenames = new System.Collections.Specialized.StringCollection();
			// Expects an object array whose first element is the path; the as cast gives null when
			// that element is not a string.
			string filename = ((object[])argv)[0] as string;
			filenames.Add(filename);
			System.Windows.Clipboard.SetFileDropList(filenames);
			GC.KeepAlive(this);
		}

		public void ImageToClipboard(Object argv)
		{ MemoryStream stream = new MemoryStream((byte[])((object[])argv)[0]);
			BitmapImage image = new BitmapImage();
			image.BeginInit();
			image.StreamSource = stream;
			// OnLoad decodes the whole stream during EndInit, and Freeze makes the bitmap usable
			// from other threads before it goes to the clipboard.
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.EndInit();
			image.Freeze();
			System.Windows.Clipboard.SetImage(image);
			GC.KeepAlive(this);
		}
		#endregion


		public System.Windows.Forms.Panel CreateControl()
		{ System.Windows.Forms.Panel result = new System.Windows.Forms.Panel();
			// Stacks the tile from top to bottom in a 260x330 panel, each control 5 px below the
			// one above. The 200x200 picture is centred: 130 - 100 = left 30.
			result.Size = new System.Drawing.Size(260, 330);
			result.Paint += new PaintEventHandler(this.panel_Paint);
			System.Windows.Forms.Label labelPähotoName = new System.Windows.Forms.Label();
			labelPähotoName.Left = 5;
			labelPähotoName.Top  = 5;
			labelPähotoName.Size = new System.Drawing.Size(result.Width-10, 25);
			labelPähotoName.Text = _filename;
			labelPähotoName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			result.Controls.Add(labelPähotoName);
			System.Windows.Forms.PictureBox label_photo = new  System.Windows.Forms.PictureBox();
			label_photo.Size = new System.Drawing.Size(200, 200);
			double halfWidth = result.Width*0.5;
			label_photo.Left = (int)(halfWidth - label_photo.Width*0.5);
			label_photo.Top = labelPähotoName.Bottom + 5;
			label_photo.Image = _image;
			label_photo.Paint += new PaintEventHandler(this.panel_Paint);
			result.Controls.Add(label_photo);
			System.Windows.Forms.Label labelInfo= new System.Windows.Forms.Label();
			labelInfo.Left = 5;
			labelInfo.Top = label_photo.Bottom + 5;
			labelInfo.Size = new System.Drawing.Size(result.Width-10, 15);
			// Shows the shot number, the pixel size (0x0 for files that are not raster images) and
			// the byte size in readable form.
			labelInfo.Text = string.Format("Информация: {0} {1}x{2} {3}", _num, _pixelSizeX, _pixelSizeY, StringUtils.BytesToString(_fileSize));
			labelInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			result.Controls.Add(labelInfo);
			System.Windows.Forms.Label labelName = new System.Windows.Forms.Label();
			labelName.Left = 5;
			labelName.Top = labelInfo.Bottom + 5;
			labelName.Size = new System.Drawing.Size(result.Width-10, 15);
			labelName.Text = string.Format("Название: {0}", _name);
			labelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			result.Controls.Add(labelName);
			System.Windows.Forms.Label labelDesc = new System.Windows.Forms.Label();
			labelDesc.Left = 5;
			labelDesc.Top = labelName.Bottom + 5;
			labelDesc.Size = new System.Drawing.Size(result.Width-10, 15);
			labelDesc.Text = string.Format("Описание: {0}", _description);
			labelDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			result.Controls.Add(labelDesc);
			System.Windows.Forms.Button button_pdf = new System.Windows.Forms.Button();
			button_pdf.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			button_pdf.Size = new System.Drawing.Size(29,29);
			double halfOfResultCtrl = result.Width*0.5;
			// 130 - 43.5 - 5 = 81.5, which truncates to 81. Three 29-px buttons with 5-px gaps
			// span 81 to 178, so they sit roughly centred on 130.
			button_pdf.Left = (int)(halfOfResultCtrl - button_pdf.Width*1.5 - 5);
			button_pdf.Top = labelDesc.Bottom + 5;
			button_pdf.Name = "buttonPdf";
			button_pdf.TabIndex = 0;
			button_pdf.UseVisualStyleBackColor = true;
			button_pdf.Image = _pdfButtonImage;
			button_pdf.Click += new EventHandler(this.buttonOpen_Click);
			// Each button is disabled when the file is missing at build time; this check is not
			// repeated later.
			if(!File.Exists(_path))
				button_pdf.Enabled = false;
			System.Windows.Forms.Button button_svg = new System.Windows.Forms.Button();
			button_svg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			int top = button_pdf.Top;
			int left = button_pdf.Location.X + button_pdf.Size.Width + 5;
			button_svg.Location = new System.Drawing.Point(left, top);
			button_svg.Name = "buttonSvg";
			button_svg.Size = new System.Drawing.Size(29, 29);
			button_svg.TabIndex = 0;
			button_svg.UseVisualStyleBackColor = true;
			button_svg.Image = _svgButtonImage;
			button_svg.Click += new EventHandler(this.buttonCopyToClipboard_Click);
			if(!File.Exists(_path))
				button_svg.Enabled = false;
			System.Windows.Forms.Button button_jpg= new System.Windows.Forms.Button();
			button_jpg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			top = button_pdf.Top;
			left = button_svg.Location.X + button_svg.Size.Width + 5;
			button_jpg.Location = new System.Drawing.Point(left, top);
			button_jpg.Name = "buttonSvg";
			button_jpg.Size = new System.Drawing.Size(29, 29);
			button_jpg.TabIndex = 0;
			button_jpg.UseVisualStyleBackColor = true;
			button_jpg.Image = _jpgButtonImage;
			button_jpg.Click += new EventHandler(this.buttonSaveAs_Click);
			if(!File.Exists(_path))
				button_jpg.Enabled = false;
			// The buttons are added only after their positions are set, and in the same
			// left-to-right order as they appear.
			result.Controls.Add(button_pdf);
			result.Controls.Add(button_svg);
			result.Controls.Add(button_jpg);
			GC.KeepAlive(this);
			return result;
		}
	} // end class ShotFilesBundle

} // end namespace Alviria.Imaging
