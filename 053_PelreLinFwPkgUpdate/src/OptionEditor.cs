/*
 * Registers a user-level options page with the host. It creates an OptionControl and forwards
 * saving to it, passing back the control's result, message and failing control. Both icons use one
 * resource, and the page is always visible.
 */
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FwPkg.Update
{
	[TypeGuid("{674E0697-52B0-4D14-B141-6BA434B53259}")]
	public class OptionEditor : IOptionEditor2
	{
		public string Description
		{
			get
			{
				return Resources.OPTION_EDITOR_NAME;  
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return SmallIcon; 
			}
		}

		public string Name
		{
			get
			{
				return Resources.OPTION_EDITOR_NAME;
			}
		}

		public OptionRoot OptionRoot
		{
			get
			{
				return OptionRoot.User;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return Resources.Option_Common;
			}
		}

		public Control CreateControl()
		{
			return new OptionControl();
		}

		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			// The control must be one made by CreateControl; any other type throws
			// InvalidCastException.
			return ((OptionControl)control).Save(ref stMessage, ref failedControl);
		}

		public bool IsVisible()
		{
			return true;
		}
	}
}
