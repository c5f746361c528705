/*
 * Plain data node for a checkable, expandable group tree. Each item holds a name, a check flag
 * that starts false, an expanded flag that starts true, and an observable list of child items.
 */
using System;

namespace Alviria.Revit.Ixnotec
{
    public class GroupTreeViewItem
    {
        private string _name = String.Empty;
        private bool _isChecked = false;
        private bool _isExpanded = true;
        /// <summary>
        /// The ObservableCollection raises change notifications when children are added or removed;
        /// replacing the whole collection through the setter raises none.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<GroupTreeViewItem> _children = new System.Collections.ObjectModel.ObservableCollection<GroupTreeViewItem>();

        public string Name { get { return _name; } set { _name = value; } }
        public bool IsChecked { get { return _isChecked; } set { _isChecked = value; } }
        public bool IsExpanded { get { return _isExpanded; } set { _isExpanded = value; } }
        public System.Collections.ObjectModel.ObservableCollection<GroupTreeViewItem> Children { get { return _children; } set { _children = value; } }
    }
}
