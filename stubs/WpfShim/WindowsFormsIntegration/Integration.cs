// Stand-in for the host's WPF/WinForms bridge (WindowsFormsIntegration), which Mono lacks: only the type the
// add-in's classes hold in their fields, empty, so that those classes load; nothing of WPF runs.
namespace System.Windows.Forms.Integration
{
	public class WindowsFormsHost { }
}
