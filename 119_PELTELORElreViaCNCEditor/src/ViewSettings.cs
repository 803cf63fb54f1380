/*
 * Stores a camera view as user option data: position, orientation quaternion and zoom. These are
 * kept as plain double arrays for serialization, and the properties turn them back into Vector3
 * and Quaternion on each read. The orientation is normalized when read.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCEditor
{
	// the values will be stored as user option
	
	[StorageVersion("3.4.4.0")]
	[TypeGuid ("{EBA12E13-61E2-4701-9C5B-B587D9BDF24A}")]
	public class ViewSettings : GenericObject2
	{
		[StorageVersion("3.4.4.0")]
		[DefaultSerializationAttribute ("Position")]
		[DefaultDuplicationAttribute(DuplicationMethod.Clone)]
		double [] m_pos = new double[3];
		
		[StorageVersion("3.4.4.0")]
		[DefaultSerializationAttribute ("Quaternion")]
		[DefaultDuplicationAttribute(DuplicationMethod.Clone)]
		double [] m_q = new double [] { 1, 0, 0, 0 };
		
		[StorageVersion("3.4.4.0")]
		[DefaultSerializationAttribute("Zoom")]
		[DefaultDuplicationAttribute(DuplicationMethod.AssignRef)]
		double m_dZoom;
		
		#region ctor
		public ViewSettings()
		{
		}
		
		public ViewSettings(Vector3 vCameraPos, Quaternion q, double dZoom)
		{
			m_pos = A(vCameraPos);
			m_q   = Aq(q);
			m_dZoom = dZoom;
		}
		#endregion
		public Vector3 CameraPos
		{
			get { return V(m_pos); }
		}
		
		public Quaternion Orientation
		{
			get { return Q(m_q); }
		}
		
		public double Zoom
		{
			get { return m_dZoom; }
		}
		
		#region private
		/// <summary>
		/// The array needs at least three elements. A shorter one throws IndexOutOfRangeException.
		/// </summary>
		private static Vector3 V(double[] ds)
		{
			return new Vector3(ds[0], ds[1], ds[2]);
		}
		private static Quaternion Q(double[] ds)
		{
			Quaternion q = new Quaternion(ds[0],ds[1],ds[2],ds[3]);
			// A zero quaternion is returned as is to avoid dividing by zero. Otherwise stored
			// {2,0,0,0} has length 2 and reads back as {1,0,0,0}.
			if (q.Length() == 0)
				return q;
			return q / q.Length();
		}
		
		private static double[] A(Vector3 v)
		{
			return new double[]{v.X, v.Y, v.Z};
		}
		private static double[] Aq(Quaternion q)
		{
			return new double[] {q.A, q.B, q.C, q.D};
		}
		#endregion
	}
}
