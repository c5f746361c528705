// Stand-in for the Revit API (not the host's code): DataStorage, an element that only carries extensible-storage entities.
namespace Autodesk.Revit.DB.ExtensibleStorage
{
	public class DataStorage : Element
	{
		DataStorage(Document doc) : base(doc) { }
		public static DataStorage Create(Document doc) => new DataStorage(doc);
	}
}
