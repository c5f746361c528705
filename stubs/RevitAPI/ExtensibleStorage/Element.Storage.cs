// Stand-in for the Revit API (not the host's code): extensible storage on elements (GetEntity/SetEntity/DeleteEntity).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
	public partial class Element
	{
		readonly Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();
		/// <summary>
		/// A null schema gives an invalid entity here, whereas Revit throws ArgumentNullException.
		/// </summary>
		public Entity GetEntity(Schema schema) => schema != null && entities.TryGetValue(schema.GUID, out var e) ? new Entity(e) : new Entity();
		public void SetEntity(Entity entity)
		{
			if (entity == null || !entity.IsValid()) throw new ArgumentException("The entity is not valid.");
			entities[entity.SchemaGUID] = new Entity(entity);
		}
		public bool DeleteEntity(Schema schema) => schema != null && entities.Remove(schema.GUID);
		public IList<Guid> GetEntitySchemaGuids() => entities.Keys.ToList();
	}
}
