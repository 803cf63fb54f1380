/*
 * Flattens the attribute tree of a CdataObject into a list of leaf entries. Each entry holds its
 * dotted path from the top attribute, its functional constraint and whether its type is
 * VisString255. ExtractFullPropertyPaths walks the object's direct attributes and hands any
 * attribute with children to AppendNextProperty, which recurses depth-first. Results therefore
 * come in tree order, with all of a parent's leaves listed before its next sibling.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;


namespace PELTELOR.ElreVia.IEC61850Editor.Customization
{
    /// <summary>
    /// Holds the result for one leaf attribute; its values are set only by the constructor.
    /// </summary>
    internal class PropertyExtractionResult
    {
        internal PropertyExtractionResult(string stFullPropertyPath, string stFunctionalConstraint, bool bIsString)
        {
            FullPropertyPath = stFullPropertyPath;
            FunctionalConstraint = stFunctionalConstraint;
            IsString = bIsString;
        }

        internal string FullPropertyPath { get; private set; }
        internal string FunctionalConstraint { get; private set; }
        internal bool IsString { get; private set; }

        /// <summary>
        /// Gives "_REF" for string leaves and an empty string otherwise, so callers can append it
        /// in every case.
        /// </summary>
        internal string RefPostfix
        {
            get
            {
                if (IsString)
                {
                    return "_REF";
                }
                return string.Empty;
            }
        }
    }

    internal static partial class CustomizationHelper
    {
        internal static List<PropertyExtractionResult> ExtractFullPropertyPaths(CdataObject dataObj)
        {
            List<PropertyExtractionResult> results = new List<PropertyExtractionResult>();
            string nameCur = string.Empty;

            // foreach casts each node to CdataAttribute, so every child of dataObj must be one. A
            // node with no FirstNode counts as a leaf.
            foreach (CdataAttribute gdefAttributeCur in dataObj.Nodes)
            {
                nameCur = gdefAttributeCur.sName;
                if (gdefAttributeCur.FirstNode == null)
                {
                    results.Add(new PropertyExtractionResult(nameCur, gdefAttributeCur.sFC, gdefAttributeCur.sType == "VisString255"));
                }
                else
                {
                    results.AddRange(AppendNextProperty(nameCur, gdefAttributeCur));
                }
            }

            return results;
        }

        private static List<PropertyExtractionResult> AppendNextProperty(string stPathCur, CdataAttribute daAttributeCur)
        {
            List<PropertyExtractionResult> results = new List<PropertyExtractionResult>();

            foreach (CdataAttribute attrChild in daAttributeCur.Nodes)
            {
                // Builds the path by joining names with dots; for example, cVal, then mag, then f
                // gives cVal.mag.f.
                string pathChild = stPathCur + "." + attrChild.sName;
                if (attrChild.FirstNode == null)
                {
                    results.Add(new PropertyExtractionResult(pathChild, attrChild.sFC, attrChild.sType == "VisString255"));
                }
                else
                {
                    results.AddRange(AppendNextProperty(pathChild, attrChild));
                }
            }

            return results;
        }

       /// <summary>
       /// This field is static and writable, so one value, starting at 10, is shared by every user
       /// of this class.
       /// </summary>
       internal static long GB_ParameterdId = 10;
    }
}
