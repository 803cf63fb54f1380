// Stand-in of the host (IDE core): a declared subrange type of the stand-in's precompiler; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>INT (l..u): a value of its base type.</summary>
    internal class SubrangeType : ICompiledType, ISubrangeType2
    {
        readonly string _stText;

        public SubrangeType(ICompiledType baseType, string stText)
        {
            BaseType = baseType;
            _stText = stText;
        }

        public TypeClass Class
        {
            get { return TypeClass.Subrange; }
        }

        public ICompiledType BaseType { get; }

        IType ISubrangeType2.BaseType
        {
            get { return BaseType; }
        }

        public ICompiledType DeRefType
        {
            get { return this; }
        }

        public int Size(IScope scope)
        {
            return BaseType.Size(scope);
        }

        public override string ToString()
        {
            return _stText;
        }
    }
}
