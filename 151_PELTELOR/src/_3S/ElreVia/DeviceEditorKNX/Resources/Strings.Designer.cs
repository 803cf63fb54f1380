namespace PELTELOR.ElreVia.DeviceEditorKNX.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceEditorKNX.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ColumnChannelNumber {
            get {
                return ResourceManager.GetString("ColumnChannelNumber", resourceCulture);
            }
        }
        
        internal static string ColumnCycleTime {
            get {
                return ResourceManager.GetString("ColumnCycleTime", resourceCulture);
            }
        }
        
        internal static string ColumnDPT {
            get {
                return ResourceManager.GetString("ColumnDPT", resourceCulture);
            }
        }
        
        internal static string ColumneGroupObjectName {
            get {
                return ResourceManager.GetString("ColumneGroupObjectName", resourceCulture);
            }
        }
        
        internal static string ColumnGroupObjectFunction {
            get {
                return ResourceManager.GetString("ColumnGroupObjectFunction", resourceCulture);
            }
        }
        
        internal static string ColumnHysteresis {
            get {
                return ResourceManager.GetString("ColumnHysteresis", resourceCulture);
            }
        }
        
        internal static string ColumnSendCyclically {
            get {
                return ResourceManager.GetString("ColumnSendCyclically", resourceCulture);
            }
        }
        
        internal static string ColumnSendOnChange {
            get {
                return ResourceManager.GetString("ColumnSendOnChange", resourceCulture);
            }
        }
        
        internal static string ColumnType {
            get {
                return ResourceManager.GetString("ColumnType", resourceCulture);
            }
        }
        
        internal static string DataPointType1 {
            get {
                return ResourceManager.GetString("DataPointType1", resourceCulture);
            }
        }
        
        internal static string DataPointType10 {
            get {
                return ResourceManager.GetString("DataPointType10", resourceCulture);
            }
        }
        
        internal static string DataPointType11 {
            get {
                return ResourceManager.GetString("DataPointType11", resourceCulture);
            }
        }
        
        internal static string DataPointType12 {
            get {
                return ResourceManager.GetString("DataPointType12", resourceCulture);
            }
        }
        
        internal static string DataPointType13 {
            get {
                return ResourceManager.GetString("DataPointType13", resourceCulture);
            }
        }
        
        internal static string DataPointType14 {
            get {
                return ResourceManager.GetString("DataPointType14", resourceCulture);
            }
        }
        
        internal static string DataPointType16 {
            get {
                return ResourceManager.GetString("DataPointType16", resourceCulture);
            }
        }
        
        internal static string DataPointType17 {
            get {
                return ResourceManager.GetString("DataPointType17", resourceCulture);
            }
        }
        
        internal static string DataPointType18 {
            get {
                return ResourceManager.GetString("DataPointType18", resourceCulture);
            }
        }
        
        internal static string DataPointType19 {
            get {
                return ResourceManager.GetString("DataPointType19", resourceCulture);
            }
        }
        
        internal static string DataPointType20 {
            get {
                return ResourceManager.GetString("DataPointType20", resourceCulture);
            }
        }
        
        internal static string DataPointType232 {
            get {
                return ResourceManager.GetString("DataPointType232", resourceCulture);
            }
        }
        
        internal static string DataPointType3 {
            get {
                return ResourceManager.GetString("DataPointType3", resourceCulture);
            }
        }
        
        internal static string DataPointType4 {
            get {
                return ResourceManager.GetString("DataPointType4", resourceCulture);
            }
        }
        
        internal static string DataPointType5_1 {
            get {
                return ResourceManager.GetString("DataPointType5_1", resourceCulture);
            }
        }
        
        internal static string DataPointType5_3 {
            get {
                return ResourceManager.GetString("DataPointType5_3", resourceCulture);
            }
        }
        
        internal static string DataPointType5_4 {
            get {
                return ResourceManager.GetString("DataPointType5_4", resourceCulture);
            }
        }
        
        internal static string DataPointType6 {
            get {
                return ResourceManager.GetString("DataPointType6", resourceCulture);
            }
        }
        
        internal static string DataPointType7 {
            get {
                return ResourceManager.GetString("DataPointType7", resourceCulture);
            }
        }
        
        internal static string DataPointType8 {
            get {
                return ResourceManager.GetString("DataPointType8", resourceCulture);
            }
        }
        
        internal static string DataPointType9 {
            get {
                return ResourceManager.GetString("DataPointType9", resourceCulture);
            }
        }
        
        internal static string DeleteCommObjects {
            get {
                return ResourceManager.GetString("DeleteCommObjects", resourceCulture);
            }
        }
        
        internal static string ErrorChannelUsed {
            get {
                return ResourceManager.GetString("ErrorChannelUsed", resourceCulture);
            }
        }
        
        internal static string ErrorEmptyFunction {
            get {
                return ResourceManager.GetString("ErrorEmptyFunction", resourceCulture);
            }
        }
        
        internal static string ErrorEmptyName {
            get {
                return ResourceManager.GetString("ErrorEmptyName", resourceCulture);
            }
        }
        
        internal static string ExportXMLCommandDescription {
            get {
                return ResourceManager.GetString("ExportXMLCommandDescription", resourceCulture);
            }
        }
        
        internal static string ExportXMLCommandName {
            get {
                return ResourceManager.GetString("ExportXMLCommandName", resourceCulture);
            }
        }
        
        internal static string KNXCommunicationObjectPageName {
            get {
                return ResourceManager.GetString("KNXCommunicationObjectPageName", resourceCulture);
            }
        }
        
        internal static string KNXTypeInput {
            get {
                return ResourceManager.GetString("KNXTypeInput", resourceCulture);
            }
        }
        
        internal static string KNXTypeOutput {
            get {
                return ResourceManager.GetString("KNXTypeOutput", resourceCulture);
            }
        }
        
        internal static string NoProjectInformation {
            get {
                return ResourceManager.GetString("NoProjectInformation", resourceCulture);
            }
        }
    }
}
