namespace CodeBase.Helper
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Class to create hooks for System Interface Instances.
    /// </summary>
    public class SystemInterfaceHooks
    {
        /// <summary>
        /// key: is the type of the system instance. value: its atach action.
        /// </summary>
        private Dictionary<Type, Action> _attachSystemInstancesList;

        /// <summary>
        /// Adds an attach action for a system instance.
        /// </summary>
        /// <param name="systemInterfaceType">Type of the system interface.</param>
        /// <param name="attachAction">The attach action to invoke when the system instance is available.</param>
        public void Add(Type systemInterfaceType, Action attachAction)
        {
            // If the service already exists, the action runs immediately and is never stored.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(systemInterfaceType.FullName))
            {
                attachAction.Invoke();
            }
            else
            {
                if (_attachSystemInstancesList == null)
                {
                    _attachSystemInstancesList = new Dictionary<Type, Action>();
                    // The event handler is subscribed once, on the first deferred action, and is
                    // never unsubscribed.
                    ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += this.OnSystemInstanceCreated;
                }

                // Only one pending action per interface type; adding a second one for the same
                // type while the first is pending throws.
                _attachSystemInstancesList.Add(systemInterfaceType, attachAction);
            }
        }

        private void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            // Ready entries are collected first and removed afterwards, because the dictionary
            // cannot change while it is being enumerated.
            var removeSystemInterfaceType = new List<Type>();
            var removeAttachAction = new List<Action>();
            foreach (var keyValuePair in _attachSystemInstancesList)
            {
                var systemInterfaceType = keyValuePair.Key;
                var attachAction = keyValuePair.Value;
                if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(systemInterfaceType.FullName))
                {
                    removeSystemInterfaceType.Add(systemInterfaceType);
                    removeAttachAction.Add(attachAction);
                }
            }

            foreach (var systemInterfaceType in removeSystemInterfaceType)
            {
                // Entries are removed before their actions run, so an action that calls Add again
                // does not modify a collection that is being iterated and is not invoked twice.
                _attachSystemInstancesList.Remove(systemInterfaceType);
            }

            foreach (var attachAction in removeAttachAction)
            {
                attachAction.Invoke();
            }
        }
    }
}
