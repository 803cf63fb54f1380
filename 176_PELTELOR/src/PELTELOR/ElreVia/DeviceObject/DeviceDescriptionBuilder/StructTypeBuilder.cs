/*
 * Defines a structure type in the Types section. The constructor checks the name, appends a
 * StructType element with no base type, and registers the name in the table shared with other
 * types. Components are then added through a helper bound to this builder.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class StructTypeBuilder : BuilderBase, IBuilderStructType
    {
        AddComponentHelper _addComponentHelper;

        public StructTypeBuilder(BuilderContext context, string stName) : base(context)
        {
            if (!_context.IsIdentifierSyntaxOk(stName, false, false, false))
            {
                throw new ApplicationException("stName is not a correct IEC Identifier");
            }
            // The same table is checked by enum and bitfield types, so all of them share one
            // namespace.
            if (_context.TypeNames.ContainsKey(stName))
            {
                throw new ApplicationException("stName has to be unique according stTypeNamespace");
            }

            _xmlElement = new NodeBuilder("StructType");
            _xmlElement.AddStringAttribute("name", stName);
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
