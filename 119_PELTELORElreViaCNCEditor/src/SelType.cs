namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>Types of points that may be selected in a cnc editor.</summary>
	public enum SelType {
		/// <summary>
		/// Starts at 1, so the default value 0 matches no selection type.
		/// </summary>
		OBJECT=1, DESTPOS, MIDPOINT, TANGENTSTART, TANGENTDEST, HPOINT
	}
}
