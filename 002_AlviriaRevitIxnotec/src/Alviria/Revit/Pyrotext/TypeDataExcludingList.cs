/*
 * Collects a set of block names, each kept once, and returns the live set, so callers read and can
 * change the same collection that the add method fills.
 */
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Pyrotext
{
    public class TypeDataExcludingList
    {
        public TypeDataExcludingList()
        {
            _blockNames = null;
            _blockNames = new HashSet<System.String>();
        }

        public void AddExludingName(System.String blockName)
        {
            // Adding a name that is already present leaves the set unchanged.
            if (!_blockNames.Contains(blockName))
                _blockNames.Add(blockName);

            GC.KeepAlive(this);
        }

        public HashSet<System.String> GetExcludingNames()
        {
            return _blockNames;
        }

        private HashSet<System.String> _blockNames;
    }
}
