// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (the J1939 database the add dialogs offer groups and signals from).
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The parameter groups of a J1939 database file: an XML file of this build's own layout, a root element holding
    /// <c>PG</c> elements with their <c>Signal</c> elements (the attributes as <see cref="J1939Xml"/> writes them).
    /// </summary>
    internal static class J1939Database
    {
        /// <summary>The groups of the file; none when no file is named or it does not exist.</summary>
        public static List<ParameterGroup> Load(string stPath)
        {
            var groups = new List<ParameterGroup>();
            if (string.IsNullOrEmpty(stPath) || !File.Exists(stPath))
                return groups;
            XElement root = XElement.Load(stPath);
            foreach (XElement element in root.Elements("PG"))
            {
                var pg = new ParameterGroup();
                J1939Xml.ReadGroup(element, pg);
                foreach (XElement signalElement in element.Elements("Signal"))
                {
                    var signal = new Signal();
                    J1939Xml.ReadSignal(signalElement, signal, pg.uiPGN);
                    pg.SignalList.Add(signal);
                }
                groups.Add(pg);
            }
            return groups;
        }
    }
}
