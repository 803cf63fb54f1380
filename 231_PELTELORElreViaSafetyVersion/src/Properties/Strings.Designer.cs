// The part's own resource class, which was not shipped: written for this build in the form of the generated class, with only the names SafetyVersionService.cs looks up (values in Strings.resx).
namespace PELTELOR.ElreVia.SafetyVersion.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.SafetyVersion.Properties.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The installation of {0} is not valid. The program will be closed. Please install {0} again..
        /// </summary>
        internal static string InvalidInstallationMessage {
            get {
                return ResourceManager.GetString("InvalidInstallationMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Shows the version of the safety extension..
        /// </summary>
        internal static string SafetyVersionCommand_Description {
            get {
                return ResourceManager.GetString("SafetyVersionCommand_Description", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Safety Version Information.
        /// </summary>
        internal static string SafetyVersionCommand_Name {
            get {
                return ResourceManager.GetString("SafetyVersionCommand_Name", resourceCulture);
            }
        }
    }
}
