/*
 * Keeps a registry of analytical model elements keyed by their Revit ElementId, tied to one owning
 * AnalyticalModel. Callers add elements, remove them by id, and look them up singly, by exact
 * runtime type, or as the whole map.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Alviria.Revit.Analysis
{
    public class AnalyticalModelDatabase : IAnalyticalBase
    {
        protected AnalyticalModel _owner;

        protected Dictionary<ElementId, IAnalyticalModelElement> _entities;

        public AnalyticalModelDatabase(AnalyticalModel owner)
        {
            _owner = owner;
            _entities = null;
            _entities = new Dictionary<ElementId, IAnalyticalModelElement>();
        }

        public void Add(IAnalyticalModelElement entity)
        {
            // A null entity, or one whose Id is already stored, is ignored without error, so the
            // first element registered under an id stays.
            if (entity != null && !_entities.ContainsKey(entity.Id))
            {
                _entities.Add(entity.Id, entity);
            }
        }

        public void Remove(ElementId id)
        {
            if (_entities.ContainsKey(id))
            {
                _entities.Remove(id);
            }
        }


        public void Remove(int id)
        {
            this.Remove(new ElementId(id));
        }

        public List<ElementId> Get<T>()
        {
            List<ElementId> list = new List<ElementId>();
            System.Type t;
            foreach (KeyValuePair<ElementId, IAnalyticalModelElement> kv in _entities)
            {
                t = typeof(T);
                // Compares exact runtime types, so subclasses of T are not returned.
                if (kv.Value.GetType() == t)
                {
                    list.Add(kv.Key);
                }
            }
            return list;
        }

        public IReadOnlyDictionary<ElementId, IAnalyticalModelElement> Get()
        {
            // Hands out the live dictionary as a read-only view, so later Add and Remove calls
            // show up in it.
            return _entities;
        }

        public IAnalyticalModelElement Get(ElementId id)
        {
            if (_entities.ContainsKey(id))
            {
                return _entities[id];
            }
            else
            {
                // Missing ids yield null instead of throwing.
                return null;
            }
        }

        public IAnalyticalModelElement Get(int id)
        {
            return this.Get(new ElementId(id));
        }

        public int Count
        {
            get
            {
                return _entities.Count;
            }
        }

    }

}
