using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using Xunit;
using LibManObject.Tests;

namespace LibManObjectHalf.Tests
{
    public class LibManObjectTests
    {
        static readonly Guid FACTORY = new Guid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}");

        /// <summary>
        /// The factory makes the library manager object; its library references, placeholders and their
        /// redirections are stored with the project and read back with it.
        /// </summary>
        [Fact]
        public void LibraryManagerObject_KeepsItsReferencesInTheProjectFile()
        {
            _ = Host.Root;
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(FACTORY);
            Assert.Equal("Library Manager", factory.Name);
            string stPath = Path.Combine(Host.Root, "WithLibraries.project");
            IProject project = SystemInstances.Engine.Projects.CreateProject(stPath, false);
            var libMan = (ILibManObject5)factory.Create();
            Guid libManGuid = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), libMan, factory.ObjectBaseName, -1);
            libMan.Add(((ILibManObject2)libMan).CreateManagedLibManItem("Util, 1.0.0.0 (Acme)", -1));
            libMan.Add(libMan.CreatePlaceholderLibManItem("Axis", "Axis, 1.0.0.0 (Acme)", -1));
            libMan.PlaceholderRedirection.SetRedirectedPlaceholderResolution("Axis", "Axis, 1.2.0.0 (Acme)");
            project.Save();
            project.Close();

            IProject reopened = SystemInstances.Engine.Projects.OpenProject(stPath);
            var read = (ILibManObject5)SystemInstances.ObjectMgr.GetObjectToRead(reopened.Handle, libManGuid).Object;

            Assert.Equal(new[] { "Util, 1.0.0.0 (Acme)", "#Axis" }, read.GetAllLibraries(false).Select(item => item.Name).ToArray());
            var placeholder = (IPlaceholderLibManItem)read.GetAllLibraries(false)[1];
            Assert.Equal("Axis", placeholder.PlaceholderName);
            Assert.Equal("Axis, 1.0.0.0 (Acme)", placeholder.DefaultResolution);
            Assert.Equal("Axis, 1.2.0.0 (Acme)", read.PlaceholderRedirection.GetRedirectedPlaceholderResolution("Axis"));
            Assert.Same(placeholder, read.Find(placeholder.Id));
        }

        [Fact]
        public void AddingALibraryTwice_KeepsOneReference()
        {
            _ = Host.Root;
            var libMan = (ILibManObject2)ComponentManager.Singleton.CreateInstance<IObjectFactory>(FACTORY).Create();

            Assert.Equal(0, libMan.Add(libMan.CreateManagedLibManItem("Util, 1.0.0.0 (Acme)", -1)));
            Assert.Equal(0, libMan.Add(libMan.CreateManagedLibManItem("util, 1.0.0.0 (acme)", -1)));
            Assert.Equal(1, libMan.Count);
        }

        /// <summary>A display name whose version is "=" (the same as its container), written with the usual spaces, is read.</summary>
        [Fact]
        public void DisplayName_WithTheSameAsContainerVersion_IsRead()
        {
            _ = Host.Root;
            var loader = (ILibraryLoader3)ComponentManager.Singleton.GetSystemInstance<ILibraryLoader>();

            Assert.True(loader.ParseDisplayName("Util, = (Acme)", out string stTitle, out string stVersion, out string stCompany));
            Assert.Equal("Util", stTitle);
            Assert.Equal("=", stVersion);
            Assert.Equal("Acme", stCompany);
        }
    }
}
