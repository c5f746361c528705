// Stand-in for the host's WPF framework (PresentationFramework), which Mono lacks: only the types that the
// add-in's classes derive from or hold in their fields, empty, so that those classes load in the host stand-in
// and the tests. Nothing of WPF runs: code that uses a WPF member still fails, and the panes are checked by reading.
namespace System.Windows
{
	public class Window { }
}
namespace System.Windows.Controls
{
	public class Page { }
	public class Control { }
	public class UserControl : Control { }
	public class ScrollViewer : Control { }
	public class StackPanel { }
	public class Grid { }
	public class Canvas { }
	public class Button : Control { }
	public class TextBox : Control { }
	public class ComboBox : Control { }
	public class CheckBox : Control { }
	public class Slider : Control { }
	public class ProgressBar : Control { }
	public class Label : Control { }
	public class Expander : Control { }
	public class TreeView : Control { }
	public class TreeViewItem : Control { }
	public class ListView : Control { }
	public class Image { }
}
