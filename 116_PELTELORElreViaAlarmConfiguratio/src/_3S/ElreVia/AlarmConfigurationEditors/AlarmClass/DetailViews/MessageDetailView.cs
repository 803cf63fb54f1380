/*
 * Edits a single alarm message in one text box, forwarding user edits to the
 * IAlarmClassObjectEditorViewListener. The controller writes back through this view's
 * MessageChanged, which raises _bFromController around the assignment so the TextChanged event it
 * causes is not reported back as a user edit.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using PELTELOR.ElreVia.Controls;
using System.ComponentModel;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.DetailViews
{
	internal sealed class MessageDetailView : UserControl
	{
		private IAlarmClassObjectEditorViewListener _alarmClassObjectEditorViewListener;
		private bool                                _bFromController;

		private ToolTip     _toolTip;
		private TextBox     _tbMessage;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;


		#region Constructor
		public MessageDetailView()
		{
			InitializeComponent();

		}

		#endregion

		#region Properties

		internal TextBox TextBoxMessage { 
			get { 
				return _tbMessage; 
			}
		}

		#endregion

		#region Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		#endregion

		#region overrides

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#endregion

		#region Accessible Properties

		/// <summary>
		/// Must be set before the user first types, since _tbMessage_TextChanged calls it with no
		/// null check.
		/// </summary>
		internal IAlarmClassObjectEditorViewListener AlarmClassObjectEditorViewListener
		{
			set { _alarmClassObjectEditorViewListener = value; }
		}

		#endregion Accessible Properties

		#region Implementation

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageDetailView));
			this.components = new System.ComponentModel.Container();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._tbMessage = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _tbMessage
			// 
			resources.ApplyResources(this._tbMessage, "_tbMessage");
			this._tbMessage.Name = "_tbMessage";
			this._tbMessage.TextChanged += new System.EventHandler(this._tbMessage_TextChanged);
			// 
			// MessageDetailView
			// 
			this.Controls.Add(this._tbMessage);
			resources.ApplyResources(this, "$this");
			this.Name = "MessageDetailView";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void _tbMessage_TextChanged(object sender, System.EventArgs e)
		{
			// Skipped while the controller is writing, so the listener sees only edits made by the
			// user.
			if(!_bFromController)
				_alarmClassObjectEditorViewListener.MessageChanged(_tbMessage.Text);
		}

		internal void MessageChanged(string stMessage)
		{
			// Flag first, because assigning a different string to TextBox.Text raises TextChanged
			// synchronously; finally resets it even if the assignment throws.
			_bFromController = true;
			try
			{
				_tbMessage.Text = stMessage;
			}
			finally
			{
				_bFromController = false;
			}
		}
		#endregion

	}
}
