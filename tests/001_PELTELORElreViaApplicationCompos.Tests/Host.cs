using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.StandIn;
using PELTELOR.ElreVia.TextList;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator.Tests
{
    /// <summary>The stand-in host with a primary project that a test fills with composer modules, instances and what they need.</summary>
    internal sealed class Host : IDisposable
    {
        static Host()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        public Host()
        {
            Project = SystemInstances.Engine.Projects.CreateProject("001test_" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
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

        /// <summary>The child of the object with that name (ignoring case); Guid.Empty when none.</summary>
        public Guid Child(Guid parent, string stName)
        {
            return ChildGuids(parent).FirstOrDefault(g => string.Equals(ObjectMgr.GetMetaObjectStub(Project, g).Name, stName, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerable<T> Children<T>(Guid parent) where T : class
        {
            return ChildGuids(parent).Select(g => Get<T>(g)).Where(o => o != null);
        }

        /// <summary>The children of the object; of the project's root when Guid.Empty.</summary>
        public IEnumerable<Guid> ChildGuids(Guid parent)
        {
            return parent == Guid.Empty
                ? ObjectMgr.GetAllObjects(Project).Where(g => ObjectMgr.GetMetaObjectStub(Project, g).ParentObjectGuid == Guid.Empty)
                : ObjectMgr.GetMetaObjectStub(Project, parent).SubObjectGuids;
        }

        /// <summary>An application below a controller, with the libraries the alarm generator needs (AC_ModuleBase 3.5.4.0, AC_Alarming) at the project's root.</summary>
        public Guid Application(string stName = "App")
        {
            var libMan = new LibMan();
            libMan.Add(new LibItem("AC_ModuleBase, 3.5.4.0 (Company)", "AC", new Version(3, 5, 4, 0)));
            libMan.Add(new LibItem("AC_Alarming, 3.5.13.0 (Company)", "AC_Alarming", new Version(3, 5, 13, 0)));
            Add(Guid.Empty, libMan, "Library Manager");
            return Add(Add(Guid.Empty, new PELTELOR.ElreVia.DeviceObject.DeviceObject(), "PLC"), new PELTELOR.ElreVia.StandIn.ApplicationObject(), stName);
        }

        /// <summary>A function block (its declaration).</summary>
        public Guid FunctionBlock(string stDeclaration)
        {
            var pou = new PELTELOR.ElreVia.StandIn.POUObject();
            ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pou.Interface).TextDocument.Text = stDeclaration;
            string stName = stDeclaration.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)[1];
            return Add(Guid.Empty, pou, stName);
        }

        public Guid Module(string stDeclaration)
        {
            var module = new ModuleDeclObject { DeclarationText = stDeclaration };
            string stName = stDeclaration.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)[1];
            return Add(Guid.Empty, module, stName);
        }

        /// <summary>A toplevel instance of the module that generates into the application.</summary>
        public Guid Toplevel(string stName, string stModule, Guid app)
        {
            return Add(Guid.Empty, new ModuleInstanceObject { ModulePath = stModule, Application = app }, stName);
        }

        /// <summary>An alarm class template at the root.</summary>
        public Guid ClassTemplate(string stName, byte priority, AcknowledgeMethod method)
        {
            return Add(Guid.Empty, new AlarmClassTemplateObject { Priority = priority, AcknowledgeMethod = method }, stName);
        }

        /// <summary>A text list with rows of (id, text).</summary>
        public Guid TextList(string stName, params string[] idsAndTexts)
        {
            var textList = new TextListObject();
            for (int i = 0; i + 1 < idsAndTexts.Length; i += 2)
            {
                textList.AddEmptyRow();
                TextListRow row = textList.GetTextListRowAt(textList.Count - 1);
                row.ID = idsAndTexts[i];
                row.Default = idsAndTexts[i + 1];
            }
            return Add(Guid.Empty, textList, stName);
        }

        /// <summary>A visualization with its interface and elements (name; the placeholder of an alarm table, ...).</summary>
        public Guid Visualization(string stName, string stInterface, params string[] elements)
        {
            var visu = new Visualization { InterfaceDeclaration = stInterface, Width = 400, Height = 300 };
            int nId = 1;
            foreach (string stElement in elements)
            {
                var elem = new PELTELOR.ElreVia.VisualElem.GenericVisualElem("Rectangle", null) { InstanceName = stElement, Id = nId++ };
                elem.SetRect(10, 10, 200, 100);
                visu.Elements.Add(elem);
            }
            return Add(Guid.Empty, visu, stName);
        }

        /// <summary>A generation run over the project with the alarm generator's settings.</summary>
        public GenerationRun Run(bool bCreatePageVisu = false)
        {
            var run = new GenerationRun(Project);
            var settings = (AlarmGeneratorSettings)run.GetSettings(GeneratorFactory.ALG_GEN_GUID);
            settings.CreatePageVisu = bCreatePageVisu;
            return run;
        }

        public static string[] Errors(GenerationRun run)
        {
            return run.Logger.Messages.Where(m => m.Severity == PELTELOR.ElreVia.Core.Messages.Severity.Error).Select(m => m.Text).ToArray();
        }
    }

    /// <summary>The project's library manager with the libraries the test names (the libraries are not installed).</summary>
    class LibMan : ILibManObject3
    {
        readonly List<ILibManItem> _items = new List<ILibManItem>();

        public IMetaObject MetaObject { get; set; }
        public ILibManItem[] GetAllLibraries(bool bRecurse = false) => _items.ToArray();
        public int Count => _items.Count;
        public ILibManItem this[int nIndex] => _items[nIndex];
        public int Add(ILibManItem item) { _items.Add(item); return _items.Count - 1; }
        public void Remove(ILibManItem item) => _items.Remove(item);
        public ILibManItem Find(long nItemId) => _items.FirstOrDefault(i => i.Id == nItemId);
        public ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary) => throw new NotSupportedException();
        public ILibManItem CreateManagedLibManItem(string stName, long nItemId) => throw new NotSupportedException();
        public ILibManItem CreatePlaceholderLibManItem(string stPlaceholderName, string stDefaultResolution, long nItemId) => throw new NotSupportedException();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
        public event LibManItemEventHandler ItemContentChanged { add { } remove { } }
    }

    class LibItem : IManagedLibManItem
    {
        static long s_nId;

        public LibItem(string stDisplayName, string stNamespace, Version version)
        {
            Name = stDisplayName;
            Namespace = stNamespace;
            ManagedLibrary = new Library(stDisplayName, version);
        }

        public string Path => null;
        public string Namespace { get; set; }
        public ILibManItem[] GetDependencies() => new ILibManItem[0];
        public string Name { get; }
        public long Id { get; } = ++s_nId;
        public void Load() { }
        public IFileReference FileReference => null;
        public void Release() { }
        public bool SystemLibrary { get; set; }
        public event EventHandler Changed { add { } remove { } }
        public event EventHandler ContentChanged { add { } remove { } }
        public object Clone() => MemberwiseClone();
        public IManagedLibrary ManagedLibrary { get; }
    }

    class Library : IManagedLibrary
    {
        public Library(string stDisplayName, Version version)
        {
            DisplayName = stDisplayName;
            Title = stDisplayName.Split(',')[0];
            Version = version;
        }

        public string Title { get; }
        public string DisplayName { get; }
        public string Company => "Company";
        public Version Version { get; }
        public IProjectInfoObject ProjectInfo => null;
        public string DefaultNamespace => Title;
        public string[] Dependencies => new string[0];
    }
}
