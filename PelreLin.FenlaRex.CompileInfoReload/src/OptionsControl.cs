// Missing code of part 041 (PelreLin.FenlaRex.CompileInfoReload), written for this build and compiled into 041:
// the page of its options editor.
using System.Windows.Forms;

namespace PelreLin.FenlaRex.CompileInfoReload
{
	/// <summary>
	/// The options page: one check box, "download compile information on device connect", shown
	/// with the stored option and stored back on Save.
	/// </summary>
	public class OptionsControl : UserControl
	{
		readonly CheckBox _enableCheckBox = new CheckBox();

		public OptionsControl()
		{
			_enableCheckBox.Name = "enableCheckBox";
			_enableCheckBox.AutoSize = true;
			_enableCheckBox.Location = new System.Drawing.Point(12, 12);
			_enableCheckBox.Text = Properties.Resources.OptionsCheckBoxDesc;
			_enableCheckBox.Checked = OptionsHelper.EnableCompileInfoReload;
			Controls.Add(_enableCheckBox);
		}

		public void Save()
		{
			OptionsHelper.EnableCompileInfoReload = _enableCheckBox.Checked;
		}
	}
}
