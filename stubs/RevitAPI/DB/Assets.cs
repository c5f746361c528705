// Stand-in for the Revit API (not the host's code): appearance assets (named rendering properties) of materials.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Visual;
namespace Autodesk.Revit.DB
{
	public class AppearanceAssetElement : Element
	{
		readonly Asset asset;
		public AppearanceAssetElement(Document doc, string name, Asset renderingAsset) : base(doc) { Name = name; asset = renderingAsset; }
		public Asset GetRenderingAsset() => asset;
	}
}
namespace Autodesk.Revit.DB.Visual
{
	public class AssetProperty
	{
		public AssetProperty(string name, object value) { Name = name; Value = value; }
		public string Name { get; }
		/// <summary>
		/// Value holds any object here. In Revit the value is read through typed subclasses such as
		/// AssetPropertyDouble.
		/// </summary>
		public object Value { get; set; }
	}
	public class Asset
	{
		readonly List<AssetProperty> props;
		public Asset(string name, IEnumerable<AssetProperty> properties) { Name = name; props = properties.ToList(); }
		public string Name { get; }
		public int Size => props.Count;
		public AssetProperty FindByName(string name) => props.FirstOrDefault(p => p.Name == name);
		public AssetProperty get_Item(int i) => props[i];
	}
}
