namespace PELTELOR.ElreVia.GVLObject {
		[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
		internal class Strings {
				
				private static global::System.Resources.ResourceManager resourceMan;
				
				private static global::System.Globalization.CultureInfo resourceCulture;

				[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
				internal Strings() {
				}

				[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
				internal static global::System.Resources.ResourceManager ResourceManager {
						get {
								if (object.ReferenceEquals(resourceMan, null)) {
										global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.GVLObject.Strings", typeof(Strings).Assembly);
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
				
				internal static string Acknowledgement {
						get {
								return ResourceManager.GetString("Acknowledgement", resourceCulture);
						}
				}

				internal static string AmbiguousPersistantVarsList {
						get {
								return ResourceManager.GetString("AmbiguousPersistantVarsList", resourceCulture);
						}
				}

				internal static string CanNotAddNVL {
						get {
								return ResourceManager.GetString("CanNotAddNVL", resourceCulture);
						}
				}

				internal static string CleanAllPrompt {
						get {
								return ResourceManager.GetString("CleanAllPrompt", resourceCulture);
						}
				}

				internal static string CleanVariables_NothingToDo {
						get {
								return ResourceManager.GetString("CleanVariables_NothingToDo", resourceCulture);
						}
				}
				
				internal static string CyclicTransmission {
						get {
								return ResourceManager.GetString("CyclicTransmission", resourceCulture);
						}
				}
				
				internal static string DirectoryNotExists {
						get {
								return ResourceManager.GetString("DirectoryNotExists", resourceCulture);
						}
				}

				internal static string ErrorInsertingNetVarLibrary {
						get {
								return ResourceManager.GetString("ErrorInsertingNetVarLibrary", resourceCulture);
						}
				}

				internal static string FileLinkControlFactory_Description {
						get {
								return ResourceManager.GetString("FileLinkControlFactory_Description", resourceCulture);
						}
				}

				internal static string FileLinkControlFactory_Name {
						get {
								return ResourceManager.GetString("FileLinkControlFactory_Name", resourceCulture);
						}
				}

				internal static string FileLinkFilter {
						get {
								return ResourceManager.GetString("FileLinkFilter", resourceCulture);
						}
				}
				
				internal static string FileNotExists {
						get {
								return ResourceManager.GetString("FileNotExists", resourceCulture);
						}
				}
				
				internal static string FileNotExported {
						get {
								return ResourceManager.GetString("FileNotExported", resourceCulture);
						}
				}
				
				internal static string FileNotImported {
						get {
								return ResourceManager.GetString("FileNotImported", resourceCulture);
						}
				}
				
				internal static string GVLObjectDescription {
						get {
								return ResourceManager.GetString("GVLObjectDescription", resourceCulture);
						}
				}

				internal static string GVLObjectName {
						get {
								return ResourceManager.GetString("GVLObjectName", resourceCulture);
						}
				}
				
				internal static string IntegerConstantExpected {
						get {
								return ResourceManager.GetString("IntegerConstantExpected", resourceCulture);
						}
				}
				
				internal static string ListIdentifier {
						get {
								return ResourceManager.GetString("ListIdentifier", resourceCulture);
						}
				}

				internal static string MaxInterval {
						get {
								return ResourceManager.GetString("MaxInterval", resourceCulture);
						}
				}

				internal static string MinInterval {
						get {
								return ResourceManager.GetString("MinInterval", resourceCulture);
						}
				}

				internal static string NameMustBeIdentifier {
						get {
								return ResourceManager.GetString("NameMustBeIdentifier", resourceCulture);
						}
				}

				internal static string NetworkProtocolNotDefined {
						get {
								return ResourceManager.GetString("NetworkProtocolNotDefined", resourceCulture);
						}
				}

				internal static string NoNetworkProtocolDefined {
						get {
								return ResourceManager.GetString("NoNetworkProtocolDefined", resourceCulture);
						}
				}

				internal static string NoTaskDefined {
						get {
								return ResourceManager.GetString("NoTaskDefined", resourceCulture);
						}
				}

				internal static string OverwritePersistentVariables {
						get {
								return ResourceManager.GetString("OverwritePersistentVariables", resourceCulture);
						}
				}
				
				internal static string PackVariables {
						get {
								return ResourceManager.GetString("PackVariables", resourceCulture);
						}
				}
				
				internal static string ParameterGVLObjectDescription {
						get {
								return ResourceManager.GetString("ParameterGVLObjectDescription", resourceCulture);
						}
				}
				
				internal static string ParameterGVLObjectName {
						get {
								return ResourceManager.GetString("ParameterGVLObjectName", resourceCulture);
						}
				}
				
				internal static string PersistentObjectName {
						get {
								return ResourceManager.GetString("PersistentObjectName", resourceCulture);
						}
				}
				
				internal static string PointerInDataType {
						get {
								return ResourceManager.GetString("PointerInDataType", resourceCulture);
						}
				}
				
				internal static string PointerInList {
						get {
								return ResourceManager.GetString("PointerInList", resourceCulture);
						}
				}
				
				internal static string SavingPersistentValues {
						get {
								return ResourceManager.GetString("SavingPersistentValues", resourceCulture);
						}
				}
				
				internal static string SelectExportFile {
						get {
								return ResourceManager.GetString("SelectExportFile", resourceCulture);
						}
				}
					
				internal static string SelectImportFile {
						get {
								return ResourceManager.GetString("SelectImportFile", resourceCulture);
						}
				}

				internal static string SenderGVLObjectDescription {
						get {
								return ResourceManager.GetString("SenderGVLObjectDescription", resourceCulture);
						}
				}
				
				internal static string SenderGVLObjectName {
						get {
								return ResourceManager.GetString("SenderGVLObjectName", resourceCulture);
						}
				}

				internal static string TaskNotDefined {
						get {
								return ResourceManager.GetString("TaskNotDefined", resourceCulture);
						}
				}

				internal static string TextDefaultValue {
						get {
								return ResourceManager.GetString("TextDefaultValue", resourceCulture);
						}
				}

				internal static string TextParameter {
						get {
								return ResourceManager.GetString("TextParameter", resourceCulture);
						}
				}
				
				internal static string TextValue {
						get {
								return ResourceManager.GetString("TextValue", resourceCulture);
						}
				}

				internal static string TimeConstantExpected {
						get {
								return ResourceManager.GetString("TimeConstantExpected", resourceCulture);
						}
				}

				internal static string TransmitChecksum {
						get {
								return ResourceManager.GetString("TransmitChecksum", resourceCulture);
						}
				}

				internal static string TransmitOnChange {
						get {
								return ResourceManager.GetString("TransmitOnChange", resourceCulture);
						}
				}

				internal static string TransmitOnEvent {
						get {
								return ResourceManager.GetString("TransmitOnEvent", resourceCulture);
						}
				}

				internal static string VarOfTypeBOOLExpected {
						get {
								return ResourceManager.GetString("VarOfTypeBOOLExpected", resourceCulture);
						}
				}

				internal static string VarPersTypeChangedListErrorMessage {
						get {
								return ResourceManager.GetString("VarPersTypeChangedListErrorMessage", resourceCulture);
						}
				}

				internal static string VarPersTypeChangedListHeader {
						get {
								return ResourceManager.GetString("VarPersTypeChangedListHeader", resourceCulture);
						}
				}

				internal static string VarPersTypeChangedListHeaderFatal {
						get {
								return ResourceManager.GetString("VarPersTypeChangedListHeaderFatal", resourceCulture);
						}
				}

				internal static string VarPersTypeChangedListQuery {
						get {
								return ResourceManager.GetString("VarPersTypeChangedListQuery", resourceCulture);
						}
				}

				internal static string VarPersTypeChangedListTemplate {
						get {
								return ResourceManager.GetString("VarPersTypeChangedListTemplate", resourceCulture);
						}
				}

				internal static string VarPersTypeChangedListTemplate2 {
						get {
								return ResourceManager.GetString("VarPersTypeChangedListTemplate2", resourceCulture);
						}
				}

				internal static string WarningInstancePath {
						get {
								return ResourceManager.GetString("WarningInstancePath", resourceCulture);
						}
				}
		}
}
