/*
 * Gives the panel's mouse interaction states a shared base. It holds the panel and the cursor that
 * OnActivate sets. It also exposes the panel's cursor, projection and editor. Every event handler
 * returns null by default; the subclasses shown return another state object when the interaction
 * should change.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Common base of the mouse interaction states of the path panel.
	/// </summary>
	internal class InteractionStateBase : IInteractionState
	{
		protected PathPaintPanel m_panel;
		protected System.Windows.Forms.Cursor m_cursor;

		public InteractionStateBase( PathPaintPanel panel, System.Windows.Forms.Cursor cur )
		{
			m_panel = panel;
			m_cursor = cur;
		}

		public virtual void OnActivate()
		{
			// The cursor passed to the constructor is set on the panel only when the state is
			// activated, not when it is constructed.
			Cursor = m_cursor;
		}

		protected System.Windows.Forms.Cursor Cursor
		{
			get { return m_panel.Cursor; }
			set { m_panel.Cursor = value; }
		}

		protected IProjection Projection
		{
			get { return m_panel.Projection; }
		}

		protected ICNCEditorI Editor
		{
			get { return m_panel.Editor; }
		}

		public virtual IInteractionState OnMouseMove( System.Windows.Forms.MouseEventArgs e )
		{
			return null;
		}

		public virtual IInteractionState OnMouseUp( System.Windows.Forms.MouseEventArgs e )
		{
			return null;
		}

		public virtual IInteractionState OnMouseDown( System.Windows.Forms.MouseEventArgs e )
		{
			return null;
		}

		public virtual IInteractionState OnKeyDown( System.Windows.Forms.KeyEventArgs e )
		{
			return null;
		}
	}
}
