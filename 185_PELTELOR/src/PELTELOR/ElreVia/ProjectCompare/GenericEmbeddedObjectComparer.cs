/*
 * Checks two objects for equality by comparing their embedded objects pairwise by index. Each pair
 * goes to the comparer registered for its type, found through a static cache that maps each type
 * to a comparer TypeGuid. When no registered comparer accepts a type, the pair is compared with
 * GenericObjectComparer instead.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.ProjectCompare
{
	[TypeGuid("{9EE72152-98C3-437b-81AD-FE91FCC3DD99}")]
	public class GenericEmbeddedObjectComparer : IObjectComparer
	{
        #region IObjectComparer Members

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // This returns false for every type combination, so selection through
            // AcceptsObjectType never picks this comparer.
            return false;
        }

        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {

            // Two null objects count as equal, while exactly one null counts as unequal.
            if (leftObject != null && rightObject != null)
            {
                IEmbeddedObject[] leftEmbeddedObjects = leftObject.EmbeddedObjects;
                IEmbeddedObject[] rightEmbeddedObjects = rightObject.EmbeddedObjects;
                // Embedded arrays of different lengths cannot be paired, so the objects are
                // unequal.
                if (leftEmbeddedObjects.Length != rightEmbeddedObjects.Length)
                    return false;

                for (int i = 0; i < leftEmbeddedObjects.Length; i++)
                {
                    Guid leftObjectComparerGuid = FindEmbeddedObjectComparer(leftEmbeddedObjects[i].GetType());
                    Guid rightObjectComparerGuid = FindEmbeddedObjectComparer(rightEmbeddedObjects[i].GetType());
                    // Elements whose types map to different comparers are unequal without further
                    // comparison. Two types with no comparer both map to Guid.Empty and so still
                    // reach the fallback.
                    if (leftObjectComparerGuid != rightObjectComparerGuid)
                        return false;

                    // Guid.Empty means no registered comparer accepted the type, so the
                    // reflection-based GenericObjectComparer is used instead.
                    IEmbeddedObjectComparer embeddedObjectComparer = leftObjectComparerGuid != Guid.Empty ? APEnvironment.CreateEmbeddedObjectComparer(leftObjectComparerGuid) : new GenericObjectComparer();
                    System.Diagnostics.Debug.Assert(embeddedObjectComparer != null);
                    bool bEqual = embeddedObjectComparer.CheckEquality(leftEmbeddedObjects[i], rightEmbeddedObjects[i], bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
                    if (!bEqual)
                        return false;
                }

                return true;
            } else
                return (leftObject == null && rightObject == null);
        }

        private static Guid FindEmbeddedObjectComparer(Type type)
        {
            if (type == null)
                return Guid.Empty;

            // The cached Guid.Empty for unmatched types avoids repeating the search over all
            // comparers.
            if (!s_embeddedObjectComparers.ContainsKey(type))
            {
                IEmbeddedObjectComparer c = APEnvironment.CreateEmbeddedObjectComparers().FirstOrDefault(comparer => comparer.AcceptsObjectType(type));
                Guid g = c == null ? Guid.Empty : TypeGuidAttribute.FromObject(c).Guid;
                s_embeddedObjectComparers[type] = g;
            }

            return s_embeddedObjectComparers[type];
        }
        #endregion

        #region Class Variables

        private static LDictionary<Type, Guid> s_embeddedObjectComparers = new LDictionary<Type, Guid>();
        #endregion
	}
}
