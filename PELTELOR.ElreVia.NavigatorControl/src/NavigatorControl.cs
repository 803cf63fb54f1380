// Written for this build: the navigator control of 181 (its class was not shipped in the part's folder); only the
// member that 181's object node renderer calls.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>The control that holds a navigator's tree.</summary>
	public class NavigatorControl : UserControl
	{
		/// <summary>Whether the navigator shows its vertical scroll bar (the renderer then keeps the action buttons clear of it).</summary>
		internal bool IsVerticalScrollBarVisible()
		{
			return VerticalScroll.Visible;
		}
	}
}
