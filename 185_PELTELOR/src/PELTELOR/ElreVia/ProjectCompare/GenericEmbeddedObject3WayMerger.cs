/*
 * Merges a workspace object's embedded objects by handing each one to the merger registered for
 * its type, with both a three-way and a four-way form that also takes an older object. A shared
 * static cache maps each embedded-object type to the TypeGuid of the first merger that accepts it,
 * or to Guid.Empty when none does. AcceptsObjectType, GetSupportedMergeFlags and both Merge
 * overloads all use this lookup, and new merger instances are created from the cached GUID. Both
 * Merge overloads pair elements by index and stop at the first Conflict. If there is no Conflict,
 * they return NoDifferences only when every element merge reported NoDifferences, and Unresolvable
 * otherwise.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// This 3-Way-Merger will try to resolve objects within a workspace object.
    /// </summary>
    [TypeGuid("{b980a497-2e85-482c-9b19-adc34b1499fc}")]
    public class GenericEmbeddedObject3WayMerger : IGenericEmbeddedObject3WayMerger
    {
        #region IEmbeddedObject3WayMerger Members

        /// <summary>
        /// Note that this overload takes the whole set of embedded types, unlike the single-type
        /// AcceptsObjectType on IEmbeddedObject3WayMerger that the lookup calls.
        /// </summary>
        public bool AcceptsObjectType(Type[] embeddedObjectTypes)
        {
            // One type without a merger rejects the whole set. An empty array contains no
            // Guid.Empty, so it is accepted.
            if (embeddedObjectTypes.Select(FindEmbeddedObjectComparer).Contains(Guid.Empty))
                return false;
            return true;
        }

        public MergeFlags GetSupportedMergeFlags(Type[] embeddedObjectTypes)
        {
            // Starts with every bit set so that each AND can only narrow the result to the flags
            // that all mergers support. An empty type array therefore returns all bits set.
            MergeFlags flags = ~(MergeFlags)0;
            MergeFlags none = 0;

            foreach (Type type in embeddedObjectTypes)
            {
                Guid g = FindEmbeddedObjectComparer(type);
                // A single type without a merger means that no flag is supported for the set.
                if (g == Guid.Empty)
                    return 0;

                IEmbeddedObject3WayMerger merger = APEnvironment.CreateEmbeddedObject3WayMerger(g);
                MergeFlags mergerFlags = merger.GetSupportedMergeFlags(type);

                flags &= mergerFlags;
                // Bits in the low 16 survive if any merger supports them, while higher bits must
                // be supported by every merger. For example, masks 0x10003 and 0x00005 give flags
                // 0x00001 and none 0x00007, so the result is 0x00007.
                none |= mergerFlags & (MergeFlags)0xFFFF;
            }

            return flags | none;
        }

        /// <summary>
        /// Does a three way merge for all IEmbeddedObjects. Notes that all objects must be of the same type.
        /// </summary>
        /// <param name="flags">How to merge?</param>
        /// <param name="destinationObject">This object gets merged, anything which does not fit goes to the Importer.</param>
        /// <param name="baseObject">Found when searching for a three way main project. This may be null.</param>
        /// <param name="incomingObject">The object to be imported.</param>
        public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject)
        {
            //check param
            if (destinationObject == null || baseObject == null || incomingObject == null)
                throw new ArgumentNullException();

            // The three arrays must either all be null or line up index by index, because element
            // i of each array is merged with element i of the others.
            IEmbeddedObject[] destinationEmbeddedObjects = destinationObject.EmbeddedObjects;
            IEmbeddedObject[] baseEmbeddedObjects = baseObject.EmbeddedObjects;
            IEmbeddedObject[] incomingEmbeddedObjects = incomingObject.EmbeddedObjects;
            //check if all null
            if (destinationEmbeddedObjects == null &&
                 baseEmbeddedObjects == null &&
                 incomingEmbeddedObjects == null)
            {
                // If no side has embedded objects, there is nothing to merge.
                return MergeResult.NoDifferences;
            }
            //check if length equality
            if (destinationEmbeddedObjects == null ||
                 baseEmbeddedObjects == null ||
                  incomingEmbeddedObjects == null ||
                   destinationEmbeddedObjects.Length != baseEmbeddedObjects.Length ||
                    baseEmbeddedObjects.Length != incomingEmbeddedObjects.Length)
            {
                // If only some sides are null, or the lengths differ, the elements cannot be
                // paired, so this is treated as a conflict rather than merged partially.
                return MergeResult.Conflict;
            }
            //start the subordinate merges
            bool allIdentical = true;
            for (int i = 0; i < destinationEmbeddedObjects.Length; i++)
            {
                //choose the right algorithm
                Type t = destinationEmbeddedObjects[i].GetType();
                // Only the destination element's type picks the merger, so the base and incoming
                // elements at the same index are expected to suit it.
                Guid g = FindEmbeddedObjectComparer(t);
                IEmbeddedObject3WayMerger m = APEnvironment.CreateEmbeddedObject3WayMerger(g);

                MergeResult r = m.Merge(flags, destinationEmbeddedObjects[i],
                    baseEmbeddedObjects[i], incomingEmbeddedObjects[i]);
                //did anything serious go wrong?
                if (r == MergeResult.Conflict)
                    return MergeResult.Conflict;
                //is it really identical?
                allIdentical &= (r == MergeResult.NoDifferences);
            }
            // Any element result other than NoDifferences, short of Conflict, makes the whole
            // result Unresolvable.
            return allIdentical ? MergeResult.NoDifferences : MergeResult.Unresolvable;
        }

        /// <summary>
        /// In this overload baseObject may be null. The older object takes the base's place in the
        /// null and length checks.
        /// </summary>
        public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject)
        {
            //check param
            if (destinationObject == null || incomingObject == null || olderObject == null)
                throw new ArgumentNullException();

            IEmbeddedObject[] destinationEmbeddedObjects = destinationObject.EmbeddedObjects;
            // A null base object yields a null base array, and the element merges then run without
            // a base.
            IEmbeddedObject[] baseEmbeddedObjects = baseObject == null ? null : baseObject.EmbeddedObjects;
            IEmbeddedObject[] incomingEmbeddedObjects = incomingObject.EmbeddedObjects;
            IEmbeddedObject[] olderEmbeddedObjects = olderObject.EmbeddedObjects;

            //check if all null
            if (destinationEmbeddedObjects == null &&
                 olderEmbeddedObjects == null &&
                 incomingEmbeddedObjects == null)
            {
                return MergeResult.NoDifferences;
            }
            //check if length equality
            if (destinationEmbeddedObjects == null ||
                 olderEmbeddedObjects == null ||
                  incomingEmbeddedObjects == null ||
                   destinationEmbeddedObjects.Length != olderEmbeddedObjects.Length ||
                    olderEmbeddedObjects.Length != incomingEmbeddedObjects.Length)
            {
                return MergeResult.Conflict;
            }
            //start the subordinate merges
            bool allIdentical = true;
            for (int i = 0; i < destinationEmbeddedObjects.Length; i++)
            {
                //choose the right algorithm
                Type t = destinationEmbeddedObjects[i].GetType();
                Guid g = FindEmbeddedObjectComparer(t);
                IEmbeddedObject3WayMerger m = APEnvironment.CreateEmbeddedObject3WayMerger(g);

                // A base element is passed only when the base array exists and has the same length
                // as the destination. Otherwise every element merge gets null as its base.
                IEmbeddedObject be = (baseEmbeddedObjects == null || baseEmbeddedObjects.Length != destinationEmbeddedObjects.Length) ?
                                     null :
                                     baseEmbeddedObjects[i];

                MergeResult r = m.Merge(flags, destinationEmbeddedObjects[i], be, incomingEmbeddedObjects[i], olderEmbeddedObjects[i]);
                //did anything serious go wrong?
                if (r == MergeResult.Conflict)
                    return MergeResult.Conflict;
                //is it really identical?
                allIdentical &= (r == MergeResult.NoDifferences);
            }
            return allIdentical ? MergeResult.NoDifferences : MergeResult.Unresolvable;
        }
        #endregion

        #region Class Variables

        /// <summary>
        /// This cache is shared by all instances. It also stores Guid.Empty for types that have no
        /// merger, so the search over all mergers runs once per type.
        /// </summary>
        private static LDictionary<Type, Guid> s_embeddedObjectMergers = new LDictionary<Type, Guid>();
        #endregion

        #region Private Methods

        private static Guid FindEmbeddedObjectComparer(Type type)
        {
            if (type == null)
                return Guid.Empty;

            if (!s_embeddedObjectMergers.ContainsKey(type))
            {
                // The first merger, in the order CreateEmbeddedObject3WayMergers returns them,
                // that accepts the type wins.
                IEmbeddedObject3WayMerger m = APEnvironment.CreateEmbeddedObject3WayMergers().FirstOrDefault(merger => merger.AcceptsObjectType(type));
                Guid g = m == null ? Guid.Empty : TypeGuidAttribute.FromObject(m).Guid;
                s_embeddedObjectMergers[type] = g;
            }

            return s_embeddedObjectMergers[type];
        }
        #endregion
    }
}
