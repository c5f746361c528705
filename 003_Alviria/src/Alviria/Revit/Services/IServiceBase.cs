namespace Alviria.Revit.Services
{
	// Marker of a service kept by ServiceProvider.
	public interface IServiceBase
	{
	}
}
