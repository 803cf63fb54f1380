// Missing vendor code (ALDARIO.Combivis.ParameterModel.Utilities), written for part 086: loads the parameter descriptions.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ALDARIO.ParameterModel.ViewModel;
using ALDARIO.ParameterModel.ViewModel.Wizards;

namespace ALDARIO.Combivis.ParameterModel.Utilities
{
    /// <summary>
    /// Loads the parameter descriptions: every *.xml file of <see cref="DescriptionFolder"/> is a
    /// LibraryRoot with its device configurations (FileHeaders/Header: Cfgid, Typename,
    /// OfflineDefinition, OnlineDefinition) and wizards (Wizards/Wizard: Name, GUID, and in Founds
    /// the comma-separated ids of the configurations it belongs to). A file that cannot be read is
    /// left out. The model is loaded at first use and again on <see cref="ReloadParameterModel"/>.
    /// </summary>
    public class ParameterModelInitializer : INotifyPropertyChanged
    {
        class LibraryRootViewModel : IXML_LibraryRootViewModel
        {
            public IList<IXML_DeviceViewModel> Devices { get; } = new List<IXML_DeviceViewModel>();
        }

        class DeviceViewModel : IXML_DeviceViewModel
        {
            public int ConfigID { get; set; }

            public string TypeName { get; set; }

            public short OfflineDefinition { get; set; }

            public short OnlineDefinition { get; set; }

            public IList<IXML_WizardViewModel> Wizards { get; } = new List<IXML_WizardViewModel>();
        }

        class WizardViewModel : IXML_WizardViewModel
        {
            public string Name { get; set; }

            public Guid GUID { get; set; }

            public List<int> ConfigIDs { get; set; }
        }

        readonly object _lock = new object();
        IXML_LibraryRootViewModel _model;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The folder of the parameter description files (none: no descriptions).</summary>
        public string DescriptionFolder { get; set; }

        public IXML_LibraryRootViewModel XML_ParameterViewModel
        {
            get
            {
                lock (_lock)
                {
                    return _model ?? (_model = load());
                }
            }
        }

        /// <summary>Reads the description files again; raises PropertyChanged for XML_ParameterViewModel.</summary>
        public void ReloadParameterModel()
        {
            IXML_LibraryRootViewModel model = load();
            lock (_lock)
            {
                _model = model;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("XML_ParameterViewModel"));
        }

        /// <summary>A device configuration of the id that no description has.</summary>
        internal IXML_DeviceViewModel CreateEmptyDevice(int configId)
        {
            return new DeviceViewModel { ConfigID = configId, TypeName = string.Empty };
        }

        IXML_LibraryRootViewModel load()
        {
            var root = new LibraryRootViewModel();
            if (string.IsNullOrEmpty(DescriptionFolder) || !Directory.Exists(DescriptionFolder))
                return root;
            var devices = new List<DeviceViewModel>();
            var wizards = new List<WizardViewModel>();
            foreach (string file in Directory.GetFiles(DescriptionFolder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
            {
                try
                {
                    XElement library = XDocument.Load(file).Root;
                    devices.AddRange(library.Elements("FileHeaders").Elements("Header").Select(h => new DeviceViewModel
                    {
                        ConfigID = (int)h.Element("Cfgid"),
                        TypeName = (string)h.Element("Typename") ?? string.Empty,
                        OfflineDefinition = (short?)(int?)h.Element("OfflineDefinition") ?? 0,
                        OnlineDefinition = (short?)(int?)h.Element("OnlineDefinition") ?? 0
                    }).ToList());
                    wizards.AddRange(library.Elements("Wizards").Elements("Wizard").Select(w => new WizardViewModel
                    {
                        Name = (string)w.Element("Name"),
                        GUID = new Guid((string)w.Element("GUID")),
                        ConfigIDs = ((string)w.Element("Founds") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(x => int.Parse(x, NumberStyles.Integer, CultureInfo.InvariantCulture)).ToList()
                    }).ToList());
                }
                catch (Exception ex) when (ex is IOException || ex is System.Xml.XmlException || ex is FormatException || ex is OverflowException || ex is NullReferenceException || ex is ArgumentException)
                {
                    System.Diagnostics.Trace.WriteLine("Parameter description " + file + " not read: " + ex.Message);
                }
            }
            foreach (DeviceViewModel device in devices)
            {
                foreach (WizardViewModel wizard in wizards.Where(w => w.ConfigIDs.Contains(device.ConfigID)))
                    device.Wizards.Add(wizard);
                root.Devices.Add(device);
            }
            return root;
        }
    }
}
