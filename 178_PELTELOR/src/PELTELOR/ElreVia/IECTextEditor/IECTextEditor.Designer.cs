using System.ComponentModel;
using System.Windows.Forms;
using _3SCCC = PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.IECTextEditor
{
	partial class IECTextEditor
	{
		private IContainer components;
		private _3SCCC.SynEdControl _synEdControl;
		private ToolTip _toolTip;
		private Timer _timer;

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager( typeof( IECTextEditor ) );
			this._synEdControl = new _3SCCC.SynEdControl();
			this._toolTip = new ToolTip( this.components );
			this._timer = new Timer( this.components );
			this.SuspendLayout();
			// 
			// _synEdControl
			// 
			this._synEdControl.AcceptsEnter = true;
			this._synEdControl.AcceptsEscape = true;
			this._synEdControl.AcceptsTab = true;
			this._synEdControl.CaretPosition = 0;
			this._synEdControl.ControlReturnForNewline = false;
			resources.ApplyResources( this._synEdControl, "_synEdControl" );
			this._synEdControl.FirstLine = 0;
			this._synEdControl.HorizontalOffset = 0;
			this._synEdControl.MultiSelect = false;
			this._synEdControl.Name = "_synEdControl";
			this._synEdControl.Overwrite = false;
			this._synEdControl.PaintReadOnlyState = true;
			this._synEdControl.SelectedText = null;
			this._synEdControl.Selection = new _3SCCC.Selection[0];
			this._synEdControl.SingleLine = false;
			this._synEdControl.SingleLineCueEvenIfFocused = true;
			this._synEdControl.SingleLineCueText = "";
			this._synEdControl.MarginContextMenu += new System.EventHandler( this.OnMarginContextMenu );
			this._synEdControl.TextAreaContextMenu += new System.EventHandler( this.OnTextAreaContextMenu );
			// 
			// _timer
			// 
			this._timer.Interval = 200;
			this._timer.Tick += new System.EventHandler( this._timer_Tick );
			// 
			// IECTextEditor
			// 
			this.Controls.Add( this._synEdControl );
			resources.ApplyResources( this, "$this" );
			this.Name = "IECTextEditor";
			this.ResumeLayout( false );
		}
	}
}
