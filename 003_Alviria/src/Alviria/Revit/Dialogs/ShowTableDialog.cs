/*
 * Lists calculated values of a model as rows of name, code and value text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Alviria.Revit.Dialogs
{
    public class ShowTableDialog : Form
    {
        private ListView listViewValues;
        /// <summary>
        /// Rows queued by AddValue as name, code and data. Nothing is shown until Update runs, and
        /// the queue is never emptied, so each Update shows every row queued so far.
        /// </summary>
        private readonly List<Tuple<string, int, string>> values_ = new List<Tuple<string, int, string>>();

        public ShowTableDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Queues a row; Update shows the queued rows.
        /// </summary>
        public void AddValue(string name, int code, string data)
        {
            values_.Add(Tuple.Create(name, code, data));
        }

        /// <summary>
        /// The new modifier hides Control.Update, so this runs only through a ShowTableDialog
        /// reference. It rebuilds all rows between BeginUpdate and EndUpdate so the list is not
        /// redrawn per item, then calls the base repaint.
        /// </summary>
        public new void Update()
        {
            listViewValues.BeginUpdate();
            listViewValues.Items.Clear();
            foreach (var v in values_)
            {
                listViewValues.Items.Add(new ListViewItem(new[] { v.Item1, v.Item2.ToString(), v.Item3 }));
            }
            listViewValues.EndUpdate();
            base.Update();
        }

        public ListView ValuesList => listViewValues;

        private void InitializeComponent()
        {
            Text = string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.DIALOGS_MVALUE_SHOW_DIALOG_TITLE);
            ClientSize = new Size(640, 420);
            StartPosition = FormStartPosition.CenterScreen;
            listViewValues = new ListView { Name = "listViewValues", View = System.Windows.Forms.View.Details, FullRowSelect = true, GridLines = true, Dock = DockStyle.Fill };
            listViewValues.Columns.Add(StringConstants.DIALOGS_MVALUE_SHOW_DIALOG_NAME_COULUMN_TITLE, 300);
            listViewValues.Columns.Add(StringConstants.DIALOGS_MVALUE_SHOW_DIALOG_CODE_COULUMN_TITLE, 80);
            listViewValues.Columns.Add(StringConstants.DIALOGS_MVALUE_SHOW_DIALOG_VALUE_COULUMN_TITLE, 220);
            Controls.Add(listViewValues);
            DialogLayout.AddButtons(this, null, StringConstants.DIALOGS_COMMON_BUTTONS_CLOSE);
        }
    }
}
