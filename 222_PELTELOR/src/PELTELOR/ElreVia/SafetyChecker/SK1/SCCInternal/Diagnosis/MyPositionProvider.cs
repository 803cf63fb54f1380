/*
 * Position providers hold the SCCOutputPosition that reported messages point to. PositionProvider
 * takes one directly or copies another provider's PPosition once at construction;
 * ObjGenericPosition builds one from an object's containing project and object plus an optional
 * position.
 */
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis {
	[ConditionalActivateMessages("AP.Safety")]
	internal class PositionProvider : IPositionProvider {

		SCCOutputPosition _p;

		internal PositionProvider(SCCOutputPosition p) {
			_p = p;
		}

		internal PositionProvider(IPositionProvider pp) {
			_p = pp.PPosition;
		}

		#region IPositionProvider Members

		public SCCOutputPosition PPosition {
			get { return _p; }
		}

		#endregion

	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class ObjGenericPosition : PositionProvider {

		/// <summary>
		/// Without a position argument, -1 is passed as the position.
		/// </summary>
		internal ObjGenericPosition(CodeObjectPositions copo)
			: base(new SCCOutputPosition(copo.ContainingProject, copo.ContainingObject, -1)) {
		}

		internal ObjGenericPosition(CodeObjectPositions copo, long pos)
			: base(new SCCOutputPosition(copo.ContainingProject, copo.ContainingObject, pos)) {
		}

	}
}
