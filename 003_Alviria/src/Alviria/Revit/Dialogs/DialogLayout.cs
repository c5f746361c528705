/*
 * Layout helpers shared by the code-built dialogs: a bottom row of buttons whose clicks close
 * the dialog with their DialogResult (registered as the form's AcceptButton/CancelButton), and
 * label/value rows of a two-column table.
 */
using System.Windows.Forms;

namespace Alviria.Revit.Dialogs
{
    internal static class DialogLayout
    {
        /// <summary>
        /// Adds the OK (when okText is given) and cancel buttons at the bottom of the form.
        /// </summary>
        public static FlowLayoutPanel AddButtons(Form form, string okText, string cancelText)
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(6) };
            var cancel = new Button { Name = "buttonCancel", Text = cancelText, DialogResult = DialogResult.Cancel, AutoSize = true };
            panel.Controls.Add(cancel);
            form.CancelButton = cancel;
            if (okText != null)
            {
                var ok = new Button { Name = "buttonOk", Text = okText, DialogResult = DialogResult.OK, AutoSize = true };
                panel.Controls.Add(ok);
                form.AcceptButton = ok;
            }
            form.Controls.Add(panel);
            return panel;
        }

        public static TableLayoutPanel CreateTable()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            return table;
        }

        public static T AddRow<T>(TableLayoutPanel table, string label, T control) where T : Control
        {
            int row = table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            control.Dock = DockStyle.Fill;
            table.Controls.Add(control, 1, row);
            return control;
        }

        public static ComboBox CreateList(params string[] items)
        {
            var cb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            cb.Items.AddRange(items);
            return cb;
        }
    }
}
