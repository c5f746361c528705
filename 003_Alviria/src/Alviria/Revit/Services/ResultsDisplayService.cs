/*
 * Keeps results for display in two levels keyed by ElementId. The service maps an id to a
 * ResultsDisplayItem, and each item maps element ids to ValuesStorage objects. Every Get method
 * returns null for an unknown id. Every Create method returns the existing entry if there is one,
 * so repeated calls hand back the same instance.
 */
using Autodesk.Revit.DB;
using Alviria.Revit.Ixnotec;
using System.Collections.Generic;

namespace Alviria.Revit.Services
{
    public class ResultsDisplayItem
    {
        private ElementId _viewId;
        private Dictionary<ElementId, ValuesStorage> _storages;

        public ResultsDisplayItem(ElementId viewId)
        {
            _viewId = null;
            _storages = null;

            _viewId = viewId;
            _storages = new Dictionary<ElementId, ValuesStorage>();
        }

        public ValuesStorage GetStorage(ElementId id)
        {
            if (_storages.ContainsKey(id) == true)
            {
                return _storages[id];
            }

            return null;
        }

        /// <summary>
        /// For example, calling CreateStorage twice with the same id returns one shared
        /// ValuesStorage, and only the first call adds it.
        /// </summary>
        public ValuesStorage CreateStorage(ElementId id)
        {
            ValuesStorage result = GetStorage(id);
            if (result != null)
            {
                return result;
            }

            result = new ValuesStorage();
            _storages.Add(id, result);

            return result;
        }

        /// <summary>
        /// SetStorage replaces any existing entry outright, unlike CreateStorage, which never
        /// replaces one.
        /// </summary>
        public void SetStorage(ElementId id, ValuesStorage storage)
        {
            if (_storages.ContainsKey(id) == true)
            {
                _storages[id] = storage;
            }
            else
            {
                _storages.Add(id, storage);
            }
        }
    }

    public sealed class ResultsDisplayService : IServiceBase
    {
        private Dictionary<ElementId, ResultsDisplayItem> _results;

        public ResultsDisplayService()
        {
            _results = null;

            _results = new Dictionary<ElementId, ResultsDisplayItem>();
        }

        public ResultsDisplayItem GetResults(ElementId id)
        {
            if (_results.ContainsKey(id) == true)
            {
                return _results[id];
            }

            return null;
        }

        /// <summary>
        /// CreateResults passes the id through to the new item as its view id.
        /// </summary>
        public ResultsDisplayItem CreateResults(ElementId id)
        {
            ResultsDisplayItem result = GetResults(id);
            if (result != null)
            {
                return result;
            }

            result = new ResultsDisplayItem(id);
            _results.Add(id, result);

            return result;
        }
    }
}
