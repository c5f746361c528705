// Stand-in for the host's WPF framework (PresentationFramework), which Mono lacks: only the base type of the
// add-in's dockable panes, so that the add-in's classes that hold a pane can be loaded by the host stand-in
// and the tests. Nothing of WPF runs: the panes themselves are checked by reading.
namespace System.Windows.Controls
{
	public class Page
	{
	}
}
