// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type IECUserDefType: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A user defined type by its name, looked up from the position (the project) it was written at.</summary>
    public class IECUserDefType : IIECUserDefType
    {
        public IECUserDefType(string stName, ISourcePos pos)
        {
            Name = stName;
            Pos = pos;
        }

        public string Name { get; }

        public ISourcePos Pos { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
