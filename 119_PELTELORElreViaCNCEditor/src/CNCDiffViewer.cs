/*
 * A Windows Forms user control that acts as a diff viewer for CNC objects by forwarding every
 * diff-viewer member to an inner viewer from APEnvironment.CreateIECEmbeddedDiffViewer. The
 * parameterized constructor initializes that inner viewer with the two project handles, object
 * guids, ignore flags and labels, plus a CNCDocumentProvider that turns each CNC object into a
 * text document. It then docks the inner control inside this one. Hosts talk only to this wrapper,
 * while navigation, accepting and counting all happen in the inner viewer.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.IECTextEditor;
	using PELTELOR.ElreVia.ProjectCompare;


	/// <summary>
	/// DiffViewer based on ElreVia' IECEmbeddedDiffViewer
	/// </summary>
	public class CNCDiffViewer : System.Windows.Forms.UserControl, IEmbeddedDiffViewer2
	{
		/// <summary>
		/// Inner viewer that does all the diff work. Only the parameterized constructor sets it, so
		/// after the designer constructor it is null and every forwarding member except
		/// EmbeddedControl depends on it.
		/// </summary>
		IEmbeddedDiffViewer2 m_IECDiffViewer;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Runs designer initialization only and leaves m_IECDiffViewer unset, so this instance is
		/// fit for the designer but not for diffing.
		/// </summary>
		public CNCDiffViewer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Creates the inner viewer, initializes it through its IIECEmbeddedDiffViewer interface,
		/// and embeds its control; the provider passed in decides per object whether a DIN 66025 or
		/// a table text document is diffed.
		/// </summary>
		public CNCDiffViewer( int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel )
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Get an IECEmbeddedDiffViewer as base class for our diff viewer:
			this.m_IECDiffViewer = APEnvironment.CreateIECEmbeddedDiffViewer();
			// And now initialize it with our left and right object guids and the label. The text document provider we pass to the constructor is our own class.
			((IIECEmbeddedDiffViewer) this.m_IECDiffViewer).Initialize( nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, new CNCDocumentProvider() );
			// Fill docking makes the inner control resize with this user control, so the wrapper
			// shows no area of its own.
			this.m_IECDiffViewer.EmbeddedControl.Dock = System.Windows.Forms.DockStyle.Fill;
			// Adding the inner control as a child is what makes it visible through
			// EmbeddedControl, which hands out this wrapper rather than the inner control.
			this.Controls.Add( this.m_IECDiffViewer.EmbeddedControl );
		}

		/// <summary>
		/// The flag is passed through unchanged; whether opposing is possible is reported by
		/// CanOpposeChanges from the same inner viewer.
		/// </summary>
		public void UpdateContents( bool bOpposeChanges )
		{
			this.m_IECDiffViewer.UpdateContents( bOpposeChanges );
		}

		public void Finish( bool bCommit )
		{
			this.m_IECDiffViewer.Finish( bCommit );
		}

		public Control EmbeddedControl
		{
			get
			{
				// Returns the wrapper so the host places this control, which already contains the
				// docked inner control, instead of reparenting the inner control itself.
				return this;
			}
		}

		public Control[] Panes
		{
			get
			{
				// The panes belong to the inner viewer, so they sit inside its control rather than
				// directly in this one.
				return this.m_IECDiffViewer.Panes;
			}
		}

		/// <summary>
		/// Each Can* property and its matching action forward to the same inner viewer, so
		/// availability and effect always come from one object.
		/// </summary>
		public bool CanNextDiff
		{
			get
			{
				return this.m_IECDiffViewer.CanNextDiff;
			}
		}

		public void NextDiff() 
		{
			this.m_IECDiffViewer.NextDiff();
		}

		public bool CanPreviousDiff
		{
			get
			{
				return this.m_IECDiffViewer.CanPreviousDiff;
			}
		}

		public void PreviousDiff()
		{
			this.m_IECDiffViewer.PreviousDiff();
		}

		public bool CanAcceptBlock
		{
			get
			{
				return this.m_IECDiffViewer.CanAcceptBlock;
			}
		}

		public void AcceptBlock()
		{
			this.m_IECDiffViewer.AcceptBlock();
		}

		public bool CanAcceptSingle
		{
			get
			{
				return this.m_IECDiffViewer.CanAcceptSingle;
			}
		}

		public void AcceptSingle()
		{
			this.m_IECDiffViewer.AcceptSingle();
		}

		public bool CanAcceptProperties
		{
			get
			{
				return this.m_IECDiffViewer.CanAcceptProperties;
			}
		}	

		public void AcceptProperties()
		{
			this.m_IECDiffViewer.AcceptProperties();
		}

		public bool CanOpposeChanges
		{
			get
			{
				return this.m_IECDiffViewer.CanOpposeChanges;
			}
		}

		public string LeftLabel
		{
			get
			{
				return this.m_IECDiffViewer.LeftLabel;
			}
		}

		public string RightLabel
		{
			get
			{
				return this.m_IECDiffViewer.RightLabel;
			}
		}

		public bool CanHandleIgnoreWhitespace
		{
			get
			{
				return this.m_IECDiffViewer.CanHandleIgnoreWhitespace;
			}
		}

		public bool CanHandleIgnoreComments
		{
			get
			{
				return this.m_IECDiffViewer.CanHandleIgnoreComments;
			}
		}

		public bool CanHandleIgnoreProperties
		{
			get
			{
				return this.m_IECDiffViewer.CanHandleIgnoreProperties;
			}
		}

		public int AdditionsCount
		{
			get
			{
				return this.m_IECDiffViewer.AdditionsCount;
			}
		}

		public int DeletionsCount
		{
			get
			{
				return this.m_IECDiffViewer.DeletionsCount;
			}
		}

		public int ChangesCount
		{
			get
			{
				return this.m_IECDiffViewer.ChangesCount;
			}
		}

		public bool IsDirty()
		{
			return this.m_IECDiffViewer.IsDirty();
		}

		public void SetAllAcceptStates( AcceptState acceptState )
		{
			this.m_IECDiffViewer.SetAllAcceptStates( acceptState );
		}

		/// <summary>
		/// Null is passed through unchanged from the inner viewer.
		/// </summary>
		public AcceptState? CurrentAcceptState
		{
			get
			{
				return this.m_IECDiffViewer.CurrentAcceptState;
			}
		}

		public DiffState? CurrentDiffState
		{
			get
			{
				return this.m_IECDiffViewer.CurrentDiffState;
			}
		}

		public bool IsEverythingAccepted()
		{
			return this.m_IECDiffViewer.IsEverythingAccepted();
		}

		public void SetBlockAcceptState( AcceptState state )
		{
			this.m_IECDiffViewer.SetBlockAcceptState( state );
		}

		public void SetSingleAcceptState( AcceptState state )
		{
			this.m_IECDiffViewer.SetSingleAcceptState( state );
		}

		public DiffDisplayMode CurrentDisplayMode
		{
			get
			{
				return this.m_IECDiffViewer.CurrentDisplayMode;
			}
		}

		public DiffDisplayMode SupportedDisplayModes
		{
			get
			{
				return this.m_IECDiffViewer.SupportedDisplayModes;
			}
		}

		public void SetDisplayMode( DiffDisplayMode mode )
		{
			this.m_IECDiffViewer.SetDisplayMode( mode );
		}

		/// <summary>
		/// The nullable count is returned unchanged from the inner viewer.
		/// </summary>
		public int? GetAcceptionCount( DiffState state )
		{
			return this.m_IECDiffViewer.GetAcceptionCount( state );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal; base.Dispose also
			// disposes the child controls, including the embedded inner control.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CNCDiffViewer));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CNCDiffViewer";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
