namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>Internal projection interface, providing camera/screen conversion and the Zoom and FocalDist properties.</summary>
	interface IProj {
		/// <summary>
		/// Camera coordinates map to one screen point, but a screen point maps back to a line of
		/// possible camera points.
		/// </summary>
		Vector2 Cam2Screen(Vector3 v_cam);
		Line3 Screen2Cam(Vector2 v_scr);
		double Zoom { get; set; }
		double FocalDist { get; set; }
	}
}
