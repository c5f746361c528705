/*
 * Builds a checkable, expanded tree of items that mirrors a group hierarchy and drops groups with
 * neither members nor subgroups, then flattens such a tree into a pre-order list.
 */
using System.Collections.Generic;
using Alviria.Revit.Analysis;
using Alviria.Revit.Ixnotec;

internal partial class Module1
{
    internal static GroupTreeViewItem CreateTreeViewItem(AnalyticalModelElementReferenceGroup group, GroupTreeViewItem parentItem)
    {
        GroupTreeViewItem retval = null;

        // An empty group yields null and is never attached, so it leaves no node in the tree.
        if (group.Members.Count <= 0 && group.SubGroups.Count <= 0)
        {
            return null;
        }
        else
        {
            retval = new GroupTreeViewItem();
            retval.IsChecked = group.Visible;
            retval.IsExpanded = true;
            retval.Name = group.Name;

            // A top-level call with a null parent gets back a detached root.
            if (parentItem != null)
            {
                parentItem.Children.Add(retval);
            }

            foreach (var it in group.SubGroups)
            {
                // The return value is discarded because each child has already attached itself to
                // retval.
                CreateTreeViewItem(it.Value, retval);
            }
        }

        return retval;
    }

    internal static List<GroupTreeViewItem> GetTreeViewItemsRecursively(GroupTreeViewItem item)
    {
        List<GroupTreeViewItem> retval = new List<GroupTreeViewItem>();
        retval.Add(item);

        foreach (GroupTreeViewItem childItem in item.Children)
        {
            // Each item comes before its descendants: a root with children A (holding A1) and B
            // gives root, A, A1, B.
            retval.AddRange(GetTreeViewItemsRecursively(childItem));
        }

        return retval;
    }

    internal static double abs(double _Xx)
    {
        return System.Math.Abs(_Xx);
    }
}
