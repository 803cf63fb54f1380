// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type IECPointerType: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>POINTER TO a type.</summary>
    public class IECPointerType : IIECPointerType
    {
        public IECPointerType(IIECType baseType)
        {
            Base = baseType;
        }

        public IIECType Base { get; }

        public string Name
        {
            get { return "POINTER TO " + Base.Name; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
