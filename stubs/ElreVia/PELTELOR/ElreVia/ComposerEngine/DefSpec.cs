// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type DefSpec: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The specification of a definition: its name, whether it is required, its type.</summary>
    public class DefSpec : IDefSpec
    {
        public DefSpec(string stName, bool bRequired, IList<string> flags, IDefType type)
        {
            Name = stName;
            Required = bRequired;
            Flags = flags ?? new List<string>();
            Type = type;
        }

        public string Name { get; }

        public bool Required { get; }

        public IList<string> Flags { get; }

        public IDefType Type { get; }

        public bool IsMandatory
        {
            get { return Required; }
        }
    }
}
