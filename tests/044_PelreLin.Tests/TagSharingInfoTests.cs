using System;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Newtonsoft.Json.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectInfoObject;
using Xunit;

namespace PelreLin.FenlaRex.Core.Tests
{
    /// <summary>Tag sharing (Core/TagSharing): the file it writes beside a project names the project's information.</summary>
    public class TagSharingInfoTests
    {
        static readonly Guid PROJECT_INFO_OBJECT = new Guid("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}");
        static readonly Guid PROJECT_INFO_OBJECT_GUID = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        static readonly Guid VERSION = new Guid("{78562ae7-5a2e-4542-9033-c5c093009235}");

        static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>A project saved in another folder than the one tag sharing follows gets its file anew, with its information.</summary>
        [Fact]
        public void AfterASave_TheTagSharingFile_HoldsTheProjectInformation()
        {
            HostD.Start();
            // tag sharing follows an opened project; the project saved then is one of another folder
            IProject opened = SystemInstances.Engine.Projects.CreateProject(NewFolder(), "Opened", ProjectAttributes.Primary);
            opened.Save();
            SystemInstances.Engine.Projects.OpenProject(opened.Path, ProjectAttributes.Primary);
            string location = NewFolder();
            IProject project = SystemInstances.Engine.Projects.CreateProject(location, "Info", ProjectAttributes.Primary);
            var info = ComponentManager.Singleton.CreateInstance<IProjectInfoObject>(PROJECT_INFO_OBJECT);
            info.PutValue("Company", "Acme");
            info.PutValue("Title", "Press line");
            var version = ComponentManager.Singleton.CreateInstance<IVersion>(VERSION);
            version.FromString("1.2.3.4");
            info.PutValue("Version", version);
            info.PutValue("Author", "Jane");
            info.PutValue("Description", "Line 3");
            SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, PROJECT_INFO_OBJECT_GUID, info, "Project Information", -1);

            project.Save();

            JToken information;
            using (var zip = ZipFile.Read(Path.Combine(location, "Info.tgs")))
            using (var reader = new StreamReader(zip["Project.json"].OpenReader()))
                information = JObject.Parse(reader.ReadToEnd())["Information"];
            Assert.Equal(new[] { "Acme", "Press line", "1.2.3.4", "Jane", "Line 3" },
                new[] { "Company", "Title", "Version", "Author", "Description" }.Select(n => (string)information[n]));
        }
    }
}
