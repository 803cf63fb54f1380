/*
 * Supplies extra cross-reference nodes for parameters of boxes in NWL networks, so that
 * refactoring finds call-site arguments by parameter name. Both public entry points turn their
 * search term into a predicate and share one private search. That search walks every object of the
 * primary project and reads the implementation of objects that expose one through reflection.
 * Matching unconnected inputs are reported as read accesses and matching outputs as write
 * accesses. Property objects are searched through their sub-objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Provider for additional cross references to support Refactoring.
    /// </summary>
    [TypeGuid("{CE2B6CB2-0271-4982-A4E6-47A4DABF572B}")]
    internal class NWLRefactoringSupport : IAdditionalCrossReferenceProvider
    {
        /// <summary>
        /// An empty list is returned unless a primary project exists, the occurence includes
        /// Direct, the match type includes Full, and the search type includes Token or
        /// AllStatements.
        /// </summary>
        private IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(
            Predicate<string> matcher, Guid guidObject, CrossRefSearchType searchType,
            CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication)
        {
            LList<ICrossReferenceNode> nodes = new LList<ICrossReferenceNode>();

            var proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null)
                return nodes;

            if (!occurence.HasFlag(CrossRefOccurence.Direct))
                return nodes;

            if (!matchType.HasFlag(CrossReferenceMatchType.Full))
                return nodes;

            if (searchType.HasFlag(CrossRefSearchType.Token) || searchType.HasFlag(CrossRefSearchType.AllStatements))
            {
                // find all (interface) methods and POUs (with IL implementation)                        
                var objs = APEnvironment.ObjectMgr.GetAllObjects(proj.Handle);
                // guidApp follows the enumeration order. Each object is tagged with the last
                // application object met at or before it, and objects met before any application
                // get Guid.Empty.
                Guid guidApp = Guid.Empty;
                foreach (Guid guid in objs)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, guid);
                    if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                        guidApp = guid;

                    // Every object is passed on, including the application objects themselves.
                    // Objects without an Implementation property that are not property objects add
                    // nothing.
                    CreateCrossRefNode(matcher, nodes, proj, guidApp, guid, guidObject, mos, searchType);
                }
            }

            return nodes;
        }

        private static void CreateCrossRefNode(
            Predicate<string> matcher, LList<ICrossReferenceNode> nodes, IProject proj,
            Guid guidApp, Guid guid, Guid guidObject, IMetaObjectStub mos, CrossRefSearchType searchType)
        {

            #region [Interface]Method, POU and (Interface)Methods
            // The property is checked on the stub's object type and then looked up again on the
            // loaded object's runtime type. Only an INWLImplementationObject value is searched.
            if (mos.ObjectType.GetProperty("Implementation") != null)
            {
                IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, guid);

                PropertyInfo pi = meta.Object.GetType().GetProperty("Implementation");
                INWLImplementationObject impl = null;
                if (pi != null)
                {
                    object value = pi.GetValue(meta.Object, null);

                    impl = value as INWLImplementationObject;
                    if (impl != null)
                    {
                        // The visitor keeps IBoxTreeBox items that are not operator-like calls and
                        // rejects everything else.
                        var v = new CollectItemsVisitor(item =>
                        {
                            var box = item as IBoxTreeBox;
                            if (box == null || Common.OperatorLikeCall(box))
                            {
                                // Only handle IBoxTreeBox
                                return false;
                            }
                            return true;
                        });
                        // Only INetwork4 networks accept the visitor. The same visitor instance
                        // serves all networks, and its Result is read right after each Accept.
                        foreach (var network in impl.NetworkList)
                        {
                            if (network is INetwork4)
                            {
                                (network as INetwork4).Accept(v);
                                foreach (var item in v.Result)
                                {
                                    string stText;
                                    if (item is IBoxTreeBox)
                                    {
                                        var box = item as IBoxTreeBox;
                                        bool isColon = false;
                                        stText = string.Empty;
                                        // Input
                                        for (int count = 0; count < box.InputParams.Names.Count(); count++)
                                        {
                                            stText = box.InputParams.Names[count];
                                            // An input counts only when its item slot exists and
                                            // holds an IBoxTreeOperand whose expression is null or
                                            // empty. For example, with 3 input names but 2 item
                                            // slots, the third name never matches. Because the
                                            // following test uses a non-short-circuit &, the
                                            // matcher still runs for inputs that fail this check.
                                            isColon = count < box.InputItemList.Length && box.InputItemList[count] != null
                                                && box.InputItemList[count] is IBoxTreeOperand && string.IsNullOrEmpty(
                                                (box.InputItemList[count] as IBoxTreeOperand).Operand.OperandExpr);

                                            // matching input argument.
                                            if (matcher(stText) & isColon)
                                            {
                                                // Only the first signature found for the box type is
                                                // used, and the parameter is looked up by OrgName
                                                // ignoring case. If there is no signature or no such
                                                // input, no node is added.
                                                var sigs = APEnvironment.LanguageModelMgr.FindSignaturesByName(
                                                    proj.Handle, guid, box.BoxType);
                                                if (sigs != null && sigs.Length > 0)
                                                {
                                                    var sig = sigs.FirstOrDefault();
                                                    var iVar = sig.AllInputs.FirstOrDefault(
                                                        p => p.OrgName.Equals(stText, StringComparison.InvariantCultureIgnoreCase));
                                                    if (iVar != null)
                                                    {
                                                        // The position is anchored at the box id with the
                                                        // length of the parameter name. Inputs are recorded
                                                        // as read accesses.
                                                        ISourcePosition sourcePosition = APEnvironment.CrossReferenceService.CreateSourcePosition(
                                                            proj.Handle, guid, box.Id, null, (short)stText.Length);
                                                        IAccessInfo2 accessInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(
                                                            sourcePosition, AccessFlag.ReadAccess, guidApp, guid);
                                                        nodes.Add(APEnvironment.CrossReferenceService.CreateNode(stText,
                                                            accessInfo, iVar, sig, CrossRefSearchType.AllStatements,
                                                            CrossRefOccurence.Direct, CrossReferenceMatchType.Full));
                                                    }
                                                }

                                            }
                                        }
                                        // Output
                                        for (int count = 0; count < box.OutputParams.Names.Count(); count++)
                                        {
                                            // Outputs are matched by name alone, whether connected
                                            // or not, and are recorded as write accesses.
                                            stText = box.OutputParams.Names[count];

                                            // matching output argument.
                                            if (matcher(stText))
                                            {
                                                var sigs = APEnvironment.LanguageModelMgr.FindSignaturesByName(
                                                    proj.Handle, guid, box.BoxType);
                                                if (sigs != null && sigs.Length > 0)
                                                {
                                                    var sig = sigs.FirstOrDefault();
                                                    var iVar = sig.AllOutputs.FirstOrDefault(
                                                        p => p.OrgName.Equals(stText, StringComparison.InvariantCultureIgnoreCase));
                                                    if (iVar != null)
                                                    {
                                                        ISourcePosition sourcePosition = APEnvironment.CrossReferenceService.CreateSourcePosition(
                                                            proj.Handle, guid, box.Id, null, (short)stText.Length);
                                                        IAccessInfo2 accessInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(
                                                            sourcePosition, AccessFlag.WriteAccess, guidApp, guid);
                                                        var crossRefNode = APEnvironment.CrossReferenceService.CreateNode(stText,
                                                            accessInfo, iVar, sig, CrossRefSearchType.AllStatements,
                                                            CrossRefOccurence.Direct, CrossReferenceMatchType.Full);
                                                        // Only output nodes are checked against the nodes
                                                        // already collected before they are added.
                                                        if (!nodes.Contains(crossRefNode))
                                                            nodes.Add(crossRefNode);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region Property
            // For property objects, each sub-object is searched recursively by the same rules and
            // with the same guidApp. Their implementations are therefore found through the
            // Implementation branch, and nested property objects recurse again.
            if (typeof(IPropertyObject).IsAssignableFrom(mos.ObjectType))
            {
                foreach (Guid subGuid in mos.SubObjectGuids)
                {
                    IMetaObjectStub subMos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, subGuid);
                    CreateCrossRefNode(matcher, nodes, proj, guidApp, subGuid, guidObject, subMos, searchType);
                }
            }
            #endregion

        }

        #region ICrossReferenceProvider

        /// <summary>
        /// Finds all additional cross references with exact match of <paramref name="stName"/>.
        /// </summary>
        /// <param name="stName">The name to search for.</param>
        /// <param name="guidObject">The object, which is to search.</param>
        /// <param name="occurence">Search for refactoring?</param>
        /// <param name="matchType">Full or partly?</param>
        /// <param name="guidApplication">Application. (Not used)</param>
        /// <param name="searchType">Search type.</param>
        /// <returns>Results.</returns>
        public IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(string stName, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication = new Guid())
        {
            // Matching is an ordinal equality that ignores case. For example, "Speed" matches
            // "SPEED" but not "Speed1".
            Predicate<string> p = s => stName.Equals(s, StringComparison.OrdinalIgnoreCase);
            return GetAdditionalCrossReferences(p, guidObject, searchType, occurence, matchType, guidApplication);
        }

        /// <summary>
        /// Finds all additional cross references matching <paramref name="regex"/>.
        /// </summary>
        /// <param name="regex">The search regex.</param>
        /// <param name="guidObject">The object, which is to search.</param>
        /// <param name="occurence">Search for refactoring?</param>
        /// <param name="matchType">Full or partly?</param>
        /// <param name="guidApplication">Application. (Not used)</param>
        /// <param name="searchType">Search type.</param>
        /// <returns>Results.</returns>
        public IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication = new Guid())
        {
            // The regex's IsMatch serves as the predicate, so an unanchored pattern matches
            // anywhere in a name. For example, "Spe" matches "Speed".
            return GetAdditionalCrossReferences(regex.IsMatch, guidObject, searchType, occurence, matchType, guidApplication);
        }

        #endregion
    }

}
