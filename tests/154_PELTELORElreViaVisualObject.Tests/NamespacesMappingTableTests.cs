using System;
using System.Linq;
using System.Reflection;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using Xunit;

namespace PELTELOR.ElreVia.VisualObject.Tests
{
    /// <summary>
    /// The library manager (part 180, not in the build) is stood in by small test classes: a root project with an
    /// application whose library manager references libraries, each loaded as a project of the engine.
    /// </summary>
    public class NamespacesMappingTableTests
    {
        class PlainObject : IObject
        {
            public IMetaObject MetaObject { get; set; }
        }

        class LibMan : PlainObject, ILibManObject
        {
            internal ILibManItem[] Items;

            public ILibManItem[] GetAllLibraries(bool bRecurse)
            {
                return Items;
            }

            public int Count => Items.Length;

            public int Add(ILibManItem item) => throw new NotSupportedException();

            public void Remove(ILibManItem item) => throw new NotSupportedException();

            public ILibManItem this[int nIndex] => Items[nIndex];

            public ILibManItem Find(long nItemId) => throw new NotSupportedException();

            public ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary) => throw new NotSupportedException();

            public System.Collections.IEnumerator GetEnumerator() => Items.GetEnumerator();

            public event LibManItemEventHandler ItemContentChanged { add { } remove { } }
        }

        class Item : ILibManItem
        {
            internal Item(string stPath, string stNamespace, params ILibManItem[] dependencies)
            {
                Path = stPath;
                Namespace = stNamespace;
                Dependencies = dependencies;
            }

            public string Path { get; }

            public string Namespace { get; set; }

            internal ILibManItem[] Dependencies;

            public ILibManItem[] GetDependencies()
            {
                return Dependencies;
            }

            public string Name { get { return Namespace; } }

            public long Id { get { return 0; } }

            public void Load() { }

            public IFileReference FileReference => null;

            public void Release() { }

            public bool SystemLibrary { get; set; }

            public event EventHandler Changed { add { } remove { } }

            public event EventHandler ContentChanged { add { } remove { } }

            public object Clone() => MemberwiseClone();
        }

        class Identifiers : ILibraryIdentifiers
        {
            public string VisuStructNamespace { get { return "NS"; } }

            public string VisuStructNamespaceProjectIdent { get { return "NSP"; } }

            public string VisuFbNamespaceTable { get { return "FBT"; } }
        }

        /// <summary>
        /// Library c is reached as A.C (a dependency of A, which depends on A again) and as CLib, b as A.B and as B,
        /// a only as A: b and c are ambiguous. Both tables declare their namespaces, with the runtime idents in the
        /// order of the project ids (b before c, though c was met first).
        /// </summary>
        [Theory]
        [InlineData("PELTELOR.ElreVia.VisualObject.NamespacesMappingTable")]
        [InlineData("PELTELOR.ElreVia.VisualObject.NamespacesMappingTableOld")]
        public void AmbiguousLibraries_AreDeclaredWithTheirNamespacesAndProjectIdents(string stTable)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            string stDir = "/libraries-" + Guid.NewGuid().ToString("N") + "/";
            IProjects projects = SystemInstances.Engine.Projects;
            int nRoot = projects.CreateProject(stDir + "root.project", true).Handle;
            int nA = projects.CreateProject(stDir + "a.library", false).Handle;
            int nB = projects.CreateProject(stDir + "b.library", false).Handle;
            int nC = projects.CreateProject(stDir + "c.library", false).Handle;
            var itemA = new Item(stDir + "a.library", "A", new Item(stDir + "c.library", "C"), new Item(stDir + "b.library", "B"));
            ((Item)itemA.Dependencies[0]).Dependencies = new ILibManItem[] { itemA };
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            Guid app = objectMgr.AddObject(nRoot, Guid.Empty, Guid.NewGuid(), new PlainObject(), "Application");
            objectMgr.AddObject(nRoot, app, Guid.NewGuid(), new LibMan { Items = new ILibManItem[] { itemA, new Item(stDir + "c.library", "CLib"), new Item(stDir + "b.library", "B") } }, "Library Manager");

            Type type = typeof(ILibraryIdentifiers).Assembly.GetType(stTable);
            object table = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null }, null);
            foreach (int nProject in new[] { nA, nC, nB })
                type.GetMethod("AddProject").Invoke(table, new object[] { nRoot, app, nProject });
            object info = type.GetMethod("GetLMInfoForAmbigousLibs").Invoke(table, null);
            var sb = new StringBuilder();
            info.GetType().GetMethod("DeclareVariables", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(info, new object[] { sb, new Identifiers() });

            string[] declarations = sb.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .Where(st => !st.StartsWith("{attribute")).ToArray();
            Assert.Equal(new[] {
                "nsTok_0 : STRING(1) := 'A';",
                "nsTok_1 : STRING(1) := 'C';",
                "nsTok_2 : STRING(4) := 'CLib';",
                "nsTok_3 : STRING(1) := 'B';",
                "arrToks : ARRAY[0..3] OF POINTER TO STRING := [ADR(nsTok_0),ADR(nsTok_1),ADR(nsTok_2),ADR(nsTok_3)];",
                "nsContent_0 : ARRAY[0..1] OF INT := [0,1];",
                "ns_0 : NS := (pTokens := ADR(nsContent_0), numTokens := 2);",
                "nsContent_1 : ARRAY[0..0] OF INT := [2];",
                "ns_1 : NS := (pTokens := ADR(nsContent_1), numTokens := 1);",
                "nsContent_2 : ARRAY[0..1] OF INT := [0,3];",
                "ns_2 : NS := (pTokens := ADR(nsContent_2), numTokens := 2);",
                "nsContent_3 : ARRAY[0..0] OF INT := [3];",
                "ns_3 : NS := (pTokens := ADR(nsContent_3), numTokens := 1);",
                "nsproj : ARRAY[0..3] OF NSP := [(pNamespace := ADR(ns_0), iProjectIdent := 1),(pNamespace := ADR(ns_1), iProjectIdent := 1),(pNamespace := ADR(ns_2), iProjectIdent := 0),(pNamespace := ADR(ns_3), iProjectIdent := 0)];",
                "nstable : FBT := (_pNamespaceTokens := ADR(arrToks), _iNamespaceTokensCount := 4, _pNamespaces := ADR(nsproj), _iNamespacesCount := 4, _registrationDummy := VisuElems.VisuRegistrationHelpDuringDecl(VisuElems.g_pOptNamespaceTable, ADR(nsTable)));",
            }, declarations);
        }
    }
}
