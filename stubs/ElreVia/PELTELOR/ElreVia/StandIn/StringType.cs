// Stand-in of the host (IDE core): a declared STRING or WSTRING type of the stand-in's precompiler; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>STRING(n) / WSTRING(n): n characters and the terminating one (n = 80 when no length is given).</summary>
    internal class StringType : ICompiledType, IStringType, IWStringType
    {
        readonly bool _bWide;

        public StringType(bool bWide, IExpression length)
        {
            _bWide = bWide;
            LengthExpression = length;
        }

        public TypeClass Class
        {
            get { return _bWide ? TypeClass.WSTRING : TypeClass.STRING; }
        }

        public IExpression LengthExpression { get; }

        public ICompiledType DeRefType
        {
            get { return this; }
        }

        public ICompiledType BaseType
        {
            get { return null; }
        }

        public int Size(IScope scope)
        {
            long? nLength = LengthExpression == null ? 80 : DeclaredTypes.Value(LengthExpression);
            if (nLength == null)
                return -1;
            return (int)((nLength.Value + 1) * (_bWide ? 2 : 1));
        }

        public override string ToString()
        {
            string stName = _bWide ? "WSTRING" : "STRING";
            return LengthExpression == null ? stName : stName + "(" + LengthExpression + ")";
        }
    }
}
