/*
 * Shows Windows Forms message boxes under a caption held by the service object. Set the caption
 * first, because every later box uses it.
 */
using System;
using System.Windows.Forms;

namespace Alviria.Revit.Services
{
	public sealed class MessageService : IServiceBase
	{
		public MessageService()
		{
		}
		
		/// <summary>
		/// Stays empty until SetCaption is called.
		/// </summary>
		private string _caption = string.Empty;
		
		public void SetCaption(string caption)
		{
			_caption = caption;
		}
		
		public DialogResult ShowMessage(string content, MessageBoxButtons buttons)
		{
			DialogResult retVal = MessageBox.Show(content, _caption, buttons);
			GC.KeepAlive(this);
			return retVal;
		}

		public DialogResult ShowMessage(string content)
		{
			DialogResult retVal = MessageBox.Show(content, _caption);
			GC.KeepAlive(this);
			return retVal;
		}
	}
}
