using CodeBase.Extensions;
using PELTELOR.ElreVia.Core.Options;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CodeBaseUI.ControlUserStatus
{
    /// <summary>
    /// Class to store and restore controls user status
    /// </summary>
    public class ControlUserStatusManager
    {
        /// <summary>
        /// Fixed root subkey for all saved control status; changing it leaves earlier saved values
        /// unread.
        /// </summary>
        private const string MainKey = "{7d11670f-9997-4e6d-a478-cfc906db6036}";
        private readonly Guid _objectGuid;
        private readonly string _managerIdentifier;
        private readonly List<IControlUserStatusHandler> _handlers;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectGuid">The object guid</param>
        /// <param name="managerIdentifier">This identifier is used to create the OptionStore subkey for the handlers of the managar. Must be unique</param>
        public ControlUserStatusManager(Guid objectGuid, string managerIdentifier)
        {
            _objectGuid = objectGuid;
            _managerIdentifier = managerIdentifier;
            _handlers = new List<IControlUserStatusHandler>();
        }

        /// <summary>
        /// Current user and project store, so saved status is kept per user and per project.
        /// </summary>
        private static IOptionKey UserProjectRootKey
        {
            get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.CURRENTUSER_PROJECT); }
        }

        /// <summary>
        /// Registers new handler
        /// </summary>
        /// <param name="handler">The handler</param>
        public void AddHandler(IControlUserStatusHandler handler)
        {
            _handlers.Add(handler);
            // From here on the handler saves through this manager. A handler added to two managers
            // keeps only the last callback.
            handler.SaveControlStatus = SaveControlStatus;
        }

        /// <summary>
        /// Restore all handler
        /// </summary>
        public void RestoreAll()
        {
            // Only opens keys and never creates them; if nothing was saved yet, nothing is
            // restored.
            var mainKey = UserProjectRootKey.OpenSubKeyByPath(new string[] { MainKey, _objectGuid.ToString() });
            if (mainKey == null)
                return;

            foreach (var handler in _handlers)
            {
                // Path is MainKey, then object guid, then the control's key name.
                var handlerKey = mainKey.OpenSubKeyByPath( new string[] { GetKeyName(handler.Control) });
                if (handlerKey != null)
                {
                    handler.Restore(handlerKey);
                }
            }
        }

        /// <summary>
        /// Save control status
        /// </summary>
        /// <param name="control">The control</param>
        /// <param name="name">The name of the value</param>
        /// <param name="value">The value</param>
        public void SaveControlStatus(Control control, string name, object value)
        {
            // Missing subkeys along the path are created; the value overwrites any earlier one
            // with the same name.
            var valueKey = CreateSubKeyByPath(UserProjectRootKey, new string[] { MainKey, _objectGuid.ToString(), GetKeyName(control) });
            valueKey[name] = value;
        }

        private string GetKeyName(Control control)
        {
            // For example "Io/CodeBaseUI.Grid.DeviceDataGrid/grid". Two controls of the same type
            // and name under one manager share settings.
            return  _managerIdentifier + '/' + control.GetType().FullName +"/" + control.Name;
        }

        internal static IOptionKey CreateSubKeyByPath(IOptionKey parentKey, string[] subKeyNames)
        {
            IOptionKey key = parentKey;
            foreach (string subKeyName in subKeyNames)
            {
                key = key.CreateSubKey(subKeyName);
            }

            return key;
        }
    }
}
