/*
 * Defines a syntax-highlighting settings page under the common option root, with localized name
 * and description strings, an embedded icon and a SyntaxHighlightingOptionControl as its editing
 * surface.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.IECTextEditor
{
    [TypeGuid("{F4497D23-DEBC-4349-AD5E-472447304611}")]
    public class SyntaxHighlightingOptionEditor : IOptionEditor
	{
        public OptionRoot OptionRoot { get { return OptionRoot.Common; } }

        /// <summary>
        /// The large icon reuses the small one, so both sizes load the same resource.
        /// </summary>
        public Icon LargeIcon { get { return SmallIcon; } }

		public string Description
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SyntaxHighlightingOptionEditor_Description"); }
		}

		public string Name
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SyntaxHighlightingOptionEditor_Name"); }
		}

		public Control CreateControl()
		{
			return new SyntaxHighlightingOptionControl();
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.IECTextEditor.Resources.SyntaxHighlighting.ico"); }
		}

		public bool Save(Control control, ref string stMessage, ref Control failedControl) 
		{
			// Reports success without reading the control, so stMessage and failedControl keep
			// whatever values the caller passed in.
			return true;
		}
    }
}
