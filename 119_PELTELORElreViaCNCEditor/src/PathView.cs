using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Extension;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// The path view is coupled to a CNC editor window. It is a 2D viewer displaying the current CNC program.
	/// </summary>
	[AssociatedOnlineHelpTopic( "core_SoftMotion.chm::/cnc_pathview.htm" )]
	[AssociatedOnlineHelpTopic( "core.CNCEditor.Editor.chm::/cnc_pathview.htm" )]
	public class PathView : UserControl
	{
		private ICNCEditorI m_editor;
		private PathPaintPanel _p;
		private Control3DViewPanel _3dcontrol;
		private IProjection _proj;

		public PathView( CNCEditor editor )
		{
			m_editor = editor;
			_p = new PathPaintPanel();
			_proj = new Projection();

            InitializeComponent();

			// Init must run after InitializeComponent, because _3dcontrol is created there.
			_p.Init( m_editor, _proj );
			_3dcontrol.Init( m_editor, _proj );
		}
		
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( PathView ) );
            _3dcontrol = new Control3DViewPanel();
            _p.SuspendLayout();
            this.SuspendLayout();
            // 
            // _p
            // 
            _p.Controls.Add( _3dcontrol );
            resources.ApplyResources( _p, "_p" );
            _p.Name = "_p";
            _p.SizeChanged += new EventHandler( this.PathView_SizeChanged );
            // 
            // _3dcontrol
            // 
            _3dcontrol.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources( _3dcontrol, "_3dcontrol" );
            _3dcontrol.Name = "_3dcontrol";
            // 
            // PathView
            // 
            this.Controls.Add( _p );
            this.Name = "PathView";
            resources.ApplyResources( this, "$this" );
            _p.ResumeLayout( false );
            this.ResumeLayout( false );
		}

		public Control Control
		{
			get
			{
				return _p;
			}
		}

		/// <summary>
		/// Called by CNC editor when the user selected something.
		/// It triggers a redraw.
		/// </summary>
		public void SelectionChanged()
		{
			_p.UpdateToolBoxItems();
			_p.Invalidate();
			ICNCEditorSelection sel = m_editor.Selection;
			// Only selections from the sub-editor scroll the view; graphical picks keep the user's
			// current pan.
			if( sel != null && sel.Source == SelSource.SUBEDITOR && m_editor.ScrollPathView ) // update only, if selection comes from outside.
			{
				_p.ScrollTo( sel.LineNumber );
			}
		}

		/// <summary>
		/// This is the viewing direction, used for alligning translations and computing snap positions.
		/// </summary>
		public Vector3 ViewAxis
		{
			get
			{
				return _proj.LineOfSight;
			}
		}

		private bool PointInPathPanel( System.Drawing.Point v )
		{
			return ( v.X >= 0 && v.Y >= 0 && v.X < _p.Width && v.Y < _p.Height );
		}

		/// <summary>
		/// Compute the mouse coordinates within the currrent view plane. Return null if mouse is outside view.
		/// </summary>
		public Vector3? MouseCoordinates
		{
			get
			{
				Point vP = Control.MousePosition;
				Point v = _p.PointToClient( vP );
				if( PointInPathPanel( v ) )
				{
					// The picked ray is cut with the plane through the world origin normal to the
					// line of sight.
					Line3 l = _proj.Inverse( v.X, v.Y );
					Plane pl = new Plane( new Vector3( 0, 0, 0 ), ViewAxis );
					return pl.IntersectionWithLine( l );
				}
				else
				{
					return null;
				}
			}
		}

		private void PathView_SizeChanged( object sender, EventArgs e )
		{
			// The projection needs the panel size for screen-to-world mapping and centering.
			_proj.ScreenSize = _p.Size;
			_p.Invalidate();
		}

		public void ResetView( Vector3 vX, Vector3 vY )
		{
			BBox bb = m_editor.DimensionXYZ();
			// An empty or point-sized program has no box to zoom to, so a 100-unit cube is used
			// instead.
			if( bb.IsIdentity() || ( bb.Max - bb.Min ).Length() < 1E-14 )
			{
				bb = new BBox( new Vector3( 0, 0, 0 ), new Vector3( 100, 100, 100 ) );
			}

			_proj.SetOrientation( MathU.QuatFromXY( vX, vY ) );
			_proj.ZoomToBox( bb );
			_p.EnablePathPainting();
			m_editor.UpdateView();
		}

		public void RestoreView( ViewSettings vs )
		{
            _proj.SetOrientation( vs.Orientation );
            _proj.Position = vs.CameraPos;
			_proj.ProjectionFactor = vs.Zoom;
			_p.EnablePathPainting();
			m_editor.UpdateView();
		}

		public ViewSettings GetViewSettings()
		{
            return new ViewSettings( _proj.Position, _proj.CameraOrientation, _proj.ProjectionFactor );
		}

		public ProjectionMode ProjMode
		{
			get { return _proj.Mode; }
			set 
			{
				if( value != _proj.Mode )
				{
					_proj.Mode = value;
					_p.Invalidate();
				}
			}
		}
	}
}
