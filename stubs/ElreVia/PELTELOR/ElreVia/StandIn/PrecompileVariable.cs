// Stand-in of the host (IDE core): a variable of the stand-in's precompiled model; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A variable declared in a POU's textual declaration, numbered within its signature.</summary>
    internal class PrecompileVariable : IVariable4
    {
        readonly VarFlag _flags;

        public PrecompileVariable(int nPrecompileId, string stName, VarFlag flags, string stTypeName, string stAddress, string stComment, int nDeclarationOffset)
        {
            PrecompileId = nPrecompileId;
            OrgName = stName;
            _flags = flags;
            TypeName = stTypeName;
            AddressText = stAddress;
            Comment = stComment;
            DeclarationOffset = nDeclarationOffset;
        }

        public int PrecompileId { get; }

        public string OrgName { get; }

        public string Name
        {
            get { return OrgName.ToUpperInvariant(); }
        }

        /// <summary>The type as declared (e.g. INT, MyFB, ARRAY [0..2] OF BOOL).</summary>
        internal string TypeName { get; }

        /// <summary>The direct address of an AT declaration (e.g. %IX0.0), else null.</summary>
        internal string AddressText { get; }

        /// <summary>Where the name stands in the declaration text.</summary>
        internal int DeclarationOffset { get; }

        public bool GetFlag(VarFlag flag)
        {
            return (_flags & flag) != 0;
        }

        public bool HasFlag(VarFlag flag)
        {
            return GetFlag(flag);
        }

        public IType Type
        {
            get
            {
                TypeClass typeClass;
                return new CompiledType(TypeNames.TryGetClass(TypeName, out typeClass) ? typeClass : TypeClass.Userdef);
            }
        }

        public IType OriginalType
        {
            get { return Type; }
        }

        public string Comment { get; }

        /// <summary>The stand-in precompiler keeps the initial value as text only: no expression.</summary>
        public IExpression Initial
        {
            get { return null; }
        }

        /// <summary>The stand-in precompiler keeps the address as text only (<see cref="AddressText"/>): no expression.</summary>
        public IExpression Address
        {
            get { return null; }
        }

        /// <summary>The stand-in precompiler reads no attributes.</summary>
        public bool HasAttribute(string stAttribute)
        {
            return false;
        }

        public string GetAttributeValue(string stAttribute)
        {
            return null;
        }
    }
}
