/*
 * Builds one Component element of a struct or bitfield type. The constructor checks the identifier
 * and the type, attaches a Default value and a VisibleName string reference, and then makes helper
 * objects for description, unit, filter flags and custom entries. The public setters pass their
 * calls to those helpers. Online and offline access are written directly as attributes, and each
 * may be set once.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class ComponentBuilder : BuilderBase, IBuilderComponent2
    {
        /// <summary>
        /// The child element names given to the base constructor. VisibleName is inserted by this
        /// class through InsertChild, and the others go through the helpers.
        /// </summary>
        private static string[] s_childNames = { "VisibleName", "Unit", "Description", "FilterFlags", "Custom" };
        private SetFilterHelper _setFilterHelper;
        private SetUnitHelper _setUnitHelper;
        private SetDescriptionHelper _setDescriptionHelper;
        private CustomTypeHelper _customTypeHelper;

        public ComponentBuilder(BuilderContext context, string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName) : base(context, s_childNames)
        {
            if (!_context.IsIdentifierSyntaxOk(stIdentifier, false, false, false))
            {
                throw new ApplicationException("stIdentifier is not a correct IEC Identifier");
            }
            stType = _context.MakeTypeName(stType);
            if (!_context.IsTypeSyntaxOk(stType))
            {
                throw new ApplicationException("stBaseType is not a correct Type");
            }            

            // Without a caller value, a ValueTypeBuilder for the same type provides an empty
            // Default element.
            if (defaultValue == null)
            {
                defaultValue = new ValueTypeBuilder(_context, stType);
            }
            
            _xmlElement = new NodeBuilder("Component");
            _xmlElement.AddStringAttribute("identifier", stIdentifier);
            _xmlElement.AddStringAttribute("type", stType);

            // The cast needs the concrete ValueTypeBuilder; any other IBuilderValueType causes an
            // InvalidCastException. The value node is attached directly, not cloned.
            ValueTypeBuilder valueObject = (ValueTypeBuilder)defaultValue;
            _xmlElement.AppendChild(valueObject.Value);
            // Locking stops any later SetDefaultValue or AddElementValue on this value builder,
            // because its node now belongs to the component.
            valueObject.SetLock();
            
            NodeBuilder visiblenameNode = AddStringRef(null, "VisibleName", visibleName);
            InsertChild(visiblenameNode);

            _setFilterHelper = new SetFilterHelper(this);
            _setUnitHelper = new SetUnitHelper(this);
            _setDescriptionHelper = new SetDescriptionHelper(this);
            _customTypeHelper = new CustomTypeHelper(this);
        }

        public void SetDescription(IBuilderStringRef description)
        {
            _setDescriptionHelper.SetDescription(description);
        }

        public void SetUnit(IBuilderStringRef unit)
        {
            _setUnitHelper.SetUnit(unit);
        }

        public void SetFilter(string stFilterList)
        {
            _setFilterHelper.SetFilter(stFilterList);
        }
                
        public void AddCustomType(XmlElement xmlCustomType)
        {
            _customTypeHelper.AddCustomType(xmlCustomType);
        }

        public void AddCustomType(string stCustomType)
        {
            _customTypeHelper.AddCustomType(stCustomType);
        }

        /// <summary>
        /// Writes the onlineaccess attribute once. A null result from GetAttribute counts as not
        /// yet set; any other result means a second call, which throws.
        /// </summary>
        public void SetAttributeOnlineAccess(AccessRight onlineAccess)
        {
            string accessControl = _xmlElement.GetAttribute("onlineaccess");
            if (accessControl == null)
            {
                // Stays "readwrite" for any enum value not listed in the switch.
                string accessValue = "readwrite";
                switch (onlineAccess)
                {
                    case AccessRight.ReadWrite: accessValue = "readwrite"; break;
                    case AccessRight.Read: accessValue = "read"; break;
                    case AccessRight.Write: accessValue = "write"; break;
                    case AccessRight.NoAccess: accessValue = "none"; break;
                }
                _xmlElement.AddStringAttribute("onlineaccess", accessValue);
            }
            else
            {
                throw new ApplicationException("Only one onlineaccess Attribute per Parameter is allowed");
            }
        }
        
        /// <summary>
        /// Same rules as the online variant, but for the offlineaccess attribute.
        /// </summary>
        public void SetAttributeOfflineAccess(AccessRight offlineAccess)
        {
            string accessControl = _xmlElement.GetAttribute("offlineaccess");
            if (accessControl == null)
            {
                string accessValue = "readwrite";
                switch (offlineAccess)
                {
                    case AccessRight.ReadWrite: accessValue = "readwrite"; break;
                    case AccessRight.Read: accessValue = "read"; break;
                    case AccessRight.Write: accessValue = "write"; break;
                    case AccessRight.NoAccess: accessValue = "none"; break;
                }
                _xmlElement.AddStringAttribute("offlineaccess", accessValue);
            }
            else
            {
                throw new ApplicationException("Only one offlineaccess Attribute per Parameter is allowed");
            }
        }
    }
}
