/*
 * Lists the problems a model validation found, one per line, with a close button.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZenveRix.IxnotecPlugin
{
    public class ValidationFailedDialog : Form
    {
        private ListBox listBoxMessages;

        /// <summary>
        /// A null list leaves the dialog empty; otherwise each string becomes one entry, in list
        /// order.
        /// </summary>
        public ValidationFailedDialog(List<string> messages)
        {
            InitializeComponent();
            if (messages != null)
            {
                foreach (var m in messages)
                {
                    listBoxMessages.Items.Add(m);
                }
            }
        }

        /// <summary>
        /// Lets callers read or add entries after construction.
        /// </summary>
        public ListBox MessagesList => listBoxMessages;

        /// <summary>
        /// The close button is also CancelButton, so Esc closes the dialog with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            Text = StringConstants.APPLICATION_NAME;
            ClientSize = new Size(600, 360);
            StartPosition = FormStartPosition.CenterScreen;
            listBoxMessages = new ListBox { Name = "listBoxMessages", Dock = DockStyle.Fill, HorizontalScrollbar = true, IntegralHeight = false };
            Controls.Add(listBoxMessages);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(6) };
            var close = new Button { Name = "buttonCancel", Text = StringConstants.DIALOGS_COMMON_BUTTONS_CLOSE, DialogResult = DialogResult.Cancel, AutoSize = true };
            buttons.Controls.Add(close);
            CancelButton = close;
            Controls.Add(buttons);
        }
    }
}
