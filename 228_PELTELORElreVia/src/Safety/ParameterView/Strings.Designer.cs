// The part's own resource class, which was not shipped: written for this build in the form of the generated class, with only the names ParameterViewDLLDynamic.cs looks up (values in Strings.resx).
namespace PELTELOR.ElreVia.Safety.ParameterView {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.Safety.ParameterView.Strings", typeof(Strings).Assembly);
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
        ///   Looks up a localized string similar to Cannot find the entry point '{0}' in '{1}'..
        /// </summary>
        internal static string CannotFindEntryPoint {
            get {
                return ResourceManager.GetString("CannotFindEntryPoint", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to load the safety parameter library '{0}'..
        /// </summary>
        internal static string UnableToLoadSPTDll {
            get {
                return ResourceManager.GetString("UnableToLoadSPTDll", resourceCulture);
            }
        }
    }
}
