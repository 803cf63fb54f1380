/*
 * Holds the default value for a typed element. It starts as an empty Default node and can be
 * filled in one of two ways that exclude each other: a single value through SetDefaultValue, or
 * named Element children through AddElementValue. A builder that takes the value calls SetLock,
 * after which every change throws. The nested overload copies another value builder's node and
 * locks it, so structured defaults can be nested.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class ValueTypeBuilder : LockAbleBuilderBase, IBuilderValueType
    {
        private string _stType;
        /// <summary>
        /// Set once a non-empty scalar default has been written; after that, AddElementValue
        /// throws.
        /// </summary>
        private bool _bDefault;
        /// <summary>
        /// Set by the first element that is actually added; after that, SetDefaultValue throws.
        /// </summary>
        private bool _bElement;

        public ValueTypeBuilder(BuilderContext context, string stType) : base(context)
        {
            if (!_context.IsTypeSyntaxOk(stType))
            {
                throw new ApplicationException("stType is not a correct Type");
            }

            _stType = stType;
            _xmlElement = new NodeBuilder("Default");
        }

        /// <summary>
        /// Null or empty values are ignored, and so are calls after the first accepted value. The
        /// node is replaced rather than edited, so the current node must be read through Value
        /// after the default has been set.
        /// </summary>
        public void SetDefaultValue(string stValue)
        {
            if (_bElement)
            {
                throw new ApplicationException("This IBuilderValueType is already set by AddElementValue");
            }
            if (_bLock)
            {
                throw new ApplicationException("This IBuilderValueType is not allowed to change");
            }

            if (stValue != null && stValue != "" && !_bDefault)
            {
                _xmlElement = new NodeBuilder("Default", stValue);
                _bDefault = true;
            }
        }
        
        public void AddElementValue(string stName, string stValue)
        {
            if (!_context.IsIdentifierSyntaxOk(stName, false, false, false))
            {
                throw new ApplicationException("stName is not a correct IEC Identifier");
            }
            if (_bDefault)
            {
                throw new ApplicationException("This IBuilderValueType is already set by SetDefaultValue");
            }
            if (_bLock)
            {
                throw new ApplicationException("This IBuilderValueType is not allowed to change");
            }

            // An element with an empty name or value is skipped without error and leaves _bElement
            // unchanged.
            if (stName != null && stName != "" && stValue != null && stValue != "")
            {
                NodeBuilder element = new NodeBuilder("Element", stValue);
                element.AddStringAttribute("name", stName);
                _xmlElement.AppendChild(element);
                _bElement = true;
            }
        }
        
        public void AddElementValue(string stName, IBuilderValueType valueType)
        {
            if (!_context.IsIdentifierSyntaxOk(stName, false, false, false))
            {
                throw new ApplicationException("stName is not a correct IEC Identifier");
            }
            if (_bDefault)
            {
                throw new ApplicationException("This IBuilderValueType is already set by SetDefaultValue");
            }
            if (_bLock)
            {
                throw new ApplicationException("This IBuilderValueType is not allowed to change");
            }

            if (stName != null && stName != "" && valueType != null)
            {
                ValueTypeBuilder valueObject = (ValueTypeBuilder)valueType;
                // The nested value's node is cloned and renamed Element, then given the name
                // attribute. Locking the nested builder stops it from changing after it has been
                // copied.
                NodeBuilder element = valueObject.Value.CloneNode("Element");
                valueObject.SetLock();
                element.AddStringAttribute("name", stName);
                _xmlElement.AppendChild(element);
                _bElement = true;
            }
        }
    }
}
