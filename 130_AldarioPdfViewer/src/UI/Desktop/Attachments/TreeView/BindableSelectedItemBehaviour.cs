/*
 * Exposes a TreeView's selected item as a bindable SelectedItem property, since the tree's own
 * selection cannot be set through a binding. The copy runs one way only: changing the tree's
 * selection updates SelectedItem, but setting SelectedItem does not select a node.
 */
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Aldario.PdfViewer.UI.Desktop.Attachments.TreeView
{
    public class BindableSelectedItemBehaviour : Behavior<System.Windows.Controls.TreeView>
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(IBookmarkViewModel), typeof(BindableSelectedItemBehaviour), new PropertyMetadata(null));
        public IBookmarkViewModel SelectedItem
        {
            get
            {
                return (IBookmarkViewModel)GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Subscribed on attach and removed in OnDetaching, so the behaviour holds no handler
            // on a tree it has left.
            AssociatedObject.SelectedItemChanged += treeViewSelectedItemChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if(AssociatedObject != null)
            {
                AssociatedObject.SelectedItemChanged -= treeViewSelectedItemChanged;
            }
        }

        private void treeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Every tree item must implement IBookmarkViewModel or this cast throws; a null
            // selection becomes null.
            SelectedItem = (IBookmarkViewModel)e.NewValue;
        }
    }
}
