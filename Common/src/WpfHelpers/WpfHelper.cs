/*
 * Walks up from a control to the nearest enclosing element of type T, optionally requiring an
 * exact, case-sensitive Name match. Returns null when none is found.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common.WpfHelpers
{
    public class WpfHelper
    {
        public static T FindParent<T>(FrameworkElement child, string parentName = null) where T : DependencyObject
        {
            if (child == null) return null;

            T foundCntrl = null;

            // The search starts at the logical parent, so child itself is never returned.
            DependencyObject parent = child.Parent;

            while (parent != null)
            {
                FrameworkElement prntElemnt = parent as System.Windows.FrameworkElement;
                if ((string.IsNullOrWhiteSpace(parentName) || (prntElemnt?.Name == parentName)) && prntElemnt is T)
                {
                    foundCntrl = (T)parent;
                    break;
                }

                if (parent is FrameworkElement)
                {
                    // A ContextMenu continues at its PlacementTarget instead of its logical
                    // parent; content elements move up through the logical tree and other
                    // elements through the visual tree instead.
                    parent = parent is ContextMenu ? (parent as ContextMenu).PlacementTarget : (parent as FrameworkElement).Parent;
                }
                else
                    parent = parent is ContentElement ? LogicalTreeHelper.GetParent(parent) : VisualTreeHelper.GetParent(parent);
            }

            return foundCntrl;
        }
    }
}
