using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.ResolveUnboundPlaceholdersPatch.Tests
{
    public class ResolveUnboundPlaceholdersRecursivelyPatcherTests
    {
        class LibMan : IObject, ILibManObject5, IPlaceholderRedirection
        {
            internal Library[] Items;
            public IMetaObject MetaObject { get; set; }
            public ILibManItem[] GetAllLibraries(bool bRecurse) => Items;
            public ILibManItem CreatePlaceholderLibManItem(string stPlaceholderName, string stDefaultResolution, long nItemId) => throw new System.NotSupportedException();
            public int Count => Items.Length;
            public int Add(ILibManItem item) => throw new NotSupportedException();
            public void Remove(ILibManItem item) => throw new NotSupportedException();
            public ILibManItem Find(long nItemId) => Items.FirstOrDefault(item => item.Id == nItemId);
            public IPlaceholderRedirection PlaceholderRedirection => this;
            public string GetRedirectedPlaceholderResolution(string stPlaceholderName) => null;
            public void SetRedirectedPlaceholderResolution(string stPlaceholderName, string stPlaceholderResolution) { }
            public ILibManItem this[int nIndex] => Items[nIndex];
            public ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary) => throw new NotSupportedException();
            public System.Collections.IEnumerator GetEnumerator() => Items.GetEnumerator();
            public event LibManItemEventHandler ItemContentChanged { add { } remove { } }
        }

        class Library : ILibManItem
        {
            readonly List<string> _loaded;
            internal Library(long nId, string stName, List<string> loaded)
            {
                Id = nId;
                Name = stName;
                _loaded = loaded;
            }
            internal ILibManItem[] Dependencies = new ILibManItem[0];
            internal bool FailsToLoad;
            public long Id { get; }
            public string Name { get; }
            public string Path => Name + ".library";
            public string Namespace { get => Name; set => throw new NotSupportedException(); }
            public ILibManItem[] GetDependencies() => Dependencies;
            public void Load()
            {
                _loaded.Add(Name);
                if (FailsToLoad)
                    throw new IOException("cannot load " + Name);
            }
            public IFileReference FileReference => null;
            public void Release() { }
            public bool SystemLibrary { get; set; }
            public event EventHandler Changed { add { } remove { } }
            public event EventHandler ContentChanged { add { } remove { } }
            public object Clone() => MemberwiseClone();
        }

        /// <summary>
        /// A needs B and C, B (which fails to load) needs D, C needs E and A again: the libraries are loaded
        /// level by level, each once, and the walk goes on past B.
        /// </summary>
        [Fact]
        public void LibrariesAreWalkedLevelByLevel_SkippingProcessedOnes_PastLoadFailures()
        {
            PatchHub.Raise(EventId.AllSystemInstancesAvailable);
            var loaded = new List<string>();
            var a = new Library(1, "A", loaded);
            var b = new Library(2, "B", loaded) { FailsToLoad = true };
            var c = new Library(3, "C", loaded);
            var d = new Library(4, "D", loaded);
            var e = new Library(5, "E", loaded);
            a.Dependencies = new ILibManItem[] { b, c };
            b.Dependencies = new ILibManItem[] { d };
            c.Dependencies = new ILibManItem[] { e, a };
            int nProject = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "Placeholders.project"), true).Handle;
            Guid libMan = SystemInstances.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new LibMan { Items = new[] { a, b, c, d, e } }, "Library Manager");

            ComponentManager.Singleton.GetSystemInstance<IUnboundPlaceholderService>().ResolveUnboundPlaceholdersRecursively(nProject, libMan, a, null);

            Assert.Equal(new[] { "A", "B", "C", "D", "E" }, loaded);
        }
    }
}
