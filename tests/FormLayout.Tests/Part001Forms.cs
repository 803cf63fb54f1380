using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>001's settings editor, as the composer gets it from the generator factory and fills it with settings: it
        /// lists the templates of the primary project and of its libraries, so a primary project with a library manager
        /// (146's, holding no library) stands while it is made.</summary>
        static IEnumerable<Func<Control>> Forms001()
        {
            yield return () =>
            {
                IProject project = SystemInstances.Engine.Projects.CreateProject("formlayout001_" + Guid.NewGuid().ToString("N") + ".project", true);
                try
                {
                    var libMan = ComponentManager.Singleton.CreateInstance<IObjectFactory>(new Guid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}"));
                    SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), libMan.Create(), libMan.ObjectBaseName, -1);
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
    }
}
