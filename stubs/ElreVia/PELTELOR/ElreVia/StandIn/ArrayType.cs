// Stand-in of the host (IDE core): a declared array type of the stand-in's precompiler; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>ARRAY [l..u, ...] OF base; its size is the elements' (-1 when a bound or the base has none).</summary>
    internal class ArrayType : ICompiledType, IArrayType
    {
        readonly string _stText;

        public ArrayType(IArrayDimension[] dimensions, ICompiledType baseType, string stText)
        {
            Dimensions = dimensions;
            Base = baseType;
            _stText = stText;
        }

        public TypeClass Class
        {
            get { return TypeClass.Array; }
        }

        public IArrayDimension[] Dimensions { get; }

        public IType Base { get; }

        public ICompiledType DeRefType
        {
            get { return this; }
        }

        public ICompiledType BaseType
        {
            get { return (ICompiledType)Base; }
        }

        public int Size(IScope scope)
        {
            int nBase = BaseType.Size(scope);
            if (nBase < 0)
                return -1;
            long nCount = 1;
            foreach (IArrayDimension dimension in Dimensions)
            {
                long? nLower = DeclaredTypes.Value(dimension.LowerBorder);
                long? nUpper = DeclaredTypes.Value(dimension.UpperBorder);
                if (nLower == null || nUpper == null)
                    return -1;
                nCount *= nUpper.Value - nLower.Value + 1;
            }
            return (int)(nCount * nBase);
        }

        public override string ToString()
        {
            return _stText;
        }
    }
}
