// Written for this build: part of 116's own code that was not shipped: the message category of the alarm configuration editors.
using System;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Messages
{
    [TypeGuid("{3CAB29FA-5948-4C73-911A-51AF351F024E}")]
    internal sealed class AlarmManagementMessageCategory : IMessageCategory
    {
        internal static AlarmManagementMessageCategory Singleton { get; } = new AlarmManagementMessageCategory();

        AlarmManagementMessageCategory()
        {
        }

        public string Text
        {
            get { return Strings.AlarmManagementMessageCategory_Text; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>An error about the object at the editor position.</summary>
        internal static void AddErrorMessage(string stMessage, int nProjectHandle, Guid objectGuid, EditorPosition position)
        {
            APEnvironment.MessageStorage.AddMessage(Singleton, new AlarmConfigurationMessage(stMessage, Severity.Error, nProjectHandle, objectGuid, (long)position, 0));
        }
    }
}
