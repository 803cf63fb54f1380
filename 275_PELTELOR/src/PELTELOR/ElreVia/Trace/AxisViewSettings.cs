/*
 * Holds one axis's scale mode, minimum, maximum, range and fixed-tick-spacing flag in public
 * mutable fields, filled by a constructor or copied from another instance.
 */
namespace PELTELOR.ElreVia.Trace
{
    public class AxisViewSettings
	{
        public TraceObject.EAxisScaleMode mode;
		public double dTMin,dTMax,dTRange;
        public bool bTickMarkFixedDistance;  //Hiermit kann man Festlegen, dass der Abstand von zwei Tics immer konstant ist.

        public AxisViewSettings(TraceObject.EAxisScaleMode m, double dTMin_, double dTMax_, double dTRange_, bool bTickMarkFixedDistance_)
        {
            mode = m;
            dTMin = dTMin_;
            dTMax = dTMax_;
            dTRange = dTRange_;
            bTickMarkFixedDistance = bTickMarkFixedDistance_;
        }
        

		/// <summary>
		/// Passes each field of the given instance through the main constructor, so later edits to
		/// the copy leave the source unchanged.
		/// </summary>
		public AxisViewSettings(AxisViewSettings avs) : this(avs.mode, avs.dTMin, avs.dTMax, avs.dTRange, avs.bTickMarkFixedDistance){}
	}
}
