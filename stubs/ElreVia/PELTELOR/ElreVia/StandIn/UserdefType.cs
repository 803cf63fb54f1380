// Stand-in of the host (IDE core): a user type named in a declaration of the stand-in's precompiler; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A type declared by the user (structure, function block, ...), known by its name; its layout is not known here (-1).</summary>
    internal class UserdefType : ICompiledType, IUserdefType2
    {
        public UserdefType(string stName)
        {
            Name = stName;
            NameExpression = new VariableExpression(stName);
        }

        public string Name { get; }

        public TypeClass Class
        {
            get { return TypeClass.UserDefined; }
        }

        public IExpression NameExpression { get; }

        /// <summary>The stand-in numbers no signatures.</summary>
        public int SignatureId
        {
            get { return -1; }
        }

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
            return -1;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
