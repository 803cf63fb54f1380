// Written for this build: the conversion of an enumeration type into a text list enumeration (the plug-in's helper
// was not shipped with 274).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.TextList
{
    internal static class TextListEnumerationHelper
    {
        /// <summary>TYPE name : ( component [:= value], ... ) [base type] [:= initial]; END_TYPE</summary>
        static readonly Regex s_enumDeclaration = new Regex(@"^\s*TYPE\s+\w+\s*:\s*\((?<components>[^()]*)\)[^;]*;\s*END_TYPE\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>The data unit types of the project (those that are no enumeration yet are left out later by <see cref="IsEnum"/>).</summary>
        internal static IEnumerable<IMetaObjectStub> GetAllEnums(int nProjectHandle)
        {
            return APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)
                .Select(g => APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g))
                .Where(mos => typeof(IDUTObject).IsAssignableFrom(mos.ObjectType))
                .ToList();
        }

        /// <summary>Whether the type is declared as an enumeration and is no text list enumeration yet.</summary>
        internal static bool IsEnum(IDUTObject dut)
        {
            if (dut is ITextListEnumerationObject)
                return false;
            var declaration = dut.Interface as ITextVarDeclObject;
            return declaration != null && s_enumDeclaration.IsMatch(StripComments(declaration.TextDocument.Text));
        }

        /// <summary>
        /// Replaces the enumeration object (same guid, name and place) by a text list enumeration that keeps its
        /// declaration and has a row per component: the component's value as id, its name as default text, and a
        /// column for each of <paramref name="languages"/> (null: none).
        /// </summary>
        internal static void ConvertToTextListEnumeration(IDUTObject dut, int nProjectHandle, Guid objectGuid, string stName, int nIndex, string[] languages)
        {
            var declaration = (ITextVarDeclObject)dut.Interface;
            Match match = s_enumDeclaration.Match(StripComments(declaration.TextDocument.Text));
            if (!match.Success)
                throw new ArgumentException(string.Format("'{0}' is no enumeration.", stName), "dut");

            var textList = new TextListEnumerationTextListObject(declaration);
            foreach (string stLanguage in languages ?? new string[0])
                textList.AddLanguage(stLanguage);
            long lValue = -1;
            foreach (string stComponent in match.Groups["components"].Value.Split(',').Select(c => c.Trim()).Where(c => c.Length > 0))
            {
                int nAssign = stComponent.IndexOf(":=", StringComparison.Ordinal);
                string stComponentName = (nAssign < 0 ? stComponent : stComponent.Substring(0, nAssign)).Trim();
                // A component without a value has the value of the one before plus one, the first 0.
                lValue = nAssign < 0 ? lValue + 1 : long.Parse(stComponent.Substring(nAssign + 2).Trim());
                textList.InsertRow(new TextListRow { ID = lValue.ToString(), Default = stComponentName }, textList.Count);
            }

            Guid parentGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).ParentObjectGuid;
            APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, objectGuid);
            APEnvironment.ObjectMgr.AddObject(nProjectHandle, parentGuid, objectGuid, textList, stName, nIndex);
        }

        static string StripComments(string stText)
        {
            return Regex.Replace(Regex.Replace(stText, @"\(\*.*?\*\)", " ", RegexOptions.Singleline), "//[^\n]*", " ");
        }
    }
}
