// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type MDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A module declaration as read (<see cref="MDeclReader"/>): its header and sections.</summary>
    public class MDecl : IMDecl
    {
        public MDecl(DeclSyn declSyn)
        {
            DeclSyn = declSyn;
        }

        public IDeclSyn DeclSyn { get; }

        public List<Sec> SectionList { get; } = new List<Sec>();

        public IEnumerable<ISec> Sections
        {
            get { return SectionList; }
        }

        /// <summary>The name of the implementing function block as written; null when none.</summary>
        public string ImplementedByName { get; set; }

        /// <summary>The implementing function block (found when the declaration is analysed); null when none is found.</summary>
        public IDecl ImplementedBy { get; set; }

        /// <summary>The stand-in reads no IMPORTS: null.</summary>
        public IMDecl Imports
        {
            get { return null; }
        }
    }
}
