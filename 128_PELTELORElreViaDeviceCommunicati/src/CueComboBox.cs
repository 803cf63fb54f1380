using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// The Class CueComboBox.
	/// </summary>
	public class CueComboBox : ComboBox
	{
		#region Private Members

		/// <summary>
		/// The _stCue
		/// </summary>
		private string _stCue;

		/// <summary>
		/// MS: "The desired message." (CB_SETCUEBANNER).
		/// </summary>
		private const int CB_SETCUEBANNER = 0x1703;
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the cue.
		/// </summary>
		/// <value>The cue.</value>
		public string Cue
		{
			get { return _stCue; }
			set
			{
				_stCue = value;
				UpdateCue();
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Updates the cue.
		/// </summary>
		private void UpdateCue()
		{
			// The cue banner can only be sent to an existing window handle; before the handle
			// exists the text is kept and applied from OnHandleCreated. A null cue is never sent,
			// so setting null leaves the last shown banner in place.
			if (IsHandleCreated && _stCue != null)
			{
				SendMessage(Handle, CB_SETCUEBANNER, IntPtr.Zero, _stCue);
			}
		}
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, string lp);
		#endregion

		#region Public Methods

		/// <summary>
		/// Overrides the base on handle created
		/// </summary>
		/// <param name="e">The e.</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			// The base call runs first so the native control is set up before the cue banner
			// message is sent to it.
			base.OnHandleCreated(e);
			UpdateCue();
		}
		#endregion
	}
}
