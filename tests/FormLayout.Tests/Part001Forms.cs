using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>001's settings editor, as the composer gets it from the generator factory and fills it with settings: it
        /// lists the templates of the primary project and of its libraries, so a primary project with a library manager
        /// (holding no library) stands while it is made.</summary>
        static IEnumerable<Func<Control>> Forms001()
        {
            yield return () =>
            {
                IProject project = SystemInstances.Engine.Projects.CreateProject("formlayout001_" + Guid.NewGuid().ToString("N") + ".project", true);
                try
                {
                    SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new EmptyLibMan(), "Library Manager", -1);
                    var factory = new PELTELOR.ElreVia.ApplicationComposerAlarmGenerator.GeneratorFactory();
                    var editor = factory.CreateSettingsEditor();
                    editor.Initialize(factory.CreateDefaultSettings());
                    return editor.Control;
                }
                finally
                {
                    project.Close();
                }
            };
        }

        /// <summary>A project's library manager that references no library.</summary>
        sealed class EmptyLibMan : ILibManObject
        {
            public IMetaObject MetaObject { get; set; }
            public ILibManItem[] GetAllLibraries(bool bRecurse = false) => new ILibManItem[0];
            public int Count => 0;
            public ILibManItem this[int nIndex] => throw new ArgumentOutOfRangeException(nameof(nIndex));
            public int Add(ILibManItem item) => throw new NotSupportedException();
            public void Remove(ILibManItem item) { }
            public ILibManItem Find(long nItemId) => null;
            public ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary) => throw new NotSupportedException();
            public IEnumerator GetEnumerator() => Enumerable.Empty<ILibManItem>().GetEnumerator();
            public event LibManItemEventHandler ItemContentChanged { add { } remove { } }
        }
    }
}
