// Stand-in of the host (IDE core) type TaskChecker: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The checks of the texts a user gives a task of the stand-in's task configuration (<see cref="TaskConfigObject"/>).</summary>
    public class TaskChecker : ITaskChecker2
    {
        static readonly Regex s_identifier = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)*$");

        /// <summary>A whole number between nMin and nMax (both included).</summary>
        public bool CheckPriority(string stPriority, int nMin, int nMax)
        {
            int nPriority;
            return int.TryParse(stPriority?.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out nPriority)
                && nPriority >= nMin && nPriority <= nMax;
        }

        /// <summary>The number of cycles the watchdog time may be exceeded: a whole number of at least 1.</summary>
        public bool CheckSensitivity(string stSensitivity)
        {
            uint nSensitivity;
            return uint.TryParse(stSensitivity?.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out nSensitivity) && nSensitivity >= 1;
        }

        /// <summary>An identifier, or identifiers joined by dots (a POU of a library or an instance's method).</summary>
        public bool CheckPOUName(string stPouName)
        {
            return stPouName != null && s_identifier.IsMatch(stPouName.Trim());
        }

        /// <summary>
        /// A whole number in a unit of time (µs, ms, s); the time in microseconds lies between nMin and nMax and is a
        /// multiple of nModulo (0: any).
        /// </summary>
        public bool CheckInterval(string stTime, string stUnit, uint nMin, uint nMax, uint nModulo)
        {
            ulong nTime;
            if (!ulong.TryParse(stTime?.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out nTime))
                return false;
            ulong nFactor;
            switch (stUnit)
            {
                case "µs": case "us": nFactor = 1; break;
                case "ms": nFactor = 1000; break;
                case "s": nFactor = 1000000; break;
                default: return false;
            }
            if (nTime > ulong.MaxValue / nFactor)
                return false;
            ulong nMicroseconds = nTime * nFactor;
            return nMicroseconds >= nMin && nMicroseconds <= nMax && (nModulo == 0 || nMicroseconds % nModulo == 0);
        }
    }
}
