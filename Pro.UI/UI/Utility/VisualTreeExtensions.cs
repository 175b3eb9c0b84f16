/*
 * Walks the WPF visual tree in two ways: up through parents to the nearest ancestor of a type, or
 * down depth first to the first matching descendant. Both return null when nothing is found.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Pro.UI.Utility
{
    public static class VisualTreeExtensions
    {
        /// <summary>The nearest ancestor of type T (the element itself first when includeSelf).</summary>
        public static T FindVisualParent<T>(this DependencyObject element, bool includeSelf = false) where T : DependencyObject
        {
            // Without includeSelf the walk starts at the parent, so an element that is itself a T
            // is passed over in favour of an ancestor.
            var current = includeSelf ? element : VisualTreeHelper.GetParent(element);
            while (current != null && !(current is T))
            {
                current = VisualTreeHelper.GetParent(current);
            }
            return current as T;
        }

        /// <summary>The first descendant of type T that matches, searched depth first.</summary>
        public static T FindVisualChild<T>(this DependencyObject element, Func<T, bool> match = null) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T found && (match == null || match(found)))
                {
                    return found;
                }
                // A child's whole subtree is searched before its next sibling. So a deep match
                // under an earlier child wins over a direct match in a later child.
                var deeper = child.FindVisualChild(match);
                if (deeper != null)
                {
                    return deeper;
                }
            }
            return null;
        }
    }
}
