// Stand-in for the WPF toolkit's Primitives.InputBase: a control that holds its input as text.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Primitives
{
    public abstract class InputBase : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(InputBase),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((InputBase)d).OnTextChanged((string)e.OldValue, (string)e.NewValue)));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        /// <summary>
        /// Plain properties here; in the toolkit, CultureInfo and IsReadOnly are bindable
        /// dependency properties.
        /// </summary>
        public CultureInfo CultureInfo { get; set; } = CultureInfo.CurrentCulture;

        public bool IsReadOnly { get; set; }

        protected virtual void OnTextChanged(string oldValue, string newValue) { }
    }
}
