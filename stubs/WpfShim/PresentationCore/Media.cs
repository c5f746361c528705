// Stand-in for the host's WPF core (PresentationCore), which Mono lacks: only the types that the add-in's classes
// hold in their fields, empty, so that those classes load; nothing of WPF runs (see PresentationFramework).
namespace System.Windows.Media
{
	public struct Color { }
}
namespace System.Windows.Media.Imaging
{
	public class BitmapImage { }
}
