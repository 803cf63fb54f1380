using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GVLObject.Tests
{
    /// <summary>The stand-in host started from the test bin/, with a new primary project per test and the messages recorded.</summary>
    internal sealed class Host : IDisposable
    {
        internal static readonly Guid GVL = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");
        internal static readonly MessageRecorder Messages = new MessageRecorder();

        static Host()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            ((IEngine2)SystemInstances.Engine).SetMessageService(Messages);
        }

        public Host()
        {
            Messages.Clear();
            Project = SystemInstances.Engine.Projects.CreateProject("177test_" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
        }

        public int Project { get; }

        public IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        public void Dispose()
        {
            SystemInstances.Engine.Projects.GetProjectByHandle(Project)?.Close();
        }

        public Guid Add(Guid parent, IObject obj, string stName)
        {
            return ObjectMgr.AddObject(Project, parent, Guid.NewGuid(), obj, stName, -1);
        }

        public T Get<T>(Guid guid) where T : class
        {
            return ObjectMgr.GetObjectToRead(Project, guid).Object as T;
        }

        /// <summary>A global variable list as the host creates it (by its type guid), with the declaration text, added below the parent.</summary>
        public Guid Gvl(Guid parent, string stName, string stDeclaration)
        {
            var gvl = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.GVLObject.IGVLObject>(GVL);
            ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = stDeclaration;
            return Add(parent, gvl, stName);
        }

        /// <summary>Sets the declaration text of the list.</summary>
        public void SetDeclaration(Guid gvl, string stDeclaration)
        {
            IMetaObject metaObject = ObjectMgr.GetObjectToModify(Project, gvl);
            ((ITextVarDeclObject)((PELTELOR.ElreVia.GVLObject.IGVLObject)metaObject.Object).Interface).TextDocument.Text = stDeclaration;
            ObjectMgr.SetObject(metaObject, true, null);
        }

        public string Declaration(Guid gvl)
        {
            return ((ITextVarDeclObject)Get<PELTELOR.ElreVia.GVLObject.IGVLObject>(gvl).Interface).TextDocument.Text;
        }
    }

    /// <summary>
    /// An object's properties dialog, as the host's works: its pages change the object it took for modification, and
    /// OK (Save) stores it.
    /// </summary>
    class PropertiesDialog : IEditor
    {
        IMetaObject _toModify;

        public PropertiesDialog(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }

        public IMetaObject GetObjectToRead() => _toModify ?? SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);

        public IMetaObject GetObjectToModify() => _toModify ?? (_toModify = SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid));

        public void Save(bool bCommit)
        {
            if (_toModify != null)
                SystemInstances.ObjectMgr.SetObject(_toModify, bCommit, this);
            _toModify = null;
        }
    }

    class DeviceIdentificationDouble : IDeviceIdentification
    {
        public int Type => 4096;
        public string Id { get; } = Guid.NewGuid().ToString("N");
        public string Version => "1.0.0.0";
    }

    /// <summary>A controller of the device tree (its description's identification only).</summary>
    class DeviceDouble : IDeviceObject
    {
        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; } = new DeviceIdentificationDouble();
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors => null;
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
    }

    /// <summary>The messages shown, in order; prompts take the answer set for them (else their default).</summary>
    internal class MessageRecorder : IMessageService3
    {
        readonly List<string> _messages = new List<string>();

        internal PromptResult? PromptAnswer { get; set; }

        internal string[] All => _messages.ToArray();

        internal void Clear()
        {
            _messages.Clear();
            PromptAnswer = null;
        }

        public void Error(string stMessage) => _messages.Add("Error: " + stMessage);
        public void Warning(string stMessage) => _messages.Add("Warning: " + stMessage);
        public void Information(string stMessage) => _messages.Add("Information: " + stMessage);
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Error(stMessage);
        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Warning(stMessage);
        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Information(stMessage);

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            _messages.Add("Prompt: " + stMessage);
            return PromptAnswer ?? defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            selection = new bool[items == null ? 0 : items.Length];
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) => Prompt(stMessage, choice, defaultResult);
        public void ResetStoredResult(string stStoredResultKey) { }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
    }
}
