/*
 * Supplies extra cross-reference hits from object interfaces held as an embedded VarDeclObject.
 * Both public overloads turn their search term, a regex or a case-insensitive name, into one
 * string predicate. The collector then walks the object GUIDs of the primary project, or of one
 * application. For every stub whose first embedded type is VarDeclObject, it scans the interface
 * text line by line. Pin-order attribute lines produce "also used" call nodes for the matching pin
 * names. Property declarations whose type ends with the searched object's signature name produce
 * definition nodes. GetPinOrderFromAttribute parses an attribute value into an ordered name list
 * and is also used from outside this method.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Browser;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Trace;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.Context;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ElreVia.Utilities;
using MoS = PELTELOR.ElreVia.Core.MessageStorage;
using System.Reflection;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>
    /// Implements IAdditionalCrossReferenceProvider; the TypeGuid attribute gives it a fixed type
    /// identity.
    /// </summary>
    [TypeGuid("{7AD8E823-8117-429A-BE22-FF7BACD4757B}")]
    class VarDeclRefactoringSupport : IAdditionalCrossReferenceProvider
    {
        #region Constants
        /// <summary>
        /// Attribute names looked for at the start of interface lines. They are compared after
        /// spaces are removed, so the "{attribute'" prefix is matched with no gap.
        /// </summary>
        readonly string ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS = "pin_presentation_order_inputs";
        readonly string ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS = "pin_presentation_order_outputs";
        #endregion

        #region IAdditionalCrossReferenceProvider Members

        public IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(System.Text.RegularExpressions.Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, [Optional] Guid guidApplication)
        {
            // Uses the regex's IsMatch as the predicate, so any part of a name matching the
            // pattern counts.
            return GetAdditionalCrossReferences(new Predicate<string>(regex.IsMatch), guidObject, searchType, occurence, matchType, guidApplication);
        }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> GetAdditionalCrossReferences(string stName, Guid guidObject, CrossRefSearchType searchType, PELTELOR.ElreVia.LanguageModelUtilities.CrossRefOccurence occurence, PELTELOR.ElreVia.LanguageModelUtilities.CrossReferenceMatchType matchType, [Optional] Guid guidApplication)
        {
            // Exact comparison that ignores case under ordinal rules, for example "Speed" matches
            // "SPEED" but not "Speed1".
            Predicate<string> matcher = s => stName.Equals(s, StringComparison.OrdinalIgnoreCase);
            return GetAdditionalCrossReferences(matcher, guidObject, searchType, occurence, matchType, guidApplication);
        }

        /// <summary>
        /// Returns null when there is no primary project. Otherwise it returns a list, which may be
        /// empty.
        /// </summary>
        IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Predicate<string> matcher, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication)
        {
            IProject p = APEnvironment.Engine.Projects.PrimaryProject;
            if (p == null)
                return null;

            LList<ICrossReferenceNode> nodes = new LList<ICrossReferenceNode>();

            Guid[] guids;
            // Guid.Empty means search every object in the project; any other value limits the
            // search to that application's direct sub-objects.
            if (guidApplication == Guid.Empty)
                guids = APEnvironment.ObjectMgr.GetAllObjects(p.Handle);
            else
                guids = APEnvironment.ObjectMgr.GetMetaObjectStub(p.Handle, guidApplication).SubObjectGuids;

            foreach (Guid item in guids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(p.Handle, item);

                // While searching the whole project, the first application stub met is written
                // into guidApplication. That stub and all later ones are reported with it; earlier
                // stubs keep Guid.Empty.
                if (guidApplication == Guid.Empty && typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    guidApplication = mos.ObjectGuid;

                // Only stubs whose first embedded type is exactly VarDeclObject are scanned; a
                // derived type in that slot is skipped.
                if (mos.EmbeddedObjectTypes.Length == 0)
                    continue;
                if (typeof(VarDeclObject) != mos.EmbeddedObjectTypes[0])
                    continue;

                GetAdditionalCrossReferences(nodes, mos, matcher, guidObject, guidApplication, searchType, occurence, matchType);
            }
            return nodes;
        }

        void GetAdditionalCrossReferences(LList<ICrossReferenceNode> nodes, IMetaObjectStub mos, Predicate<string> matcher, Guid guidObject, Guid guidApplication, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType)
        {
            // The nodes built here are always AlsoUsed, ExactMatch, Call or Definition kinds, so a
            // query that does not ask for both AlsoUsed and ExactMatch gets nothing from this
            // object.
            if (!occurence.HasFlag(CrossRefOccurence.AlsoUsed))
                return;

            if (!matchType.HasFlag(CrossReferenceMatchType.ExactMatch))
                return;

            if (mos == null)
                return;

            LanguageModelUtilities.ICrossReferenceService cref = APEnvironment.CrossReferenceService;

            bool isPropertyObject = typeof(IPropertyObject).IsAssignableFrom(mos.ObjectType);

            // only instances and properties
            if (!searchType.HasFlag(CrossRefSearchType.Call) && !isPropertyObject)
                return;

            // Any exception while reading the object is swallowed. The object then adds no further
            // nodes, but nodes it added before the failure stay in the list.
            try
            {
                // only if it has an 'Interface' property
                if (mos.ObjectType.GetProperty("Interface") == null)
                    return;

                // get the meta object
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);

                // get the 'Interface' property of the meta object ...
                PropertyInfo pi = mo.Object.GetType().GetProperty("Interface");

                // The interface is read by reflection from the object's runtime type. The stub's
                // type was only used for the earlier presence check.
                VarDeclObject varDecl = null;
                if (pi != null)
                {
                    varDecl = pi.GetValue(mo.Object, null) as VarDeclObject;
                    if (varDecl != null)
                    {
                        bool inputsFound = false;

                        for (int i = 0; i < varDecl.TextDocument.LineCount; i++)
                        {
                            string tmpLine = varDecl.TextDocument.GetLineText(i);
                            if (string.IsNullOrEmpty(tmpLine))
                                continue;

                            // Removing spaces lets "{ attribute 'pin_presentation_order_inputs' :=
                            // ...}" match as "{attribute'pin_presentation_order_inputs':=...}".
                            // Positions found later are still taken from the raw tmpLine.
                            string compareLine = tmpLine.Replace(" ", "");
                            if (compareLine.StartsWith("{attribute'" + ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS) || compareLine.StartsWith("{attribute'" + ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS))
                            {
                                IPreCompileContext preCompileContext;
                                ISignature sign = APEnvironment.LanguageModelMgr.FindSignature(mos.ObjectGuid, out preCompileContext);

                                ISignature realComponentSign = null;
                                // If no signature member's OrgName matches, the search falls back
                                // to the signature named by the base expression, found through a
                                // global precompile scope. sign is replaced only when that base
                                // signature has a matching member.
                                if (sign.All.FirstOrDefault(p => matcher(p.OrgName)) == null)
                                {
                                    // derived something ...
                                    if (sign is ISignature2)
                                    {
                                        ISignature2 sign2 = sign as ISignature2;

                                        IPrecompileScope3 compileScope = preCompileContext.CreatePrecompileScope(Guid.Empty) as IPrecompileScope3;
                                        if (compileScope != null)
                                        {
                                            string wasUsed;
                                            realComponentSign = compileScope.FindSignatureGlobal(sign2.BaseExpression, out wasUsed);
                                            if (realComponentSign != null)
                                            {
                                                if (realComponentSign.All.FirstOrDefault(p => matcher(p.OrgName)) != null)
                                                {
                                                    sign = realComponentSign;
                                                }
                                            }
                                        }
                                    }
                                }

                                // Inputs is checked before outputs. The pin list comes from the
                                // signature's attribute value, not from the current line, so
                                // IndexOf below is what ties a hit to this line.
                                foreach (string attributeName in new string[] { ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS, ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS })
                                {
                                    // Once an inputs name has produced a node, the inputs
                                    // attribute is skipped on later attribute lines. A later
                                    // outputs hit resets inputsFound to false.
                                    if (inputsFound && attributeName == ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS)
                                        continue;
                                    IList<string> pinNames;
                                    if (GetPinOrderFromAttribute(sign, attributeName, out pinNames))
                                    {
                                        string found = pinNames.FirstOrDefault(p => matcher(p));
                                        if (!string.IsNullOrEmpty(found))
                                        {
                                            // Case-sensitive search in the unstripped line. The
                                            // name is matched case-insensitively but must appear
                                            // here with the attribute's casing to get a position;
                                            // otherwise no node is added.
                                            int pos = tmpLine.IndexOf(found);
                                            if (pos >= 0)
                                            {
                                                long lineId = varDecl.TextDocument.GetLineId(i);
                                                ISourcePosition sp = cref.CreateSourcePosition(mos.ProjectHandle, mos.ObjectGuid, lineId, (short)pos, (short)found.Length);
                                                IAccessInfo2 ac = cref.CreateAccessInfo(sp, AccessFlag.CicEvOtIp, guidApplication, Guid.Empty);
                                                // Reports the base signature whenever the global
                                                // lookup found one, even if none of its members
                                                // matched and sign was left unchanged.
                                                nodes.Add(APEnvironment.CrossReferenceService.CreateNode(found, ac, null, realComponentSign ?? sign, CrossRefSearchType.Call, CrossRefOccurence.AlsoUsed, CrossReferenceMatchType.ExactMatch));

                                                inputsFound = (attributeName == ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For objects that are not property objects, the scan stops at the
                                // first non-empty line that is not a pin-order attribute line. Pin
                                // attributes are therefore only found before the declaration
                                // starts.
                                if (!isPropertyObject)
                                    break;

                                IPreCompileContext preCompileContext;
                                string tmpLineUpper = tmpLine.ToUpperInvariant();
                                // For example, "PROPERTY Speed : MyType" qualifies; compareLine
                                // then holds "PROPERTYSpeed:MyType" before it is upper-cased.
                                if (tmpLineUpper.StartsWith("PROPERTY") && tmpLineUpper.Contains(":"))
                                {
                                    // Looks up the signature of the object being searched for
                                    // (guidObject), not the scanned one. The matcher is not used
                                    // on this branch.
                                    ISignature sign = APEnvironment.LanguageModelMgr.FindSignature(guidObject, out preCompileContext);
                                    if (sign != null && compareLine.ToUpperInvariant().EndsWith(":" + sign.Name))
                                    { 
                                        // LastIndexOf is run on the upper-cased line, which keeps
                                        // the original spacing, so pos is also an offset into the
                                        // raw line.
                                        int pos = tmpLineUpper.LastIndexOf(sign.Name);
                                        if (pos >= 0)
                                        {
                                            long lineId = varDecl.TextDocument.GetLineId(i);
                                            ISourcePosition sp = cref.CreateSourcePosition(mos.ProjectHandle, mos.ObjectGuid, lineId, (short)pos, (short)sign.Name.Length);
                                            IAccessInfo2 ac = cref.CreateAccessInfo(sp, AccessFlag.OtDeclaredType, guidApplication, Guid.Empty);
                                            // The node is named after the scanned property object
                                            // and marks its declared-type use as a Definition.
                                            nodes.Add(APEnvironment.CrossReferenceService.CreateNode(mos.Name, ac, null, sign, CrossRefSearchType.Declaration, CrossRefOccurence.Definition, CrossReferenceMatchType.ExactMatch));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Splits the attribute value at its first '*' into names before and after. Each side is
        /// split on ',' and trimmed, and "*" is kept as its own entry. For example, "a, b * c"
        /// gives i = 5 and the list [a, b, *, c], while "*x" gives [*, x]. Any later '*' stays
        /// inside a name, and ",," yields an empty entry.
        /// </summary>
        internal static bool GetPinOrderFromAttribute(ISignature sign, string stAttributeName, out IList<string> orderedNames)
        {
            // Assigned first, so the out list is never null, even when false is returned for a
            // missing signature or attribute.
            orderedNames = new LList<string>();
            if (sign == null || !sign.HasAttribute(stAttributeName))
                return false;

            string attr = sign.GetAttributeValue(stAttributeName);
            try
            {
                int i = attr.IndexOf('*');
                string orderBefore = string.Empty, orderAfter = string.Empty;
                if (i < 0)
                    orderBefore = attr;
                else if (i == 0)
                    orderAfter = attr.Substring(1);
                else
                {
                    orderBefore = attr.Substring(0, i);
                    orderAfter = attr.Substring(i + 1);
                }

                if (!string.IsNullOrEmpty(orderBefore))
                {
                    foreach (string name in orderBefore.Split(','))
                    {
                        orderedNames.Add(name.Trim());
                    }
                }

                if (i >= 0)
                    orderedNames.Add("*");

                if (!string.IsNullOrEmpty(orderAfter))
                {
                    foreach (string name in orderAfter.Split(','))
                    {
                        orderedNames.Add(name.Trim());
                    }
                }
            }
            catch
            {
                // An exception here, for example a null attribute value, returns false. Names
                // added before the exception stay in the list.
                return false;
            }

            return true;
        }

        #endregion
    }
}
