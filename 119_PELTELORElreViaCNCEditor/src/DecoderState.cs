using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Decoder state variables for path (contour) decoding
	/// </summary>
	public class DecoderState
	{
		private bool m_bMode3D;
		private GMode m_xyzMode;
		private GMode m_ijkMode;
		private PosInfo m_vDisplCS;
		private Vector3 m_vX;
		private Vector3 m_vY;
		private Vector3 m_vN;

		/// <summary>
		/// The default is planar mode, absolute points, incremental arc centres, a zero offset and
		/// the standard axes X=(1,0,0), Y=(0,1,0), N=(0,0,1).
		/// </summary>
		public DecoderState() : this(false, GMode.ABSOLUTE, GMode.RELATIVE, new PosInfo(), new Vector3(1.0, 0.0, 0.0), 
												new Vector3(0.0, 1.0, 0.0),	new Vector3(0.0, 0.0, 1.0)) { }
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="bMode3D">true: TRAO(3D) Mode, false: TRAFacing(2D) Mode</param>
		/// <param name="xyzMode">Inits G90/G91 state</param>
		/// <param name="ijkMode">Initst G90/G91 state for IJK</param>
		/// <param name="vDisplCS">Position Offste like G54</param>
		/// <param name="vX_">3D: X axis unity vector of the initial coord system</param>
		/// <param name="vY_">3D: Y axis unity vector of the initial coord system</param>
		/// <param name="vN_">3D: The normal unity vector of the initial 3D plane = Z axis of the initial coord system </param>
		public DecoderState(bool bMode3D, GMode xyzMode, GMode ijkMode, PosInfo vDisplCS, 
												Vector3 vX_, Vector3 vY_, Vector3 vN_)
		{
			m_bMode3D = bMode3D;
			m_xyzMode = xyzMode;
			m_ijkMode = ijkMode;
			// The references are stored as given, so a caller that later changes these objects
			// also changes this state.
			m_vDisplCS = vDisplCS;
			m_vX = vX_;
			m_vY = vY_;
			m_vN = vN_;
		}
		// 3D or XYZ Modus
		public bool MODE_3D
		{
			get { return m_bMode3D; }
		}
		/// <summary>
		///  Returns the points statement mode for absolute/increment statements.
		/// </summary>
		public GMode XYZMode
		{
			get { return m_xyzMode; }
		}
		/// <summary>
		/// Returns the statement mode of the radius for absolute/ increment statements.
		/// </summary>
		public GMode IJKMode
		{
			get { return m_ijkMode; }
		}
		/// <summary>
		/// Position Offste like G54
		/// Its the difference (PosNOW - PosBefore). If X or Y contains a "use modal value" tag, use this as "prior position" in this operation. 
		/// If Z conatins a "use modal value" tag, ignore the Z offset.
		/// </summary>
		public PosInfo DisplacementCS
		{
			get { return m_vDisplCS; }
		}

		/// <summary>
		/// Nothing checks that vX, vY and vN are unit length or mutually orthogonal; callers must
		/// pass a proper right-angled frame.
		/// </summary>
		public Vector3 vX
		{
			get { return m_vX; }
		}
		public Vector3 vY
		{
			get { return m_vY; }
		}
		public Vector3 vN
		{
			get { return m_vN; }
		}
	}
}
