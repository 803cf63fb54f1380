// Missing vendor code (ALDARIO.Combivis.ParameterModel.Utilities), written for part 086: loads the parameter descriptions.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ALDARIO.ParameterModel.ViewModel;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.ParameterModel.ViewModel.Wizards;
using IXML_DeviceViewModel = ALDARIO.ParameterModel.ViewModel.IXML_DeviceViewModel;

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

        class DeviceViewModel : IXML_DeviceViewModel, ALDARIO.ParameterModel.ViewModel.Parameter.IXML_DeviceViewModel
        {
            public int ConfigID { get; set; }

            public string TypeName { get; set; }

            public short OfflineDefinition { get; set; }

            public short OnlineDefinition { get; set; }

            public IList<IXML_WizardViewModel> Wizards { get; } = new List<IXML_WizardViewModel>();

            // written for part 091: the configuration's parameters (Paras/Para), groups (Grps/Grp) and header addresses
            public IList<IXML_ParameterViewModel> Parameters { get; } = new List<IXML_ParameterViewModel>();
            public IList<IXML_ParameterGroupViewModel> ParameterGroups { get; } = new List<IXML_ParameterGroupViewModel>();
            public IList<IXML_InitParameterViewModel> InitParas { get; } = new List<IXML_InitParameterViewModel>();
            public int MaxSet { get; set; }
            public int SetPointerAddress { get; set; }
            public int PasswordAddress { get; set; }
            public int StartProgramAddress { get; set; }
            public int StartProgram { get; set; }
            public int SaveParameterAddress { get; set; }
            public int SaveParameter { get; set; }

            public bool IsOperator
            {
                get { return (TypeName ?? string.Empty).StartsWith("OP", StringComparison.OrdinalIgnoreCase); }
            }

            public IXML_ParameterViewModel GetParameter(int address)
            {
                return Parameters.FirstOrDefault(p => p.Address == address) ?? new DummyParameter(address, this);
            }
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

        static int address(XElement e, string name)
        {
            string text = (string)e.Element(name);
            return string.IsNullOrWhiteSpace(text) ? 0 : DescriptionParameter.ParseAddress(text);
        }

        /// <summary>
        /// Gives each configuration of the file the parameters found in it (Founds; none: all), its groups (Grps/Grp:
        /// Name1, Prop bit 0x40 = wizard group, AssignedParameters/Address) and init parameters (InitParas/Para: Adr).
        /// A configuration whose type name starts with "OP" is an operator: its parameters are operator parameters.
        /// </summary>
        static void readParameters(XElement library, List<DeviceViewModel> devices)
        {
            var parameters = library.Elements("Paras").Elements("Para").Select(DescriptionMainParameter.Read).ToList();
            foreach (DeviceViewModel device in devices)
            {
                bool isOperator = device.IsOperator;
                foreach (DescriptionMainParameter p in parameters.Where(p => p.ConfigIDs.Count == 0 || p.ConfigIDs.Contains(device.ConfigID)))
                    device.Parameters.Add(p.CopyFor(device, isOperator));
                foreach (XElement g in library.Elements("Grps").Elements("Grp"))
                {
                    string founds = (string)g.Element("Founds");
                    if (!string.IsNullOrEmpty(founds) && !founds.Split(',').Select(x => x.Trim()).Contains(device.ConfigID.ToString(CultureInfo.InvariantCulture)))
                        continue;
                    var group = new ParameterGroup
                    {
                        Name = ((string)g.Element("Name1") ?? string.Empty).Trim(),
                        IsWizardGroup = (address(g, "Prop") & 0x40) != 0,
                    };
                    foreach (XElement a in g.Elements("AssignedParameters").Elements("Address"))
                    {
                        IXML_ParameterViewModel p = device.GetParameter(DescriptionParameter.ParseAddress(a.Value));
                        if (!p.IsDummy)
                            group.Parameters.Add(p);
                    }
                    device.ParameterGroups.Add(group);
                }
                foreach (XElement i in library.Elements("InitParas").Elements("Para"))
                {
                    string founds = (string)i.Element("Founds");
                    if (!string.IsNullOrEmpty(founds) && !founds.Split(',').Select(x => x.Trim()).Contains(device.ConfigID.ToString(CultureInfo.InvariantCulture)))
                        continue;
                    device.InitParas.Add(new InitParameter { Parameter = device.GetParameter(address(i, "Adr")) });
                }
            }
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
                    var fileDevices = library.Elements("FileHeaders").Elements("Header").Select(h => new DeviceViewModel
                    {
                        ConfigID = (int)h.Element("Cfgid"),
                        TypeName = (string)h.Element("Typename") ?? string.Empty,
                        OfflineDefinition = (short?)(int?)h.Element("OfflineDefinition") ?? 0,
                        OnlineDefinition = (short?)(int?)h.Element("OnlineDefinition") ?? 0,
                        MaxSet = (int?)h.Element("MaxSet") ?? 0,
                        SetPointerAddress = address(h, "AdrSetPtr"),
                        PasswordAddress = address(h, "AdrPassword"),
                        StartProgramAddress = address(h, "AdrStartPgm"),
                        StartProgram = (int?)h.Element("StartProgram") ?? 0,
                        SaveParameterAddress = address(h, "AdrSavePara"),
                        SaveParameter = (int?)h.Element("SavePara") ?? 0,
                    }).ToList();
                    readParameters(library, fileDevices);
                    devices.AddRange(fileDevices);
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
