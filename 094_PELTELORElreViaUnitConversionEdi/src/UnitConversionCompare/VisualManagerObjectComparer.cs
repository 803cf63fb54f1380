using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.UnitConversionEditor.UnitConversionCompare
{
    /// <summary>
    /// Provides the object comparer for UnitConversion objects.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{112587B5-BC0D-401D-8B89-F2373DC69A8C}")]
    public class VisualManagerObjectComparer : IObjectComparer
    {
        /// <summary>
        /// Returns whether this object comparer supports a given type
        /// </summary>
        /// <param name="objectType">Type of the objects to be compared</param>
        /// <param name="embeddedObjectTypes">Types of the subobjects of the object to be compared</param>
        /// <returns>true if the type is supported</returns>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Only unit-conversion objects without sub-objects are accepted; a null or empty
            // sub-object list both count as none.
            return objectType != null
                && typeof(IUnitConversionObject).IsAssignableFrom(objectType)
                && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }

        /// <summary>
        /// Executes the comparison.
        /// </summary>
        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            IDiffGenericComparisonService diffService = Common.CreateGenericDiffService();
            // The left object is passed first and the right second.
            IDiffGenericContentProvider provider = new UnitConversionDiffContentProvider(new DirectObjectProvider(leftObject), new DirectObjectProvider(rightObject));
            IDiffGenericComparisonResult result = diffService.Compare(provider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
            // Equality means the diff reports no insertions, deletions or modifications; the
            // ignore flags passed to the diff decide which differences are counted at all.
            return result.Insertions == 0 && result.Deletions == 0 && result.Modifications == 0;
        }

        /// <summary>
        /// Hands the compared objects to the diff provider as they are, for reading only.
        /// </summary>
        private class DirectObjectProvider : IObjectProvider
        {
            private IObject _object;

            internal DirectObjectProvider(IObject obj)
            {
                this._object = obj;
            }

            public IObject GetToRead()
            {
                return this._object;
            }

            public IObject GetToModify()
            {
                // A comparison must not change either object, so any request for write access
                // fails here instead of returning the object.
                throw new InvalidOperationException("GetToModify not allowed when called from IObjectComparer context");
            }
        }
    }
}
