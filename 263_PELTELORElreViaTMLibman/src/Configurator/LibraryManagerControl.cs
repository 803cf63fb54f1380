using System.ComponentModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	/// <summary>User control to define a library manager object in the configurator of a library test action.</summary>
	[DesignerCategory("UserControl")]
	partial class LibraryManagerControl : System.Windows.Forms.UserControl
	{
		#region LibraryManagerControl

		/// <summary>Default constructor.</summary>
		public LibraryManagerControl()
		{
			InitializeComponent();
		}

		internal void Reload(AbstractConfigurator configurator)
		{
			configurator.LoadLibManPath(_tbLibManPath);
		}

		internal bool SaveAndValidate(AbstractConfigurator configurator,
			out string stMessage, out System.Windows.Forms.Control failedControl)
		{
			// Both validation and storage of the path are done by the configurator, not by this
			// control.
			return configurator.SaveAndValidateLibManPath(_tbLibManPath, out stMessage, out failedControl);
		}
		#endregion LibraryManagerControl

		#region Event Handlers

		/// <summary>
		/// Fills the path only when the primary project has exactly one selected node whose object
		/// type implements ILibManObject. Otherwise the text is left unchanged and no message is
		/// shown.
		/// </summary>
		private void _btnUseSelected_Click(object sender, System.EventArgs e)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if ((project != null) && (project.SelectedSVNodes.Length == 1)
				&& typeof(LibManObject.ILibManObject).IsAssignableFrom(project.SelectedSVNodes[0].ObjectType))
			{
				_tbLibManPath.Text = APEnvironment.ObjectMgr.GetDottedFullName(
					project.Handle, project.SelectedSVNodes[0].ObjectGuid);
			}
		}
		#endregion Event Handlers

		#region Properties

		/// <summary>Occurs when the path of the library manager object changes.</summary>
		public event System.EventHandler LibManObjectChanged
		{
			// Handlers go straight onto the text box's TextChanged event. They fire on every edit,
			// on Reload and on the button, with the text box as sender.
			add
			{
				_tbLibManPath.TextChanged += value;
			}
			remove
			{
				_tbLibManPath.TextChanged -= value;
			}
		}

		/// <summary>Gets the path of the library manager object.</summary>
		/// <value>The LibManObject; unqualified dotted path.</value>
		public string LibManObjectPath
		{
			// Returns the raw text, neither trimmed nor validated.
			get
			{
				return _tbLibManPath.Text;
			}
		}
		#endregion Properties
	}
}
