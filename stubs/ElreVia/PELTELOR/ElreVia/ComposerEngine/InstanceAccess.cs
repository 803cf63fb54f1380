// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type InstanceAccess: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>An access to a variable of a function block instance: its components (a, b[1], c) as written.</summary>
    public class InstanceAccess : IInstanceAccess
    {
        public InstanceAccess(IEnumerable<string> components)
        {
            Components = components.ToList().AsReadOnly();
        }

        /// <summary>The components, each with its index brackets as written.</summary>
        public IList<string> Components { get; }

        /// <summary>The variable names of the components (without index brackets).</summary>
        public IEnumerable<string> Names
        {
            get { return Components.Select(c => c.IndexOf('[') < 0 ? c : c.Substring(0, c.IndexOf('['))); }
        }

        public override string ToString()
        {
            return string.Join(".", Components);
        }
    }
}
