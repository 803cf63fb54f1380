// Stand-in of the Blend SDK behaviour library (System.Windows.Interactivity): plain, only what its callers use; not the real library.
using System;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Behaviour attached to one element of type T: Attach sets AssociatedObject and calls
    /// OnAttached; Detach calls OnDetaching and clears it.
    /// </summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (AssociatedObject != null)
                throw new InvalidOperationException("The behaviour is already attached.");
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
