/*
 * ImageBrowseDialog lists the shot files in one directory as tiles, taking each tile's name and
 * description from one of four image sets. The caller passes the sets through the SetImages
 * methods and then calls Init. Init localizes the texts, builds the tiles and starts a
 * FileSystemWatcher; the sets are read only while tiles are built. Every watcher event posts
 * RefreshImages to the UI thread, which disposes all tiles and builds them again from the disk.
 * Dispose stops the watcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using Alviria.Imaging;
using Alviria.Revit.Ixnotec.FlatText;
using System.IO;

namespace Alviria.Revit.Dialogs
{
	public class ImageBrowseDialog : System.Windows.Forms.Form
	{
		private string _shotsDirectory;
		protected string ShotsDirectory {
			get { return _shotsDirectory; }
			set { _shotsDirectory = value; }
		}
		protected FileSystemWatcher _watcher;
		/// <summary>
		/// The sets match the file-name type prefixes a, d, r and j. When a set is null, no tiles
		/// are made for files of that type.
		/// </summary>
		protected ImgSetScheldue _aImgSet;
		protected ImgSetScheldue _dImgSet;
		protected ImgSetScheldue _rImgSet;
		protected ImgSetScheldue _jImgSet;
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelMain;
		private System.ComponentModel.Container components = null;

		public ImageBrowseDialog(){
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			_watcher = null;
			_aImgSet = null;
			_dImgSet = null;
			_rImgSet = null;
			_jImgSet = null;
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{ if(disposing) {
			if (components != null) {
				components.Dispose();
			}
			// Disposing the watcher stops further events, so no refresh is posted to a form that
			// has been disposed.
			if(_watcher != null) {
				_watcher.Dispose();
			}
			GC.KeepAlive(this);
		}
			base.Dispose(disposing);
		}

		public void Init(string shotsDirectory){
			// The directory must be set before InitFlowPanelItems and InitWatcher, because both of
			// them read it.
			ShotsDirectory = shotsDirectory;
			Localize();
			InitFlowPanelItems();
			InitWatcher();
		}

		public void SetImagesA(ImgSetScheldue imgSet){
			_aImgSet = imgSet;
		}

		public void SetImagesD(ImgSetScheldue imgSet){
			_dImgSet = imgSet;
		}

		public void SetImagesR(ImgSetScheldue imgSet){
			_rImgSet = imgSet;
		}

		public void SetImagesJ(ImgSetScheldue imgSet){
			_jImgSet = imgSet;
		}

		#region WatcherProc
		//Для обновления фотографий в к-во, если просмотр открыт.
		protected void OnChanged(object source, FileSystemEventArgs e){
			// Watcher events arrive on thread-pool threads, so BeginInvoke moves the rebuild to
			// the UI thread without blocking. A burst of events queues one full rebuild for each
			// event.
			this.BeginInvoke(new Action(this.RefreshImages));
		}

		protected void OnRenamed(object source, RenamedEventArgs e){
			this.BeginInvoke(new Action(this.RefreshImages));
		}
		#endregion

		#region WatcherRelated
		private void InitWatcher() {
			// The FileSystemWatcher constructor throws when the directory does not exist, so Init
			// fails for such a path.
			_watcher = new FileSystemWatcher (this.ShotsDirectory);
			_watcher.NotifyFilter = NotifyFilters.DirectoryName
				| NotifyFilters.FileName
				| NotifyFilters.Attributes
				| NotifyFilters.Size
				| NotifyFilters.LastWrite
				| NotifyFilters.LastAccess
				| NotifyFilters.CreationTime
				| NotifyFilters.Security;
			// Changes in subdirectories also start a refresh, while GetFiles reads only the top
			// level of the directory.
			_watcher.IncludeSubdirectories = true;
			_watcher.EnableRaisingEvents = true;
			_watcher.Changed += this.OnChanged;
			_watcher.Created += this.OnChanged;
			_watcher.Deleted += this.OnChanged;
			_watcher.Renamed += this.OnRenamed;
			GC.KeepAlive(this);
		}
		#endregion

		private void InitFlowPanelItems(){
			ImgSetScheldue imgSet;
			Dictionary<string,ShotFilesBundle> shots = new Dictionary<string,ShotFilesBundle>();
			string[] files = Directory.GetFiles(_shotsDirectory);
			for(int i=0; i<files.Length; ++i){
				String actualFileName = files[i];
				int num = -1;
				int dataType = -1;
				// For example, D-IMG-7-abc.png gives dataType 1 and num 7, so the tile takes its
				// name and comment from entry 7 of _dImgSet. Files that fail to parse keep -1 and
				// are skipped.
				if(ParseFilename(Path.GetFileName(actualFileName), ref num, ref dataType)){
					if(num >= 0 && dataType >= 0){
						imgSet = null;
						if(dataType == 0 ){ // A
							imgSet = _aImgSet;
						} else
							if(dataType == 1 ){// D
								imgSet = _dImgSet;
							} else
								if(dataType == 2 ){// R
									imgSet = _rImgSet;
								} else
									if(dataType == 3){ // J
										imgSet = _jImgSet;
									}
						// A tile is made only for a file whose index exists in the matching set;
						// other files are ignored.
						if(imgSet != null && imgSet.Items.ContainsKey(num) ){
							string description = imgSet.Items[num].Comment;
							string name = imgSet.Items[num].Name;
							ShotFilesBundle bundle = new ShotFilesBundle ();
							bundle.Init(num, actualFileName, name, description);
							if( !shots.ContainsKey(bundle.Filename))
								shots.Add(bundle.Filename, bundle);
						}
					}
				}
			}
			foreach(KeyValuePair<string,ShotFilesBundle> item in shots){
				System.Windows.Forms.Panel panel = item.Value.CreateControl();
				flowLayoutPanelMain.Controls.Add(panel);
			}
			GC.KeepAlive (this);
		}

		private void ClearFlowPanelItems(){
			// The controls are copied out first, because disposing a control removes it from its
			// parent's Controls collection, which would change the collection during the loop.
			Control[] items = new Control[flowLayoutPanelMain.Controls.Count];
			flowLayoutPanelMain.Controls.CopyTo(items, 0);
			foreach (var item in items) {
				if (item is IDisposable) { (item as IDisposable).Dispose();}
			}
			flowLayoutPanelMain.Controls.Clear();
			GC.KeepAlive(this);
		}

		private void Localize(){
			buttonCancel.Text = global::StringConstants.DIALOGS_COMMON_BUTTONS_CANCEL;
			this.Text = string.Format("{0} - {1}", global::StringConstants.APPLICATION_NAME, global::StringConstants.DIALOGS_IMAGES_BROWSE_DIALOG_TITLE);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns true whenever the name has at least four dash-separated parts, even when the
		/// marker or the type does not match. In that case num or datatype stays at its incoming
		/// value, and the caller's &gt;= 0 check filters the file out. The type is compared in
		/// lower case after upper-casing, so the prefix case does not matter.
		/// </summary>
		private bool ParseFilename(string filename, ref int num, ref int datatype){
			//"<t>-IMG-<ind>-<GUID>"
			string filenameUC = filename.ToUpper();
			var list = filenameUC.Split(new char[]{'-'});
			if(list.Length >= 4){
				string type = list[0].Trim().ToLower();
				string marker = list[1].Trim();
				string sIndex = list[2].Trim();
				string guid = list[3].Trim();
				if(marker == "IMG"){
					num = int.Parse(sIndex);
				}
				if(type == "a"){
					datatype = 0;
				} else
					if(type == "d"){
						datatype = 1;
					} else
						if(type == "r"){
							datatype = 2;
						} else
							if(type == "j"){
								datatype = 3;
							}
				GC.KeepAlive (this);
				return true;
			}
			return false;
		}

		private void InitializeComponent()
		{
			this.panelButtons = new System.Windows.Forms.Panel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.flowLayoutPanelMain = new System.Windows.Forms.FlowLayoutPanel();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			this.panelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Location = new System.Drawing.Point(12, 501);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(906, 52);
			this.panelButtons.TabIndex = 1;
			// 
			// buttonCancel
			// 
			
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.Location = new System.Drawing.Point(824, 21);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 0;
			this.buttonCancel.Text = "Закрыть";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// flowLayoutPanelMain
			// 
			this.flowLayoutPanelMain.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.flowLayoutPanelMain.AutoScroll = true;
			this.flowLayoutPanelMain.BackColor = System.Drawing.Color.White;
			this.flowLayoutPanelMain.Location = new System.Drawing.Point(12, 12);
			this.flowLayoutPanelMain.Name = "flowLayoutPanelMain";
			this.flowLayoutPanelMain.Size = new System.Drawing.Size(906, 483);
			this.flowLayoutPanelMain.TabIndex = 2;
			// 
			// ImageBrowseDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(930, 565);
			this.Controls.Add(this.flowLayoutPanelMain);
			this.Controls.Add(this.panelButtons);
			this.MinimumSize = new System.Drawing.Size(550, 330);
			this.Name = "ImageBrowseDialog";
			this.Text = "ФАЙРСОФТ:Пиротек - Просмотр изображение";
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{ DialogResult = System.Windows.Forms.DialogResult.OK;

			Close();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{ DialogResult = System.Windows.Forms.DialogResult.Cancel;

			Close();
		}

		void buttonRefresh_Click(object sender, EventArgs e){
			RefreshImages();
		}

		private void RefreshImages(){
			// Layout is suspended while all tiles are removed and added, and ResumeLayout(true)
			// then lays them out in a single pass.
			flowLayoutPanelMain.SuspendLayout();
			
			ClearFlowPanelItems();
			
			InitFlowPanelItems();
			flowLayoutPanelMain.ResumeLayout(true);
			GC.KeepAlive(this);
		}

	} // end class ImageBrowseDialog
} // end namespace Alviria.Revit.Dialogs
