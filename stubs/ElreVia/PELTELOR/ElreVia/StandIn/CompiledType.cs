// Stand-in of the host (IDE core) type CompiledType: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An elementary type of the stand-in language model.</summary>
    internal class CompiledType : ICompiledType
    {
        public CompiledType(TypeClass typeClass)
        {
            Class = typeClass;
        }

        /// <summary>A type of the class known by its name as declared (e.g. a function block type).</summary>
        public CompiledType(TypeClass typeClass, string stName)
            : this(typeClass)
        {
            _stName = stName;
        }

        readonly string _stName;

        public TypeClass Class { get; }

        /// <summary>The stand-in language model has no reference types.</summary>
        public ICompiledType DeRefType
        {
            get { return this; }
        }

        public override string ToString()
        {
            return _stName ?? TypeNames.Name(Class);
        }

        /// <summary>The stand-in's types are elementary: no base type.</summary>
        public ICompiledType BaseType
        {
            get { return null; }
        }
        /// <summary>
        /// The size of an elementary value in bytes: a STRING (of the default length, 80 characters and its end) 81, a
        /// WSTRING 162; 0 for the other classes that are no scalar.
        /// </summary>
        public int Size(IScope scope)
        {
            if (Class == TypeClass.STRING)
                return 81;
            if (Class == TypeClass.WSTRING)
                return 162;
            return TypeNames.Size(Class);
        }
    }
}
