// Written for this build: the EtherCAT plug-in's distributed clock settings of a slave (the modes its description offers,
// read by XMLFileHelper, shown and applied by the slave page) and the cycle factors of the sync signals.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>A distributed clock mode of a slave (from the description's Dc/OpMode).</summary>
    public class DistributedClockItem
    {
        public string stName = string.Empty;
        public string stDescription = string.Empty;
        public bool bDCEnabled;
        public bool bSync0Enabled;
        public bool bSync1Enabled;
        public byte byCyclicUnitControl;
        /// <summary>The cycle time of sync 0 (0: the cycle factor gives it).</summary>
        public int iSync0Factor;
        public int iCycleTimeSync0Factor;
        public bool bSync0FactorSpecified;
        public int iSync1Factor;
        public int iCycleTimeSync1Factor;
        public bool bSync1FactorSpecified;
        public int iShiftTimeSync0;
        public int iShiftTimeSync0Factor;
        public bool bShiftTime0FactorSpecified;
        public bool bShiftTimeSync0InputBase;
        public int iShiftTimeSync1;
        public int iShiftTimeSync1Factor;
        public bool bShiftTime1FactorSpecified;
        /// <summary>The sync managers that run synchronously in this mode, with their PDOs.</summary>
        public List<DistributedClockSm> liSm = new List<DistributedClockSm>();
    }

    /// <summary>A sync manager of a distributed clock mode.</summary>
    public class DistributedClockSm
    {
        public int iNumber;
        public List<DistributedClockSmPdo> liSmPdo = new List<DistributedClockSmPdo>();
    }

    /// <summary>A PDO of a sync manager of a distributed clock mode, with its oversampling.</summary>
    public class DistributedClockSmPdo
    {
        public int iPdo;
        /// <summary>The oversampling factor (-1: the PDO's own index only).</summary>
        public int iPdoOsFac = -1;
        public int iPdoOsMin;
        public int iPdoOsMax;
    }

    /// <summary>
    /// A cycle factor of a sync signal: a multiple of the master's cycle ("x 4", factor 4) or a part of it ("/ 4", factor -4).
    /// Factors are equal when their values are; they sort from the longest cycle to the shortest.
    /// </summary>
    public class DistributedClockFactor : IComparable<DistributedClockFactor>
    {
        public DistributedClockFactor(int iFactor, string stDescription)
        {
            Factor = iFactor;
            Description = stDescription;
        }

        public int Factor { get; }

        public string Description { get; }

        /// <summary>The cycle this factor gives, in master cycles.</summary>
        public double Multiplier
        {
            get { return Factor >= 0 ? Factor : 1.0 / -Factor; }
        }

        public int CompareTo(DistributedClockFactor other)
        {
            if (other == null)
                return -1;
            int nCompare = other.Multiplier.CompareTo(Multiplier);
            return nCompare != 0 ? nCompare : other.Factor.CompareTo(Factor);
        }

        public override bool Equals(object obj)
        {
            return obj is DistributedClockFactor other && other.Factor == Factor;
        }

        public override int GetHashCode()
        {
            return Factor;
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
