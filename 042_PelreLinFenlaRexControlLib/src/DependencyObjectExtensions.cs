using System.Windows;
using System.Windows.Media;
using System;

namespace PelreLin.FenlaRex.ControlLib
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Extends DependencyObject to find specific parent by type using Visual Tree.
        /// This extension comes handy if you are porting existing Silverlight to WPF 
        /// or when you wish to find parent traversing along the VisualTree
        /// </summary>
        /// <typeparam name="T">Parent Object Type</typeparam>
        /// <param name="element">Current element to get its Parent</param>
        /// <returns>Parent of type T</returns>
        public static T GetParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            // Only ancestors are tested, never element itself. A match is the exact type T or a
            // subclass of it.
            Type type = typeof(T);

            if (element == null)
            {
                return null;
            }

            DependencyObject parent = VisualTreeHelper.GetParent(element);
            // Without a visual parent the logical parent is used. An element that has no visual
            // parent must be a FrameworkElement, or this cast throws.
            if (parent == null && ((FrameworkElement)element).Parent != null)
            {
                parent = ((FrameworkElement)element).Parent;
            }

            if (parent == null)
            {
                return null;
            }
            else if (parent.GetType() == type || parent.GetType().IsSubclassOf(type))
            {
                return parent as T;
            }
            else
            {
                return parent.GetParentOfType<T>();
            }
        }

        /// <summary>
        /// Работает, только если текущий элемент element был добавлен непосредственно визуально
        /// как потомок элемента limit. Так полноценно работает код, только если limit открывается как 
        /// Window.ShowDialog(), но не работает если limit открывается как Window.Show().
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public static T GetParentOfType<T>(this DependencyObject element, DependencyObject limit)  where T : DependencyObject
        {
            if (element == null)
            {
                return null;
            }

            DependencyObject parent;

            // Visual parents only, with no logical fallback. The walk stops before limit, so limit
            // itself is never returned. If limit is not an ancestor the walk runs to the root, and
            // null means no match.
            for (parent = VisualTreeHelper.GetParent(element); parent != null && parent != limit; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is T parentOfType)
                {
                    return parentOfType;
                }
            }
            return null;
        }

    }
}
