namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>Projection mode (parallel or central/perspective projection).</summary>
	public enum ProjectionMode {
		/// <summary>
		/// Parallel keeps sizes independent of depth; Perspective makes them shrink with distance.
		/// </summary>
		Parallel, Perspective
	}

	/// <summary>Projection interface.</summary>
	public interface IProjection {
		/// <summary>
		/// Current projection mode, as defined by ProjectionMode.
		/// </summary>
		ProjectionMode Mode { get; set; }
		Vector3 LineOfSight { get; }
		Quaternion CameraOrientation { get; }
		double ProjectionFactor { get; set; }
		System.Drawing.Size ScreenSize { get; set; }
		Vector3 Position { get; set; }
		
		/// <summary>
		/// Sets the camera orientation directly, rather than turning it relative to where it is
		/// now.
		/// </summary>
		void SetOrientation(Quaternion q);
		/// <summary>
		/// Adjusts the view so the given box fits the screen.
		/// </summary>
		void ZoomToBox(BBox b);
		/// <summary>
		/// Projects a world point to screen coordinates.
		/// </summary>
		Vector2 Apply(double x, double y, double z);
		Vector2 Apply(PELTELOR.ElreVia.CNCFBInstance.IVector3 v_W);
		/// <summary>Calculates the image of a point on the screen in the world.</summary>
		Line3 Inverse(double projX, double projY);
		/// <summary>Turn camera around a global axis.</summary>
		/// <param name="u">Unit vector to turn around.</param>
		/// <param name="a_rad">Angle to turn around (in radians).</param>
		void Turn(Vector3 u, double a_rad);
		/// <summary>Turn camera around a point and a local axis.</summary>
		/// <param name="c_W">Center of turn (world coordinates).</param>
		/// <param name="u_cam">Unit vector to turn around (camera coordinates).</param>
		/// <param name="a_rad">Angle to turn around (in radians).</param>
		void Turn(Vector3 c_W, Vector3 u_cam, double a_rad);
		/// <summary>
		/// Changes the zoom by d.
		/// </summary>
		void Zoom(double d);
		/// <summary>
		/// Moves the camera by a vector in camera coordinates.
		/// </summary>
		void Move(Vector3 v_cam);
		/// <summary>
		/// Whether the world point lands inside the visible view.
		/// </summary>
		bool IsVisible(Vector3 v_W);
	}
}
