/*
 * Utility matches parameters by Index and SubIndex; new SDOs take SdoName and Size.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis {
	public class SDOIdentifier {
			public string SdoName { get; set; }
			public ushort Index { get; set; }
			public byte SubIndex { get; set; }
			public byte Size { get; set; }
	}
}
