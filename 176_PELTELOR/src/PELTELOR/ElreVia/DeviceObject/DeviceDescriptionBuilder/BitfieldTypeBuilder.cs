/*
 * Builds a BitfieldType entry in the shared Types section. The constructor checks the name and the
 * base type, then appends the element to Types. It records the name in TypeNames, which struct and
 * enum types also check, so no later type can reuse it. Components are added afterwards through
 * AddComponent, which passes the call to a helper bound to this builder.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class BitfieldTypeBuilder : BuilderBase, IBuilderBitfieldType
    {
        AddComponentHelper _addComponentHelper;
        

        public BitfieldTypeBuilder(BuilderContext context, string stName, string stBaseType) : base(context)
        {
            if (!_context.IsIdentifierSyntaxOk(stName, false, false, false))
            {
                throw new ApplicationException("stName is not a correct IEC Identifier");
            }
            // TypeNames is shared by every type builder, so this check also rejects a name already
            // taken by a struct or enum type.
            if (_context.TypeNames.ContainsKey(stName))
            {
                throw new ApplicationException("stName has to be unique according stTypeNamespace");
            }
            // A bare name gets the type namespace prefix. With the default namespace, "BYTE"
            // becomes "localTypes:BYTE"; write "std:BYTE" to mean the standard type.
            stBaseType = _context.MakeTypeName(stBaseType);
            if (!_context.IsTypeSyntaxOk(stBaseType))
            {
                throw new ApplicationException("stBaseType is not a correct Type");
            }

            _xmlElement = new NodeBuilder("BitfieldType");
            _xmlElement.AddStringAttribute("name", stName);
            _xmlElement.AddStringAttribute("basetype", stBaseType);
            _context.Types.AppendChild(_xmlElement);
            _context.TypeNames.Add(stName, null);

            _addComponentHelper = new AddComponentHelper(this);                        
        }

        public IBuilderComponent AddComponent(string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName)
        {
            return _addComponentHelper.AddComponent(stIdentifier, stType, defaultValue, visibleName);
        }
    }
}
