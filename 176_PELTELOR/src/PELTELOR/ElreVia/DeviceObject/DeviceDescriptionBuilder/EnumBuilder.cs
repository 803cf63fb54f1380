/*
 * Builds one Enum member for EnumTypeBuilder. The element holds the identifier attribute, a copy
 * of the given value renamed to Value, and a VisibleName string reference. A Description can be
 * added later through the helper.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    //member class for IBuilderEnumType
    internal class EnumBuilder : BuilderBase, IBuilderEnum
    {

        SetDescriptionHelper _setDescriptionHelper;

        public EnumBuilder(BuilderContext context, string stIdentifier, IBuilderValueType valueType, IBuilderStringRef visibleName) : base(context)
        {
            if (!_context.IsIdentifierSyntaxOk(stIdentifier, false, false, false))
            {
                throw new ApplicationException("stIdentifier is not a correct IEC Identifier");
            }

            _xmlElement = new NodeBuilder("Enum");
            _xmlElement.AddStringAttribute("identifier", stIdentifier);
            
            ValueTypeBuilder valueObject = (ValueTypeBuilder)valueType;
            // Cloning under the name "Value" leaves the source node unchanged. Locking afterwards
            // stops the value builder from being changed again.
            NodeBuilder value = valueObject.Value.CloneNode("Value");
            valueObject.SetLock();
            _xmlElement.AppendChild(value);

            AddStringRef(_xmlElement, "VisibleName", visibleName);

            _setDescriptionHelper = new SetDescriptionHelper(this);
        }

        public void SetDescription(IBuilderStringRef description)
        {
            _setDescriptionHelper.SetDescription(description);
        }
    }
}
