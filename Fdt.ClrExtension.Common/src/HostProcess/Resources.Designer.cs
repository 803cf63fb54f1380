// Part 134's own resource class that was not shipped, written for this build in the form of the generated class with
// the two names App.xaml.cs looks up (values in Resources.resx); compiled into 134_FdtClrExtensionCommon.
namespace Fdt.ClrExtension.Common.HostProcess {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Fdt.ClrExtension.Common.HostProcess.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Shutdown signal received..
        /// </summary>
        internal static string ReceiveShutdownSignal {
            get {
                return ResourceManager.GetString("ReceiveShutdownSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Shutdown signal abandoned..
        /// </summary>
        internal static string ShutdownAbandoned {
            get {
                return ResourceManager.GetString("ShutdownAbandoned", resourceCulture);
            }
        }
    }
}
