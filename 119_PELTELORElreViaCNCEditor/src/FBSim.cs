/*
 * Runs a simulator created by the access object over a geometry queue and wraps each IGeoData it
 * returns in a GeoInfo; every queue element must also implement IGeoData, because Cast throws on
 * any that does not.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor {
	static class FBSim {
		public static IEnumerable<IGeoInfo> Run(IFBAccess acc, IEnumerable<IFBConfigData> fbCfg, int iQueueCapacity, IPosData piStartPosition, IEnumerable<IGeoInfo> queue) {
			var sim = acc.CreateSimulator();
			sim.Init(fbCfg, iQueueCapacity, piStartPosition, queue.Cast<IGeoData>(), acc.Factory);
			return Fun.Map<IGeoData, IGeoInfo>(gd => new GeoInfo(gd), sim.Run());
		}
	}
}
