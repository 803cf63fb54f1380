namespace PELTELOR.ElreVia.TestDriverLibraries
{
	using System;

	/// <summary>
	///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
	/// </summary>
	// Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
	// -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
	// Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
	// mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Strings {
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Strings() {
		}
		
		/// <summary>
		///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.TestDriverLibraries.Strings", typeof(Strings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
		///   Ressourcenzuordnungen mithilfe dieser stark typisierten Ressourcenklasse.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Company ähnelt.
		/// </summary>
		internal static string Description_CFG_COMPANY {
			get {
				return ResourceManager.GetString("Description_CFG_COMPANY", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Default resolution für placeholders in libraries whose name begins with &apos;#&apos;. If empty, the value is evaluated from the control dialog, or the resolution of primary device is used (if they all have the same value; otherwise an error occurs). ähnelt.
		/// </summary>
		internal static string Description_CFG_DEFAULT_RESOLUTION {
			get {
				return ResourceManager.GetString("Description_CFG_DEFAULT_RESOLUTION", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Hide reference from libraries which refer to it ähnelt.
		/// </summary>
		internal static string Description_CFG_HIDE_REFERENCE {
			get {
				return ResourceManager.GetString("Description_CFG_HIDE_REFERENCE", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Absolute path of library manager instance in primary project. ähnelt.
		/// </summary>
		internal static string Description_CFG_LIBMAN_PATH {
			get {
				return ResourceManager.GetString("Description_CFG_LIBMAN_PATH", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library name ähnelt.
		/// </summary>
		internal static string Description_CFG_LIBRARY_NAME {
			get {
				return ResourceManager.GetString("Description_CFG_LIBRARY_NAME", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library file path ähnelt.
		/// </summary>
		internal static string Description_CFG_LIBRARY_PATH {
			get {
				return ResourceManager.GetString("Description_CFG_LIBRARY_PATH", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Namespace of library (optional) ähnelt.
		/// </summary>
		internal static string Description_CFG_NAMESPACE {
			get {
				return ResourceManager.GetString("Description_CFG_NAMESPACE", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Publish all IEC symbols ähnelt.
		/// </summary>
		internal static string Description_CFG_PUBLISH_ALL_IEC_SYMBOLS {
			get {
				return ResourceManager.GetString("Description_CFG_PUBLISH_ALL_IEC_SYMBOLS", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Repository name (optional) ähnelt.
		/// </summary>
		internal static string Description_CFG_REPOSITORY_NAME {
			get {
				return ResourceManager.GetString("Description_CFG_REPOSITORY_NAME", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library version ähnelt.
		/// </summary>
		internal static string Description_CFG_VERSION {
			get {
				return ResourceManager.GetString("Description_CFG_VERSION", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Selected {0} as the default resolution for library placeholders. ähnelt.
		/// </summary>
		internal static string Description_SelectDefaultResolutionForPlaceholder0 {
			get {
				return ResourceManager.GetString("Description_SelectDefaultResolutionForPlaceholder0", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Installs or uninstalls libraries ähnelt.
		/// </summary>
		internal static string Description_TestDriver {
			get {
				return ResourceManager.GetString("Description_TestDriver", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Error adding library to library manager: {0} ähnelt.
		/// </summary>
		internal static string Error_AddLibrary {
			get {
				return ResourceManager.GetString("Error_AddLibrary", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Could not set extended properties of library manager instance. ähnelt.
		/// </summary>
		internal static string Error_AddLibrary_MissingInterface {
			get {
				return ResourceManager.GetString("Error_AddLibrary_MissingInterface", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Configuration is null or empty. ähnelt.
		/// </summary>
		internal static string Error_ConfigEntry_NullOrEmpty {
			get {
				return ResourceManager.GetString("Error_ConfigEntry_NullOrEmpty", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Error installing library file &apos;{0}&apos; to library repository &apos;{1}&apos;: {2} ähnelt.
		/// </summary>
		internal static string Error_InstallLibrary {
			get {
				return ResourceManager.GetString("Error_InstallLibrary", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library display name is invalid ({0}). ähnelt.
		/// </summary>
		internal static string Error_InvalidLibraryDisplayName0 {
			get {
				return ResourceManager.GetString("Error_InvalidLibraryDisplayName0", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library &apos;{0}&apos; not found in repository &apos;{1}&apos;. ähnelt.
		/// </summary>
		internal static string Error_Library0NotFoundInRepository1 {
			get {
				return ResourceManager.GetString("Error_Library0NotFoundInRepository1", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library &apos;{0}&apos; was not found in any library repository ähnelt.
		/// </summary>
		internal static string Error_Library0WasNotFoundInLibraryRepository1 {
			get {
				return ResourceManager.GetString("Error_Library0WasNotFoundInLibraryRepository1", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library manager specified in configuration has invalid type (should be ILibManObject3). ähnelt.
		/// </summary>
		internal static string Error_LibraryManagerIsNotAnILibManObject3Instance {
			get {
				return ResourceManager.GetString("Error_LibraryManagerIsNotAnILibManObject3Instance", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library &apos;{0}&apos; not found. ähnelt.
		/// </summary>
		internal static string Error_LibraryNotFound0 {
			get {
				return ResourceManager.GetString("Error_LibraryNotFound0", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library &apos;{0}&apos; not found, cannot remove. ähnelt.
		/// </summary>
		internal static string Error_LibraryRemoveNotFound0 {
			get {
				return ResourceManager.GetString("Error_LibraryRemoveNotFound0", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library manager interface (ILibManObject2) is not available (project not found?). ähnelt.
		/// </summary>
		internal static string Error_NoILibManObject2 {
			get {
				return ResourceManager.GetString("Error_NoILibManObject2", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die No library UI services installed. ähnelt.
		/// </summary>
		internal static string Error_NoLibraryUIServicesInstalled {
			get {
				return ResourceManager.GetString("Error_NoLibraryUIServicesInstalled", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die No managed library manager installed. ähnelt.
		/// </summary>
		internal static string Error_NoManagedLibraryManager {
			get {
				return ResourceManager.GetString("Error_NoManagedLibraryManager", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die No managed library manager service installed. ähnelt.
		/// </summary>
		internal static string Error_NoManagedLibraryManagerInstalled {
			get {
				return ResourceManager.GetString("Error_NoManagedLibraryManagerInstalled", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die No primary project. ähnelt.
		/// </summary>
		internal static string Error_NoPrimaryProject {
			get {
				return ResourceManager.GetString("Error_NoPrimaryProject", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Not supported in this version. ähnelt.
		/// </summary>
		internal static string Error_NotSupported {
			get {
				return ResourceManager.GetString("Error_NotSupported", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Error removing library: {0} ähnelt.
		/// </summary>
		internal static string Error_RemoveLibrary {
			get {
				return ResourceManager.GetString("Error_RemoveLibrary", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library repository &apos;{0}&apos; not found. ähnelt.
		/// </summary>
		internal static string Error_RepositoryNotFound0 {
			get {
				return ResourceManager.GetString("Error_RepositoryNotFound0", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Error uninstalling library with name &apos;{0}&apos; from library repository: {1} ähnelt.
		/// </summary>
		internal static string Error_UninstallLibrary {
			get {
				return ResourceManager.GetString("Error_UninstallLibrary", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Version must contain 1 to 4 elements seperated by dot, like 1.2.3.4, or must be one of {{*, ^, ~}} ähnelt.
		/// </summary>
		internal static string Error_VersionMustContain1To4Elements {
			get {
				return ResourceManager.GetString("Error_VersionMustContain1To4Elements", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library files (*.library)|*.library|All files (*.*)|*.* ähnelt.
		/// </summary>
		internal static string FileFilter_Library {
			get {
				return ResourceManager.GetString("FileFilter_Library", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library ähnelt.
		/// </summary>
		internal static string Label_Library {
			get {
				return ResourceManager.GetString("Label_Library", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library or placeholder ähnelt.
		/// </summary>
		internal static string Label_LibraryOrPlaceholder {
			get {
				return ResourceManager.GetString("Label_LibraryOrPlaceholder", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Library &apos;{0}&apos; was not installed (in primary project) ähnelt.
		/// </summary>
		internal static string LibraryUninstallNotFoundError {
			get {
				return ResourceManager.GetString("LibraryUninstallNotFoundError", resourceCulture);
			}
		}
		
		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Select default resolution for library placeholders ähnelt.
		/// </summary>
		internal static string Title_SelectDefaultResolution {
			get {
				return ResourceManager.GetString("Title_SelectDefaultResolution", resourceCulture);
			}
		}
	}
}
