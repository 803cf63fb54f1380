/*
 * Gives typed access to the Crash.Strings resources. Each string property looks up its key through
 * one lazily created ResourceManager, using Culture when it is set. CrashReport uses the save
 * dialog title and filter, and HandleExceptions uses the program exception message.
 */
namespace Crash {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is created on first use; threads racing here may each build one, and
                // the last one stored is kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Crash.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // A null culture makes GetString fall back to the current UI culture.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// HandleExceptions formats this with the product name as argument 0 when an exception's
        /// Source is System.Drawing.
        /// </summary>
        public static string ProgramExceptionMessage {
            get {
                return ResourceManager.GetString("ProgramExceptionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// CrashReport.Save formats this with "*.zip" and "*.*" as arguments 0 and 1.
        /// </summary>
        public static string SaveDialogFilter {
            get {
                return ResourceManager.GetString("SaveDialogFilter", resourceCulture);
            }
        }
        
        public static string SaveDialogTitle {
            get {
                return ResourceManager.GetString("SaveDialogTitle", resourceCulture);
            }
        }
    }
}
