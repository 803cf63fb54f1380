using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;

namespace Navigator.Tests
{
    /// <summary>An object the tests put into projects; archivable, so that it can be dragged (copied).</summary>
    [TypeGuid("{3C0D2B6E-7A51-4F0B-9E2D-5B1A8C4F6E17}")]
    public class TestPou : GenericObject2, IObject
    {
        [DefaultSerialization("Code")]
        public string Code { get; set; }

        public IMetaObject MetaObject { get; set; }
    }

    /// <summary>A placeholder of an object whose type no loaded plug-in has.</summary>
    [TypeGuid("{5E0B7C1A-93D4-4F2E-8A61-C4B2D7E90F35}")]
    public class Placeholder : IEmptyObject
    {
        public Guid OriginalObjectTypeGuid => new Guid("{0F1E2D3C-4B5A-4978-8695-A4B3C2D1E0F9}");

        public IMetaObject MetaObject { get; set; }
    }

    public class TestMessage : IMessage
    {
        public TestMessage(int projectHandle, Guid objectGuid, Severity severity, string text)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            Severity = severity;
            Text = text;
        }

        public string Text { get; }
        public Severity Severity { get; }
        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public long Position => 0;
        public short PositionOffset => 0;
        public short Length => 0;
    }

    public static class Host
    {
        static bool s_bStarted;

        /// <summary>Starts the host once (as the program does) and opens a new primary project.</summary>
        public static int NewProject()
        {
            if (!s_bStarted)
                ComponentManager.Singleton.CreateSystemInstances(null);
            s_bStarted = true;
            return SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "nav" + Guid.NewGuid().ToString("N") + ".project"), true).Handle;
        }

        public static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        public static Guid Add(int handle, Guid parent, string name, string code = "")
        {
            return ObjectMgr.AddObject(handle, parent, Guid.NewGuid(), new TestPou { Code = code }, name, -1);
        }
    }
}
