/*
 * Supplies an FDT page under the General options root, taking its name, description and icons from
 * resources and creating a fresh FdtOptionControl on each request. Save casts the control it is
 * given back to FdtOptionControl, so it accepts only controls from CreateControl; any other type
 * throws InvalidCastException.
 */
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Config;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.FdtIntegration
{
	[TypeGuid("{555125A3-AB0E-4783-8155-864625DD8CA9}")]	
	public class FdtOptionEditor : IOptionEditor
	{
		#region IOptionEditor
		public OptionRoot OptionRoot
		{
			get
			{
				return OptionRoot.General;
			}
		}

		public System.Drawing.Icon LargeIcon
		{
			get 
			{
				// LargeIcon and SmallIcon both load this same small icon resource.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.FdtIntegration.Resources.Fdt_Small.ico");
			}
		}

		public string Description
		{
			get 
			{
				return Strings.OptionEditor_Description;
			}
		}
		
		public string Name
		{
			get 
			{
				return Strings.OptionEditor_Name;
			}
		}
		
		public Control CreateControl()
		{
			return new FdtOptionControl();
		}
		
		public Icon SmallIcon
		{
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.FdtIntegration.Resources.Fdt_Small.ico");
			}
		}

		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			return ((FdtOptionControl)control).Save(ref stMessage, ref failedControl);
		}
		#endregion
	}
}
