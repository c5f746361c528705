/*
 * Hosts this masked Windows Forms text box in a WPF WindowsFormsHost created once in the
 * constructor; ToWPF returns that same host after copying the current height.
 */
using System.Windows.Forms.Integration;

/// <summary>
/// Класс обертка WPF
/// </summary>
class TextBoxToWPF : System.Windows.Forms.MaskedTextBox
{

    private WindowsFormsHost wrapper;

    /// <summary>
    /// Конструктор
    /// </summary>
    public TextBoxToWPF()
    {
        var leave = true;

        try
        {
            wrapper = new WindowsFormsHost();

            wrapper.Child = this;

            leave = false;
        }
        finally
        {
            // If creating or attaching the host throws, the flag stays true and the control is
            // disposed while the exception propagates.
            if (leave == true)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Конвертирует это Windows Forms в контрол WPF
    /// </summary>
    public WindowsFormsHost ToWPF() {

        var _height = this.Height;
        wrapper.Height = _height;
        return wrapper;
    }

}
