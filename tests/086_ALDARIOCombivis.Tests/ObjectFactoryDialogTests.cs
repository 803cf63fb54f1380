using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ALDARIO.Combivis.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace ALDARIO.Combivis.Tests
{
    /// <summary>An object of this test.</summary>
    public class NoteObject : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }

    /// <summary>The factory of this test's objects, with its page of the "add object" dialog.</summary>
    public class NoteFactory : IObjectFactory
    {
        readonly TextBox _name = new TextBox();

        public IObject Create(string[] arguments) => new NoteObject();
        public IObject Create() => new NoteObject();
        public void ObjectCreated(int nProjectHandle, Guid objectGuid) { }
        public Type ObjectType => typeof(NoteObject);
        public string Name => "Note";
        public string Description => "Adds a note.";
        public Icon LargeIcon => SystemIcons.Information;
        public string ObjectBaseName => "Note";
        public Guid Namespace => Guid.Empty;
        public Control WizardPage => _name;
        public Control ObjectNameControl => _name;
    }

    public class ObjectFactoryDialogTests
    {
        static ObjectFactoryDialogTests()
        {
            HostStart.Ensure();
        }

        [Fact]
        public void ObjectFactoryDialog_ProposesAUniqueName_AndAddsTheObjectWhenAddIsChosen()
        {
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "Notes.project"), true);
            SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new NoteObject(), "Note");
            var dialog = ComponentManager.Singleton.CreateInstance<IKEBObjectFactoryDialog>(ALDARIOCommonConstants.GUID_ALDARIOObjectFactoryDialog);
            var factory = new NoteFactory();
            dialog.Init(factory, factory.ObjectBaseName, Guid.Empty, true);
            ((Form)dialog).Shown += (sender, e) => ((Form)dialog).AcceptButton.PerformClick();

            DialogResult result = dialog.ShowDialog(null);

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Note_1", SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, dialog.AddedObjectGuid).Name);
            project.Close();
        }
    }
}
