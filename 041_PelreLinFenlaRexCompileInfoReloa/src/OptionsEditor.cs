using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using System.Windows.Forms;


namespace PelreLin.FenlaRex.CompileInfoReload
{
	/// <summary>	
	/// Plugin options editor.	
	/// </summary>
	[TypeGuid("{6BD51D80-1061-4D28-BF62-C541ACD5FDB6}")]
	public class OptionsEditor : PELTELOR.ElreVia.Core.Options.IOptionEditor
	{
		#region IEditor member
		/// <summary>		
		/// Gets the option catalog node where the editor belongs to.		
		/// </summary>		
		public PELTELOR.ElreVia.Core.Options.OptionRoot OptionRoot
		{
			// Places the editor under the project options, so the setting is per project.
			get { return PELTELOR.ElreVia.Core.Options.OptionRoot.PROJECT_ROOT; }
		}

		/// <summary>		
		/// Gets the name of the IOptionEditor.		
		/// </summary>		
		public string Name
		{
			get { return Properties.Resources.OptionsName; }
		}

		/// <summary>		
		/// Gets the description of the IOptionEditor.		
		/// </summary>		
		public string Description
		{
			get { return Properties.Resources.OptionsDescription; }
		}

		/// <summary>		
		/// Gets the big icon that is used e.g. in the options dialog.		
		/// </summary>		
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>		
		/// Gets the small icon that is used in the status bar and tree view.		
		/// </summary>		
		public Icon SmallIcon
		{
			get { return Properties.Resources.SynchronizeCompileInfo; }
		}

		/// <summary>		
		/// Creates the control of the IOptionEditor.		
		/// </summary>		
		/// <returns>The Control created by the OptionEditor.</returns>		
		public Control CreateControl()
		{
			return new OptionsControl();
		}

		/// <summary>		
		/// Gets called after the dialog ok button is clicked.		
		/// </summary>		
		/// <param name="control">The Control created by the CreateControl() method.</param>		
		/// <param name="stMessage">Message to be displayed.</param>		
		/// <param name="failedControl">Control that failed.</param>		
		/// <returns>True if saved, false otherwise.</returns>		
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			((OptionsControl)control).Save();
			// Always reports success; the control saves itself.
			return true;
		}
		#endregion
	}
}
