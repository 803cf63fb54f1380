/*
 * Provides a static helper that measures how deeply round brackets nest in a text. Every character
 * of the text is checked, with no regard to strings or comments.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    internal abstract class NetworkHelper
    {
		
		#region static methods

		
		#region public methods
        
		/// <summary>
        /// Messung der Schachtelungstiefe einer Anweisungsliste 
        /// </summary>
        /// <param name="stExpression">Liste mit Anweisungen</param>
        /// <returns>Schachtelungstiefe</returns>
        public static Int32 GetMaxNestedLevel(String stExpression)
        {
            Int32 iMaxNestedLevel = 0;
            Int32 iNestedLevel = 0;

            foreach (Char cChar in stExpression)
            {
                if (cChar == '(')
                {
                    iNestedLevel++;

                    // For example, "a(b(c))(d)" gives 2, and an empty text gives 0. A surplus
                    // closing bracket drives the level below zero without lowering the maximum
                    // already recorded.
                    iMaxNestedLevel = Math.Max(iMaxNestedLevel, iNestedLevel);
                }

                if (cChar == ')')
                    iNestedLevel--;
            }
            return iMaxNestedLevel;
        }
		
		#endregion public methods
		
		
		#endregion static methods
	}
}
