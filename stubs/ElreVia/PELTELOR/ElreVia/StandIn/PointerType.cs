// Stand-in of the host (IDE core): a declared POINTER TO / REFERENCE TO type of the stand-in's precompiler; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>POINTER TO base or REFERENCE TO base: an address of 8 bytes.</summary>
    internal class PointerType : ICompiledType, IPointerType, IReferenceType
    {
        readonly bool _bReference;
        readonly string _stText;

        public PointerType(bool bReference, ICompiledType baseType, string stText)
        {
            _bReference = bReference;
            Base = baseType;
            _stText = stText;
        }

        public TypeClass Class
        {
            get { return _bReference ? TypeClass.Reference : TypeClass.POINTER; }
        }

        public IType Base { get; }

        /// <summary>A reference stands for the type it refers to; a pointer is a value of its own.</summary>
        public ICompiledType DeRefType
        {
            get { return _bReference ? (ICompiledType)Base : this; }
        }

        public ICompiledType BaseType
        {
            get { return (ICompiledType)Base; }
        }

        public int Size(IScope scope)
        {
            return 8;
        }

        public override string ToString()
        {
            return _stText;
        }
    }
}
