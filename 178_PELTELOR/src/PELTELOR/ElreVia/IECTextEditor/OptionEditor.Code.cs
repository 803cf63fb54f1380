/*
 * Defines a settings page under the common option root with a localized name and description, an
 * embedded icon and an OptionControl, and hands saving to that same control.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECTextEditor
{
    [TypeGuid("{211EC2BB-7F59-40d1-929D-69586118E71B}")]
	public class OptionEditor : IOptionEditor
	{
        public OptionRoot OptionRoot { get { return OptionRoot.Common; } }

        /// <summary>
        /// The large icon reuses the small one, so both sizes load the same resource.
        /// </summary>
        public Icon LargeIcon { get { return SmallIcon; } }

		public string Description
		{
			get	{ return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OptionEditor_Description");  }
		}

		public string Name
		{
			get	{ return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OptionEditor_Name");  }
		}

		public Control CreateControl()
		{
			return new OptionControl();
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.IECTextEditor.Resources.TextEditor.ico"); }
		}

		public bool Save(Control control, ref string stMessage, ref Control failedControl) 
		{
			// The control passed in must be the OptionControl made by CreateControl, or the cast
			// throws; that control fills stMessage and failedControl itself.
			return ((OptionControl)control).Save(ref stMessage, ref failedControl);
		}
    }
}
