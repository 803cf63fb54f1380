/*
 * Supplies the cross-reference view to the host frame. CrossReferenceViewFactory is the
 * IViewFactory that creates CrossReferenceView instances and gives their localized name,
 * description and icon. It also exposes the Guid from its own TypeGuid attribute, so commands can
 * ask the frame to open this view by id. Icons lazily builds one ResourceManager over the
 * assembly's Icons resources and returns named bitmaps from it, using the optional Culture
 * override.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.AutomationInterface;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.InterfaceExtensions;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    #region CrossReferenceView
	/// <summary>
	/// The Guid in this attribute is the id by which the view is opened; the static TypeGuid
	/// property reads it back, so changing it here changes what the commands built on TypeGuid
	/// open.
	/// </summary>
	[TypeGuid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}")]
	public class CrossReferenceViewFactory : IViewFactory
	{
		#region IFactory Members

		public string Description
		{
			get { return Strings.CrossRefViewFactoryDescription; }
		}

		/// <summary>
		/// Each call returns a new view; the factory keeps no reference to it.
		/// </summary>
		public IView Create()
		{
			return new CrossReferenceView();
		}

		public string Name
		{
			get { return Strings.CrossRefViewFactoryName; }
		}

		public Icon SmallIcon
		{
			get 
            {
                // The icon is looked up by its full embedded resource name, together with this
                // object's runtime type.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico");
            }
		}

		public Icon LargeIcon
		{
			// The large icon is the same icon as the small one.
			get { return this.SmallIcon; }
		}

		#endregion

        public static Guid TypeGuid
        {
            // Reads the attribute through reflection on every access. Indexing [0] depends on the
            // TypeGuid attribute above being present on this class, and false ignores inherited
            // attributes. The legacy commands use this value as their default view id.
            get { return ((TypeGuidAttribute)typeof(CrossReferenceViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
    }
    #endregion

    #region Icons
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Icons {
        /// <summary>
        /// Cached manager, created on first use by ResourceManager and reused after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Null unless Culture is set; with null, GetObject falls back to the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Icons() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The first access creates the manager for the assembly that contains Icons, and
                // later accesses return the same instance.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.CrossReferenceView.Icons", typeof(Icons).Assembly);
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
            // Setting this changes which culture every bitmap lookup below uses.
            set {
                resourceCulture = value;
            }
        }
        internal static System.Drawing.Bitmap Go {
            get {
                // If the resource name is missing, GetObject returns null, and the cast then gives
                // null instead of throwing.
                object obj = ResourceManager.GetObject("Go", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap GotoSourcePosition {
            get {
                object obj = ResourceManager.GetObject("GotoSourcePosition", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Next {
            get {
                object obj = ResourceManager.GetObject("Next", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Previous {
            get {
                object obj = ResourceManager.GetObject("Previous", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap PrintSmall {
            get {
                object obj = ResourceManager.GetObject("PrintSmall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Search {
            get {
                object obj = ResourceManager.GetObject("Search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
	#endregion
}
