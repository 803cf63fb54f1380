/*
 * Gives UI Automation peers two recursive searches over the owner's visual tree, one by element
 * type and one by automation name. Both walk the children in index order and visit each child
 * before its own descendants. Neither search ever checks the starting element itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Media;

namespace PelreLin.FenlaRex.ControlLib
{
    public class AutomationPeerBase : FrameworkElementAutomationPeer
    {
        public AutomationPeerBase(FrameworkElement owner) : base(owner) { }

        /// <summary>
        /// Поиск элементов UI в визуальном дереве по типу.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        protected List<T> SearchVisualTreeOfType<T>(DependencyObject element) where T : DependencyObject
        {
            // Matches are collected in depth-first order. For a root R with children A and B,
            // where A has its own child A1 and all three are of type T, the result is A, A1, B. An
            // element with no children yields an empty list.
            List<T> foundElements = new List<T>();
            int childUiCount = VisualTreeHelper.GetChildrenCount(element);
            if (childUiCount == 0)
            {
                return foundElements;
            }
            for (int index = 0; index < childUiCount; index++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, index);
                if (child is T descendantElement)
                {
                    foundElements.Add(descendantElement);
                }

                List<T> subsearch = SearchVisualTreeOfType<T>(child);
                if (subsearch.Count > 0)
                {
                    foundElements.AddRange(subsearch);
                }

            }
            return foundElements;
        }

        /// <summary>
        /// Поиск элементов UI в визуальном дереве по признаку AutomationProperties.Name.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="automationName"></param>
        /// <returns></returns>
        protected DependencyObject SearchVisualTreeByAutomationName(DependencyObject element, string automationName)
        {
            // Returns the first descendant in depth-first order whose name matches, or null when
            // none does or the element has no children.
            int childUiCount = VisualTreeHelper.GetChildrenCount(element);

            if (childUiCount == 0)
            {
                return null;
            }
            for (int index = 0; index < childUiCount; index++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, index);
                // Ordinal comparison, so case matters. An element with no name set gives null,
                // which matches only when automationName is itself null.
                if (string.Equals(child.GetValue(AutomationProperties.NameProperty) as string, automationName, StringComparison.Ordinal))
                {
                    return child;
                }

                DependencyObject subsearch = SearchVisualTreeByAutomationName(child, automationName);
                if (subsearch != null)
                {
                    return subsearch;
                }
            }
            return null;
        }
    }
}
