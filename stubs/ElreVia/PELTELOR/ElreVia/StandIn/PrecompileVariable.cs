// Stand-in of the host (IDE core): a variable of the stand-in's precompiled model; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A variable declared in a POU's textual declaration, numbered within its signature.</summary>
    internal class PrecompileVariable : IVariable5, IVariable4, IVariable3, PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IVariable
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

        /// <summary>The id of the variable in its signature: its precompile id.</summary>
        public int Id
        {
            get { return PrecompileId; }
        }

        /// <summary>The stand-in's precompiler reads no properties: a variable is never one.</summary>
        public bool IsProperty
        {
            get { return false; }
        }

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

        /// <summary>An elementary type by its class; any other (strings, arrays, pointers, user types) as declared.</summary>
        public IType Type
        {
            get
            {
                TypeClass typeClass;
                if (TypeNames.TryGetClass(TypeName, out typeClass))
                    return new CompiledType(typeClass);
                return DeclaredTypes.Parse(TypeName);
            }
        }

        /// <summary>The type as declared: a user-defined type (e.g. a function block) keeps its name (ToString).</summary>
        public IType OriginalType
        {
            get
            {
                TypeClass typeClass;
                return TypeNames.TryGetClass(TypeName, out typeClass) ? Type : new CompiledType(TypeClass.Userdef, TypeName);
            }
        }

        public string Comment { get; }

        /// <summary>The stand-in precompiler keeps the initial value as text only: no expression.</summary>
        public IExpression Initial
        {
            get { return null; }
        }

        /// <summary>The stand-in precompiler keeps the address as text only (<see cref="AddressText"/>): no expression.</summary>
        public IDirectVariable Address
        {
            get { return null; }
        }

        readonly List<KeyValuePair<string, string>> _attributes = new List<KeyValuePair<string, string>>();

        /// <summary>The initial value as written (null when none is given).</summary>
        internal string InitialText { get; set; }

        /// <summary>The attributes of the declaration ({attribute 'name' := 'value'} before it) and those added since.</summary>
        /// <summary>Messages about the variable name the signature's object (Guid.Empty).</summary>
        public Guid MessageGuid
        {
            get { return Guid.Empty; }
        }

        /// <summary>Where the variable is named in the structured text of the POU with that precompile id.</summary>
        public ICrossReference[] GetCrossReference(int nPrecompileId)
        {
            return CodeCrossReferences.Find(nPrecompileId, e => e.PrecompileVariableId == PrecompileId);
        }

        public bool HasAttribute(string stAttribute)
        {
            return _attributes.Any(a => string.Equals(a.Key, stAttribute, StringComparison.OrdinalIgnoreCase));
        }

        public string GetAttributeValue(string stAttribute)
        {
            return _attributes.FirstOrDefault(a => string.Equals(a.Key, stAttribute, StringComparison.OrdinalIgnoreCase)).Value;
        }

        /// <summary>Sets the attribute (a new value replaces the old one).</summary>
        public void AddAttribute(string stAttribute, string stValue)
        {
            _attributes.RemoveAll(a => string.Equals(a.Key, stAttribute, StringComparison.OrdinalIgnoreCase));
            _attributes.Add(new KeyValuePair<string, string>(stAttribute, stValue));
        }

        public string[] Attributes
        {
            get { return _attributes.Select(a => a.Key).ToArray(); }
        }

        /// <summary>Where the name stands: the line id and offset in the declaration's text document when it has one, else the offset in the text.</summary>
        internal ISourcePosition Position { get; set; }

        public ISourcePosition SourcePosition
        {
            get { return Position ?? new SourcePosition(0, Guid.Empty, DeclarationOffset, 0, (short)OrgName.Length); }
        }
        public ICompiledType CompiledType
        {
            get { return (ICompiledType)Type; }
        }

        /// <summary>The precompiled model lays out no data: null.</summary>
        public IDataLocation DataLocation
        {
            get { return null; }
        }
    }
}
