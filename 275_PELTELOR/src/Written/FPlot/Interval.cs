// Written for this build: a closed interval of an axis of the plot library.
namespace PELTELOR.ElreVia.FPlot
{
    public struct Interval
    {
        public Interval(double dMin, double dMax)
        {
            Min = dMin;
            Max = dMax;
        }

        public double Min { get; }

        public double Max { get; }

        public double Length
        {
            get { return Max - Min; }
        }

        /// <summary>The unit interval 0..1.</summary>
        public static Interval Identity()
        {
            return new Interval(0, 1);
        }

        public override string ToString()
        {
            return Min + ".." + Max;
        }
    }
}
