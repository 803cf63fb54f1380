/*
 * Defines an enumeration in the Types section. The constructor sets a default base type, checks
 * and registers the name, and appends an EnumType element. Each AddEnum call checks that the
 * member identifier is unique within this type, appends a new EnumBuilder's element, and returns
 * that builder so the caller can add a description.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class EnumTypeBuilder : BuilderBase, IBuilderEnumType
    {
        /// <summary>
        /// Used as a set of member identifiers for this enum only; the same identifier may appear
        /// in another enum type.
        /// </summary>
        private LSortedList<string, object> _memberNames;

        public EnumTypeBuilder(BuilderContext context, string stName, string stBaseType) : base(context)
        {
            // A null or empty base type becomes "std:INT".
            if (stBaseType == null || stBaseType == "")
            {
                stBaseType = "std:INT";
            }
            if (stName == null || stName == "")
            {
                throw new System.ArgumentNullException("stName");
            }
            if (!_context.IsIdentifierSyntaxOk(stName, false, false, false))
            {
                throw new ApplicationException("stName is not a correct IEC Identifier");
            }
            // Type names share one table with struct and bitfield types.
            if (_context.TypeNames.ContainsKey(stName))
            {
                throw new ApplicationException("stName has to be unique according stTypeNamespace");
            }
            stBaseType = _context.MakeTypeName(stBaseType);
            if (!_context.IsTypeSyntaxOk(stBaseType))
            {
                throw new ApplicationException("stBaseType is not a correct Type");
            }

            _xmlElement = new NodeBuilder("EnumType");
            _xmlElement.AddStringAttribute("name", stName);
            _xmlElement.AddStringAttribute("basetype", stBaseType);
            _context.Types.AppendChild(_xmlElement);
            _context.TypeNames.Add(stName, null);

            _memberNames = new LSortedList<string, object>();
        }
        
        /// <summary>
        /// The identifier is checked before the EnumBuilder is created, so a rejected call leaves
        /// nothing behind. It is recorded only after the element has been appended.
        /// </summary>
        public IBuilderEnum AddEnum(string stIdentifier, IBuilderValueType valueType, IBuilderStringRef visibleName)
        {
            if (!_context.IsIdentifierSyntaxOk(stIdentifier, false, false, false))
            {
                throw new ApplicationException("stIdentifier is not a correct IEC Identifier");
            }
            if (_memberNames.ContainsKey(stIdentifier))
            {
                throw new ApplicationException("stIdentifier has to be unique according te EnumType");
            }

            EnumBuilder enumBuilder = new EnumBuilder(_context, stIdentifier, valueType, visibleName);
            _xmlElement.AppendChild(enumBuilder.Value);
            _memberNames.Add(stIdentifier, null);

            return enumBuilder;
        }
    }
}
