/*
 * Helpers for the text list code: one resolves the text list held by a meta object, either
 * directly or by name from a container, and one swaps two array elements in place.
 */
using System;
using System.Linq;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Collects all extension methods for the textlist plugin
    /// </summary>
    internal static class ExtensionMethods
    {
        internal static TextListObject RetrieveTextListObject(this Core.Objects.IMetaObject mo, string textListName)
        {
            // mo.Object could be TextListObject or ITextListObjectContainer
            ITextListObjectContainer tloc;
            TextListObject textListObject2;

            // The first implementation whose TextListName equals textListName (ordinal,
            // case-sensitive) wins; null results when none matches or when the object is neither
            // kind.
            if ((tloc = (mo.Object as ITextListObjectContainer)) != null)
            {
                // find textlist with textlistname
               textListObject2 = 
                    tloc.TextListObjectImplementations.FirstOrDefault(tloi => string.Equals(tloi.TextListName, textListName))?.TextListObject as TextListObject;
            }
            else
            {
                textListObject2 = mo.Object as TextListObject;
            }
            return textListObject2;
        }

        /// <summary>
        /// Both indices must lie in range; the import swaps cells 1 and 2 of a row this way.
        /// </summary>
        internal static void SwapElements<T>(this T[] array, int iElementA, int iElementB)
        {
            T swab = array[iElementA];
            array[iElementA] = array[iElementB];
            array[iElementB] = swab;
        }
    }
}
