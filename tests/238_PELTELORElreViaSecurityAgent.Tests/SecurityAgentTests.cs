using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PELTELOR.ElreVia.SecurityAgent.Tests
{
    /// <summary>
    /// The part's model and nodes are internal (the view that hosts them is not in the part): the tests create the
    /// model by name in the part's assembly, as that view would, and play the view's part with the stand-in
    /// tree table view.
    /// </summary>
    public class SecurityAgentTests
    {
        static readonly Assembly s_part = typeof(SecuritySettingsDropDownAndTextBoxTreeTableViewEditor).Assembly;

        static object CreateModel(Guid deviceObjectGuid)
        {
            Type type = s_part.GetType("PELTELOR.ElreVia.SecurityAgent.SecuritySettingsModel", true);
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { deviceObjectGuid }, null);
        }

        static void Call(object model, string stMethod)
        {
            model.GetType().GetMethod(stMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(model, null);
        }

        static StandIn.OnlineManager OnlineLayer()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            return (StandIn.OnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
        }

        class Item : ISecurityItemEditable
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string Value { get; set; }
            public bool IsIntegerValue { get; set; }
            public int IntegerValue { get; set; }
        }

        class Setting : ISecuritySetting
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string Component { get; set; }
            public string Key { get; set; }
            public IList<ISecurityItem> SelectableItems { get; set; }
            public string SelectableItemValue { get; set; }
            public ISecurityItemEditable EditableItem { get; set; }
            public bool IsChangedInIDE { get; set; }

            internal Setting Copy()
            {
                Item item = EditableItem as Item;
                return new Setting
                {
                    Description = Description, Component = Component, Key = Key, SelectableItems = SelectableItems,
                    SelectableItemValue = SelectableItemValue,
                    EditableItem = item == null ? null : new Item { IsIntegerValue = item.IsIntegerValue, IntegerValue = item.IntegerValue, Value = item.Value }
                };
            }
        }

        /// <summary>A controller with security settings, reached over a shared connection; reads give copies of its settings.</summary>
        class Controller : IOnlineDevice3, IOnlineDeviceSecurity
        {
            internal readonly List<Setting> Settings = new List<Setting>();
            internal readonly List<string> Written = new List<string>();
            object _token;

            public bool IsConnected { get { return _token != null; } }
            public void Connect() { throw new InvalidOperationException("only shared connections"); }
            public void Disconnect() { }
            public void SharedConnect(object token) { _token = token; }
            public void SharedDisconnect(object token) { if (token == _token) _token = null; }

            public IFileUpload CreateFileUpload(System.IO.Stream localStream, string stRemoteFileName) { throw new NotSupportedException(); }

            public IFileDownload CreateFileDownload(System.IO.Stream localStream, string stRemoteFileName) { throw new NotSupportedException(); }

            public IDirectoryFunctionService CreateDirFunctionService() { throw new NotSupportedException(); }
            public ILoggerServiceHandler CreateLoggerServiceHandler() { throw new NotSupportedException(); }
            public string[] ReadApplicationList() { throw new NotSupportedException(); }
            public void DeleteApplication(string stApplicationName) { throw new NotSupportedException(); }

            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) { throw new NotSupportedException(); }
            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public IServiceReader EndExecuteService(IAsyncResult asyncResult) { throw new NotSupportedException(); }

            public IList<ISecuritySetting> ReadSecuritySettings()
            {
                Assert.True(IsConnected);
                return Settings.Select(s => (ISecuritySetting)s.Copy()).ToList();
            }

            public void SendSecuritySettings(IList<ISecuritySetting> settings, bool bChangedOnly)
            {
                Assert.True(IsConnected);
                foreach (ISecuritySetting sent in settings.Where(s => !bChangedOnly || s.IsChangedInIDE))
                {
                    Written.Add(sent.Key);
                    Setting own = Settings.Single(s => s.Key == sent.Key);
                    own.SelectableItemValue = sent.SelectableItemValue;
                    if (own.EditableItem != null)
                        own.EditableItem = ((Setting)sent).Copy().EditableItem;
                }
            }
        }

        [Fact]
        public void SettingsOfTheController_AreShownByComponent_EditedInTheTree_AndTheChangesWrittenBack()
        {
            var controller = new Controller();
            controller.Settings.Add(new Setting
            {
                Component = "CmpSecurity", Key = "SECURITY.CommunicationPolicy", Description = "Encryption of the communication",
                SelectableItems = new List<ISecurityItem> { new Item { Name = "Optional", Description = "Plain allowed" }, new Item { Name = "Enforced", Description = "Encrypted only" } },
                SelectableItemValue = "Optional"
            });
            controller.Settings.Add(new Setting { Component = "CmpSecurity", Key = "SECURITY.LoginAttempts", Description = "Attempts before lock", EditableItem = new Item { IsIntegerValue = true, IntegerValue = 5 } });
            controller.Settings.Add(new Setting { Component = "CmpUserMgr", Key = "SECURITY.Banner", Description = "Login banner", EditableItem = new Item { Value = "Hello" } });
            Guid deviceObjectGuid = Guid.NewGuid();
            OnlineLayer().AttachOnlineDevice(deviceObjectGuid, controller);

            object model = CreateModel(deviceObjectGuid);
            Call(model, "ReadFromDevice");
            var view = new TreeTableView { Model = (ITreeTableModel)model };

            Assert.Equal(new[] { "CmpSecurity", "CmpUserMgr" }, view.Nodes.Select(n => n.CellValues[0].ToString()));
            TreeTableViewNode policy = view.Nodes[0].Nodes[0], attempts = view.Nodes[0].Nodes[1];
            Assert.Equal(new[] { "CommunicationPolicy", "Optional", "Plain allowed" }, policy.CellValues.Select(v => v.ToString()));
            Assert.Equal(new[] { "LoginAttempts", "5", "Attempts before lock" }, attempts.CellValues.Select(v => v.ToString()));
            Assert.False(controller.IsConnected);

            // The view's part: the column's editor gives the control, its result goes to the model node.
            var editor = (SecuritySettingsDropDownAndTextBoxTreeTableViewEditor)((ITreeTableModel)model).GetColumn(1).Editor;
            bool bDone = false;
            var combo = (ComboBox)editor.BeginEdit(policy, 1, '\0', ref bDone);
            Assert.Equal(new[] { "Optional: Plain allowed", "Enforced: Encrypted only" }, combo.Items.Cast<KeyValuePair<string, string>>().Select(p => p.Value));
            combo.SelectedIndex = 1;
            view.GetModelNode(policy).SetValue(1, editor.AcceptEdit(policy, combo));
            var box = (TextBox)editor.BeginEdit(attempts, 1, '\0', ref bDone);
            Assert.Equal("5", box.Text);
            box.Text = "3";
            view.GetModelNode(attempts).SetValue(1, editor.AcceptEdit(attempts, box));
            Assert.Equal(new object[] { "Enforced", "Encrypted only" }, policy.CellValues.Skip(1));
            Assert.Equal("3", attempts.CellValues[1]);

            Call(model, "WriteToDevice");

            Assert.Equal(new[] { "SECURITY.CommunicationPolicy", "SECURITY.LoginAttempts" }, controller.Written);
            Assert.Equal("Enforced", controller.Settings[0].SelectableItemValue);
            Assert.Equal(3, controller.Settings[1].EditableItem.IntegerValue);
            Assert.Equal("Enforced", view.Nodes[0].Nodes[0].CellValues[1]);
            Assert.False(controller.IsConnected);
        }

        [Fact]
        public void DeviceWithoutSecuritySettings_GivesAnEmptyTree()
        {
            OnlineLayer();
            object model = CreateModel(Guid.NewGuid());

            Call(model, "ReadFromDevice");

            Assert.Equal(0, ((ITreeTableModel)model).Sentinel.ChildCount);
        }
    }
}
