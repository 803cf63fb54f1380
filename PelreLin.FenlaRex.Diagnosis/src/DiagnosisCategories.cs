// Written for this build (050's own code, not shipped; namespace PelreLin.FenlaRex.Diagnosis.ConfigData): the diagnosis
// categories the page offers (built-in I/O, local bus, EtherCAT), each the part of a device's visible type name it groups.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Diagnosis.ConfigData
{
    /// <summary>A category: the text a diagnosis entry's category contains (Name), its caption and its place in the list.</summary>
    public class DiagnosisCategory
    {
        public DiagnosisCategory(string name, string displayName, int order)
        {
            Name = name;
            DisplayName = displayName;
            Order = order;
        }

        public string Name { get; }
        public string DisplayName { get; }
        public int Order { get; }
    }

    public class DiagnosisCategories
    {
        public DiagnosisCategories(IEnumerable<DiagnosisCategory> categories)
        {
            CategoryList = new List<DiagnosisCategory>(categories);
        }

        public IList<DiagnosisCategory> CategoryList { get; }
    }

    /// <summary>The categories of a controller's diagnosis page.</summary>
    public class DiagnosisCategoryProvider
    {
        /// <summary>The same three categories for every controller of the family: built-in I/O, local bus, EtherCAT.</summary>
        public DiagnosisCategories GetDiagnosisCategories(IDeviceObject controller)
        {
            return new DiagnosisCategories(new[]
            {
                new DiagnosisCategory(BuiltInIOMessageParser.CATEGORY_ID, Resources.CATEGORY_SELECTION_BUILT_IN_IO, 0),
                new DiagnosisCategory(LocalBusMessageParser.CATEGORY_ID, Resources.CATEGORY_SELECTION_LOCAL_BUS, 1),
                new DiagnosisCategory(EthercatMessageParser.CATEGORY_ID, Resources.CATEGORY_SELECTION_ETHERCAT, 2),
            });
        }
    }
}
