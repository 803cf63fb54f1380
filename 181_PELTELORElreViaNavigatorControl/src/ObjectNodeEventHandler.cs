namespace PELTELOR.ElreVia.NavigatorControl
{
	using System;

	/// <summary>
	/// Delegate type used for events concerning a node belonging to an object.
	/// </summary>
	public delegate void ObjectNodeEventHandler(object sender, ObjectNodeEventArgs e);
}
