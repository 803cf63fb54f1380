using System;
using System.IO;
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.ParameterModel.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace ALDARIO.Combivis.Base.Tests
{
    /// <summary>Makes projects, parameter descriptions and parameter lists through the part's factories.</summary>
    static class ListBuilder
    {
        public static IProject NewProject(string name)
        {
            return SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), name + Guid.NewGuid().ToString("N") + ".project"), true);
        }

        /// <summary>A description (config id 100) with a set-programmable parameter at 0x2000 and a plain one at 0x2001.</summary>
        public static void LoadDescription()
        {
            string folder = Path.Combine(Path.GetTempPath(), "091desc");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "device.xml"),
                "<LibraryRoot><FileHeaders><Header><Cfgid>100</Cfgid><Typename>DRIVE</Typename><MaxSet>7</MaxSet><AdrSetPtr>2002h</AdrSetPtr></Header></FileHeaders>" +
                "<Paras>" +
                "<Para><Adr>2000h</Adr><IDtxt>ud.00</IDtxt><Name1>Speed</Name1><Prop1>2048</Prop1><Prop2>0</Prop2></Para>" +
                "<Para><Adr>2001h</Adr><IDtxt>ud.01</IDtxt><Name1>Ramp</Name1><Prop1>0</Prop1><Prop2>8192</Prop2></Para>" +
                "</Paras></LibraryRoot>");
            ParameterModelUtilities.Initializer.DescriptionFolder = folder;
            ParameterModelUtilities.Initializer.ReloadParameterModel();
        }

        /// <summary>A parameter entry of the description's parameter at this address for device 3.</summary>
        public static IDefaultParameterListEntry Parameter(int address, int setCode, int value)
        {
            var entry = ParameterListUtilities.CreateParameterEntry(ParameterModelUtilities.GetDeviceInfo(100).GetParameter(address), 3, value, string.Empty);
            entry.SetCode = setCode;
            return entry;
        }

        /// <summary>Adds a new list with these entries to the project root; returns it as the object manager holds it.</summary>
        public static IPelteVia AddList(IProject project, string name, params IParameterListEntry[] entries)
        {
            IPelteVia list = ParameterListUtilities.ListFactory.CreateParameterListObject(entries, new[] { 100 }, name + " comment");
            Guid guid = ParameterListUtilities.ListFactory.AddParameterListToProject(project.Handle, Guid.Empty, name, list);
            return (IPelteVia)SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, guid).Object;
        }
    }
}
