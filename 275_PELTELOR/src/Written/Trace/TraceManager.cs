// Written for this build: the trace manager of a device trace, as far as this part's callers use it.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// The trace manager of a device: a device trace records the device's parameters (as parameter locations) besides
    /// variables. It knows the parameters (display paths) the device offers.
    /// </summary>
    public class TraceManager
    {
        static readonly HashSet<string> s_known = new HashSet<string>();
        readonly HashSet<string> _parameters = new HashSet<string>();

        /// <summary>The display paths of the parameters the device offers.</summary>
        public IEnumerable<string> Parameters
        {
            get { return _parameters; }
        }

        public void AddParameter(string stDisplayPath)
        {
            _parameters.Add(stDisplayPath);
            lock (s_known)
                s_known.Add(stDisplayPath);
        }

        /// <summary>Whether a trace manager offers the parameter.</summary>
        internal static bool IsKnownParameter(string stDisplayPath)
        {
            lock (s_known)
                return s_known.Contains(stDisplayPath);
        }
    }
}
