/*
 * Searches the WPF visual tree upward for the nearest ancestor of a given type, and downward,
 * depth-first, for the first descendant of a type; both return null when nothing matches.
 */
using System.Windows;
using System.Windows.Media;

namespace SymeBex.Extras.Extensions
{
    public static class DependencyObjectExtensions
    {
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            //get parent item
            var parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            var parent = parentObject as T;
            // A match ends the climb; otherwise the search repeats one level higher until the
            // root's null parent.
            if (parent != null)
            {
                return parent;
            }
            else
            {
                //use recursion to proceed with next level
                return FindParent<T>(parentObject);
            }
        }

        /// <summary>
        /// Gives the same result as GetVisualChild; both only forward to GetChildOfType.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject obj) where T : DependencyObject
        {
            return GetChildOfType<T>(obj);
        }

        public static T GetVisualChild<T>(this DependencyObject obj) where T : DependencyObject
        {
            return GetChildOfType<T>(obj);
        }

        public static T GetChildOfType<T>(this DependencyObject depObj) where T : DependencyObject
        {
            // A null root yields null instead of reaching VisualTreeHelper.
            if (depObj == null) return null;

            int children = VisualTreeHelper.GetChildrenCount(depObj);

            for (int i = 0; i < children; i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                // Each child is checked and then fully descended before its next sibling, so the
                // match returned is the first in pre-order, not the shallowest: a T nested under
                // child 0 wins over a T that is child 1 itself.
                var result = (child as T) ?? GetChildOfType<T>(child);

                if (result != null) return result;
            }
            return null;
        }

    }
}
