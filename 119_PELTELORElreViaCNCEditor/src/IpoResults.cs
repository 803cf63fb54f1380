/*
 * Steps an interpolator over a geometry queue and exposes each interpolation cycle as an IpoOut.
 * Each enumeration builds a fresh pipeline: a source over the queue, the configured filters plus a
 * counting stage, and an interpolator connected to the last stage. In each outer pass the source
 * and every filter run once. The interpolator then runs while the last stage's output queue is
 * full, or while it still holds entries at end of list. NumGeoInfos reports the counter totals of
 * completed enumerations.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor {
	class IpoUtils {
		public static IpoResults Enu(IFBAccess acc, IEnumerable<IGeoInfo> queue, IEnumerable<IFBConfigData> cfgs, int iQueueCapacity, long lIPOTimeMikros,
			IpoVelocityMode velMode, double dJerkMax)
		{
			return new IpoResults(acc, queue, cfgs, iQueueCapacity, lIPOTimeMikros, velMode, dJerkMax);
		}
	}

	/// <summary>
	/// Snapshot of one interpolator cycle; len holds the interpolator's WayPos and srcLine its
	/// current source line.
	/// </summary>
	struct IpoOut {
		public IPosData setPos;
		public IpoStatus status;
		public double velocity;
		public IVector3 tangent;
		public double len;
		public int srcLine;

		public IpoOut(IPosData sP, IpoStatus s, double dVel, IVector3 vTangent, double dLen, int iSrcLine) {
			setPos		= sP;
			status		= s;
			velocity = dVel;
			tangent	= vTangent;
			len			= dLen;
			srcLine	= iSrcLine;
		}
	}

	class IpoResults : IEnumerable<IpoOut> {
		private IFBAccess m_acc; // Kapselung, z.B. IFB2
		private IEnumerable<IGeoInfo> m_queue;
		private IEnumerable<IFBConfigData> m_cfgs;
		private int m_iQueueCapacity;
		private long m_lIPOTimeMikros;
		private IpoVelocityMode m_velMode;
		private double m_dJerkMax;
		int m_numGeoInfos;

		public IpoResults(IFBAccess acc, IEnumerable<IGeoInfo> queue, IEnumerable<IFBConfigData> cfgs, int iQueueCapacity, long lIPOTimeMikros,
			IpoVelocityMode velMode, double dJerkMax)
		{
			m_acc = acc; m_queue = queue; m_cfgs = cfgs; m_iQueueCapacity = iQueueCapacity; m_lIPOTimeMikros = lIPOTimeMikros;
			m_velMode = velMode; m_dJerkMax = dJerkMax;
			m_numGeoInfos = 0;
		}

		public IEnumerator<IpoOut> GetEnumerator() {
			var source = m_acc.CreateSource(Fun.Map<IGeoInfo, IGeoData>(Fun.Id<IGeoInfo>, m_queue), m_iQueueCapacity);
			var counter = m_acc.CreateCounter(m_iQueueCapacity);
			var fFilters = CreateFilters(m_cfgs, m_acc.Factory, m_iQueueCapacity, counter);

			// The jerk limit reaches the interpolator only when the access object also implements
			// IFBAccess2; otherwise dJerkMax is ignored.
			var acc2 = m_acc as IFBAccess2;
			IFBInterpolator ipo;
			if(acc2 != null) {
				ipo = acc2.CreateInterpolator2(m_lIPOTimeMikros, m_velMode, m_dJerkMax);
			}
			else {
				ipo = m_acc.CreateInterpolator(m_lIPOTimeMikros, m_velMode);
			}
			{
				// Each stage connects to the one before it, so data flows from the source through
				// the filters in list order (counter included) into the interpolator.
				IFBProducer consumer = source;
				foreach(IFBFilter filter in fFilters) {
					filter.Connect(consumer);
					consumer = filter;
				}
				ipo.Connect(consumer);
			}
			while(! ipo.Done()) {
				source.Run();
				IFBProducer producer = source;
				foreach(IFBFilter filter in fFilters) {
					filter.Run();
					producer = filter;
				}
				IOutQueue queue = producer.GetOutQueue();
				// Yields one IpoOut per interpolator step while the final queue is full, or at end
				// of list while it still has entries.
				while(queue.Full || (queue.EndOfList && queue.Count > 0)) {
					ipo.Run();
					yield return new IpoOut(ipo.SetPosition, ipo.Status, ipo.Velocity, ipo.Tangent, ipo.WayPos, ipo.CurrentSourceLine);
				}
			}
			// Reached only when the caller enumerates to the end; an abandoned foreach adds
			// nothing. Totals add up across full enumerations.
			m_numGeoInfos += counter.NumGeoInfos;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		public int NumGeoInfos {
			get { return m_numGeoInfos; }
		}

		private static List<IFBFilter> CreateFilters(IEnumerable<IFBConfigData> cfgs, IFBFactory fac, int iQueueCapacity, IFBFilter counter) {
			List<IFBFilter> ret = new List<IFBFilter>();
			foreach(IFBConfigData cfg in cfgs) {
				IFBFilter filter = fac.Create(iQueueCapacity, cfg);
				if(filter != null) {
					ret.Add(filter);
				}
			}
			// Places the counter just before the last filter: [A,B,C] becomes [A,B,counter,C], [A]
			// becomes [counter,A], and with no filters the list is just [counter].
			ret.Insert(ret.Count == 0 ? 0 : ret.Count - 1, counter);
			return ret;
		}
	}
}
