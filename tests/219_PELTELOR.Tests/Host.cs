using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Redundancy.Tests
{
    /// <summary>The stand-in host started from the test bin/; a primary project with an application per test.</summary>
    internal sealed class Host : IDisposable
    {
        internal static readonly Guid GUID_POU = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        internal static readonly Guid GUID_REDUNDANCY_OBJECT = new Guid("{C3E8D5B1-7A24-4F0E-9B6C-2D41A8F7E359}");
        static bool s_bStarted;

        public Host()
        {
            if (!s_bStarted)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                s_bStarted = true;
            }
            IProject project = SystemInstances.Engine.Projects.CreateProject("219test_" + Guid.NewGuid().ToString("N") + ".project", true);
            Project = project.Handle;
            Application = SystemInstances.ObjectMgr.AddObject(Project, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App", -1);
            project.ActiveApplication = Application;
        }

        public int Project { get; }

        public Guid Application { get; }

        public void Dispose()
        {
            SystemInstances.Engine.Projects.GetProjectByHandle(Project)?.Close();
        }

        /// <summary>A POU of the host's POU type below the application.</summary>
        public Guid Pou(string stName)
        {
            var pou = ComponentManager.Singleton.CreateInstance<IPOUObject>(GUID_POU);
            return SystemInstances.ObjectMgr.AddObject(Project, Application, Guid.NewGuid(), pou, stName, -1);
        }
    }

    /// <summary>A signature of an object of the project, as the compiler hands it to the memory allocation callback.</summary>
    class SignatureDouble : ISignature3
    {
        public SignatureDouble(Guid objectGuid) { ObjectGuid = objectGuid; }
        public Guid ObjectGuid { get; }
        public string OrgName => "S";
        public Operator POUType => Operator.GVL;
        public bool GetFlag(SignatureFlag flag) => false;
        public string Name => "S";
        public bool HasAttribute(string stAttribute) => false;
        public string GetAttributeValue(string stAttribute) => null;
        public string LibraryPath => string.Empty;
        public Guid ParentObjectGuid => Guid.Empty;
        public IVariable[] All => new IVariable[0];
        public int Id => 1;
        public int ParentSignatureId => -1;
        public ISignature[] SubSignatures => new ISignature[0];
        public Guid MessageGuid => ObjectGuid;
        public int Size => 0;
        public int CalleeSize => 0;
        public IVariable[] Outputs => new IVariable[0];
        public IVariable this[string stName] => null;
        public IVariable[] AllInputs => new IVariable[0];
        public IDataLocation FPDataLocation => null;
        public IExpression BaseExpression => null;
        public IExpression NameExpression => null;
        public IExpression[] InterfaceExpressions => new IExpression[0];
        public IMessage[] Messages => new IMessage[0];
        public string Comment => null;
        public uint Checksum => 0;
        public uint ChecksumNoInit => 0;
    }
}
