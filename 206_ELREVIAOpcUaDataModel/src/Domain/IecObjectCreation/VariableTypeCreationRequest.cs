/*
 * Describes a variable type to be created by its full name, property type name, value type name
 * and dimensionality, and gives it value equality so that equal requests collapse into one when
 * used as dictionary keys or set entries.
 */
using System;
using System.Collections.Generic;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation {
    internal sealed class VariableTypeCreationRequest :
        IEquatable<VariableTypeCreationRequest> {
        public VariableTypeCreationRequest(
            String fullTypeName,
            String propertyTypeName,
            String valueTypeName,
            OpcDimensionality valueDimensionality) {
            FullTypeName = fullTypeName;
            PropertyTypeName = propertyTypeName;
            ValueTypeName = valueTypeName;
            ValueDimensionality = valueDimensionality;
        }

        public String FullTypeName { get; }

        public String PropertyTypeName { get; }

        public String ValueTypeName { get; }

        /// <summary>
        /// A null dimensionality counts as not an array.
        /// </summary>
        public Boolean ValueIsArray => ValueDimensionality?.IsArray == true;

        public OpcDimensionality ValueDimensionality { get; }

        public override Boolean Equals(
            Object obj) {
            return Equals(obj as VariableTypeCreationRequest);
        }

        /// <summary>
        /// Dimensionality is compared only through ValueIsArray, so two requests that differ in
        /// array shape but are both arrays are equal. Names compare ordinally and case-sensitively,
        /// and null names equal each other.
        /// </summary>
        public Boolean Equals(
            VariableTypeCreationRequest other) {
            return other != null &&
                   FullTypeName == other.FullTypeName &&
                   PropertyTypeName == other.PropertyTypeName &&
                   ValueTypeName == other.ValueTypeName &&
                   ValueIsArray == other.ValueIsArray;
        }

        /// <summary>
        /// Hashes the same four values that Equals compares, using ValueIsArray rather than the
        /// dimensionality, so equal requests always hash alike. The multiplications wrap silently
        /// in the default unchecked context.
        /// </summary>
        public override Int32 GetHashCode() {
            var hashCode = -1716788373;
            hashCode = hashCode * -1521134295 + EqualityComparer<String>.Default.GetHashCode(FullTypeName);
            hashCode = hashCode * -1521134295 + EqualityComparer<String>.Default.GetHashCode(PropertyTypeName);
            hashCode = hashCode * -1521134295 + EqualityComparer<String>.Default.GetHashCode(ValueTypeName);
            hashCode = hashCode * -1521134295 + EqualityComparer<Boolean>.Default.GetHashCode(ValueIsArray);
            return hashCode;
        }
    }
}
