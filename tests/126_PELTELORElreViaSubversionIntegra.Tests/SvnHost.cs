using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SubversionIntegration.StandIn;

namespace SubversionIntegration.Tests
{
    /// <summary>A small object of the tests' projects: a text kept in the host's archive format.</summary>
    [TypeGuid("{3C0B6E51-126A-4A7E-9E11-5B1D2A0C7E01}")]
    public class NoteObject : IObject
    {
        [DefaultSerialization("Text")]
        string _text = "";

        public string Text { get => _text; set => _text = value; }

        public IMetaObject MetaObject { get; set; }
    }

    /// <summary>The host, a repository in a new temporary folder, and projects of notes.</summary>
    static class SvnHost
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() =>
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            return true;
        });

        internal static string NewFolder()
        {
            _ = s_host.Value;
            string stFolder = Path.Combine(Path.GetTempPath(), "svn126-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(stFolder);
            return stFolder;
        }

        /// <summary>An empty repository (as the server's administration tool makes it); its URL.</summary>
        internal static Uri NewRepository()
        {
            string stFolder = Path.Combine(NewFolder(), "repo");
            LocalRepository.Create(stFolder);
            return new Uri(stFolder + "/");
        }

        /// <summary>A project with the notes (name = text) at the top.</summary>
        internal static IProject NewProject(string stFolder, string stName, params string[] notes)
        {
            IProject project = SystemInstances.Engine.Projects.CreateProject(stFolder, stName, new Guid[0]);
            foreach (string note in notes)
                AddNote(project.Handle, note, note);
            return project;
        }

        internal static Guid AddNote(int nProjectHandle, string stName, string stText, Guid parent = default(Guid))
        {
            return SystemInstances.ObjectMgr.AddObject(nProjectHandle, parent, Guid.NewGuid(), new NoteObject { Text = stText }, stName, -1);
        }

        internal static Guid Find(int nProjectHandle, string stName) => SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle, stName)[0];

        internal static string Text(int nProjectHandle, string stName) => ((NoteObject)SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, Find(nProjectHandle, stName)).Object).Text;

        internal static void SetText(int nProjectHandle, string stName, string stText)
        {
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, Find(nProjectHandle, stName));
            ((NoteObject)meta.Object).Text = stText;
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
        }
    }
}
