using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// The information model repository: the NodeSet2 files (*.xml) in the folder
    /// OpcUaInformationModels beside the program. Each Model element of a file is an installed
    /// model; a file that is no NodeSet2 file is skipped.
    /// </summary>
    [TypeGuid("{3C8E51A7-2D94-4B6F-9A03-E7B2D4C61F58}")]
    [SystemInterface("ELREVIA.OpcUaInformationModelRepository.IOpcUaInformationModelRepository")]
    public class OpcUaInformationModelRepository : IOpcUaInformationModelRepository
    {
        private static readonly XNamespace s_nodeSetNamespace = "http://opcfoundation.org/UA/2011/03/UANodeSet.xsd";

        public static string RepositoryFolder
        {
            get { return Path.Combine(ComponentManager.Singleton.RootFolder, "OpcUaInformationModels"); }
        }

        public IEnumerable<InformationModelId> InstalledInformationModels
        {
            get
            {
                if (!Directory.Exists(RepositoryFolder))
                    return new InformationModelId[0];
                var models = new List<InformationModelId>();
                foreach (string file in Directory.GetFiles(RepositoryFolder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                {
                    XElement root;
                    try
                    {
                        root = XElement.Load(file);
                    }
                    catch (System.Xml.XmlException)
                    {
                        continue;
                    }
                    if (root.Name != s_nodeSetNamespace + "UANodeSet")
                        continue;
                    foreach (XElement model in root.Elements(s_nodeSetNamespace + "Models").Elements(s_nodeSetNamespace + "Model"))
                    {
                        string modelUri = (string)model.Attribute("ModelUri");
                        if (!string.IsNullOrEmpty(modelUri))
                            models.Add(new InformationModelId(modelUri, (string)model.Attribute("Version")));
                    }
                }
                return models;
            }
        }

        /// <summary>Models are installed by placing files in the folder; the repository raises no events of its own.</summary>
        public event EventHandler InformationModelInstalled { add { } remove { } }

        public event EventHandler InformationModelUninstalled { add { } remove { } }

        public event EventHandler AliasChanged { add { } remove { } }
    }
}
