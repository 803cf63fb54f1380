using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibraryManagerObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WatchList;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Base collector class for internal Input Assistant
	/// </summary> 
	/// <remarks>Due to implementation this class does not run within a try-catch statement and 
	/// handles all exceptions coming in from an outer PreCompileContextWalker. That means V2Walker in most cases!</remarks>
	
	internal abstract class SignatureCollector : PreCompileContextWalker
	{
		bool _bSort;
	    public LList<IInputAssistantItem> _resultListUnsorted = new LList<IInputAssistantItem>();
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selector">Selector</param>
        /// <param name="iasScope">Scope</param>
        /// <param name="bSort">Flag wether items should be sorted or not</param>
        protected SignatureCollector(ISelector selector, InputAssistantScope iasScope, bool bSort) : base(selector, iasScope)
        {
            _bSort = bSort;
        }

        /// <summary>
        /// Sort and convert LList to array of InputAssistantItems
        /// </summary>
        /// <returns>Sorted InputAssistantItems[]</returns>
        public IInputAssistantItem[] GetResult()
        {
            // Sorting happens at most once; the flag is cleared so later calls return the list in
            // its current order without sorting again.
            if (_bSort)
            {
                _resultListUnsorted.Sort(delegate (IInputAssistantItem left, IInputAssistantItem right)
                {
                    // Ordinal order by display name, using the current culture's string
                    // comparison.
                    return left.Name.CompareTo(right.Name);
                });
                _bSort = false;
            }
            // The caller gets a copy, so changes to the returned array do not touch the collected
            // list.
            IInputAssistantItem[] resultList = new IInputAssistantItem[_resultListUnsorted.Count];
            _resultListUnsorted.CopyTo(resultList, 0);
            return resultList;
        }
        /// <summary>
        /// Check if a signature can be passed to the callback function
        /// </summary>
        /// <param name="signature">Signature</param>
        /// <param name="signatureSelect">Parent Signature</param>
        /// <returns>If callback is null it's ok; If return is true, too; So return is only false, if callback exits and delivers false</returns>
        protected bool CheckSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent)
        {
            if (Selector.signatureCallback != null)
            {
                return Selector.signatureCallback(pcc,signature, signParent);
            }
            return true;
        }

        /// <summary>
        /// Checks if a variable can be passed to the callback function
        /// </summary>
        /// <param name="iapcc">Currently active precompile context</param>
        /// <param name="signature">Signature being at (start) point of parsing</param>
        /// <param name="variable">Variable in question</param>
        /// <param name="signTopLevel">Top level signature of Input Assitant (not necessarily the current!)</param>
        /// <returns>Result of CheckVariableCallback; if callback is not assigned, return "false"</returns>
        protected bool CheckVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
        {
            // Unlike CheckSignature, a missing variable callback rejects the variable rather than
            // accepting it; callers are expected to test the callback before calling this.
            if (Selector.variableCallback == null)
            {
                Debug.Assert(false);
                return false;
            }
            return Selector.variableCallback(pcc, signature, variable, signTopLevel);
        }

        #region Result Insertion
        /// <summary>
        /// Add IInputAssistantItem to current result
        /// </summary>
        /// <param name="item">Item</param>
        /// <returns>success</returns>
        protected bool AddResult(IInputAssistantItem item)
        {
            // Any exception from adding is swallowed and reported only through the return value;
            // callers here ignore it.
            try
            {
                _resultListUnsorted.Add(item);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        #endregion

        public override bool HasItems()
        {
            return (_resultListUnsorted.Count > 0);
        }

		/// <summary>
        /// Creates Input Assistant item for a generated item.
        /// </summary>
        /// <param name="signature">The signature of the POU or variable or whatever that the generated item represents</param>
        /// <param name="bSelectable">Flag wether the item should be selectable</param>
        /// <param name="stQualifiedName">Fully qualified name</param>
        /// <param name="stName">Name</param>
        /// <param name="generatedCodeInputAssistantItemProvider">Interface pointer to the IGeneratedCodeInputAssistantItemProvider object that was asked for the item, or <c>null</c> if no provider supplied the item, out</param>
        /// <returns> Input assistant item</returns>
        internal SignatureInputAssistantItem CreateGeneratedItem(ISignature signature, bool bSelectable, string stQualifiedName, string stName, out IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider)
		{
			// The out parameter is always assigned first, so it stays null whenever no provider is
			// found or an exception occurs.
			generatedCodeInputAssistantItemProvider = null;
			SignatureInputAssistantItem generated_item = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, signature, null, stName, stQualifiedName, bSelectable);
			bool bErrorOccurred = false;
			try
			{
				string item_provider_clsid = signature.GetAttributeValue("generated_intellisense_item");
				if(!string.IsNullOrEmpty(item_provider_clsid))
				{
					// The attribute value is expected to hold the GUID digits without braces, e.g.
					// "12345678-1234-1234-1234-123456789abc" becomes
					// "{12345678-1234-1234-1234-123456789abc}". A value in any other format makes
					// the Guid constructor throw, which lands in the catch below.
					Guid item_provider_guid = new Guid("{" + item_provider_clsid + "}");
					generatedCodeInputAssistantItemProvider = APEnvironment.TryCreateGeneratedCodeInputAssistantItemProvider(item_provider_guid);
					if(generatedCodeInputAssistantItemProvider != null)
					{
						// Icon, documentation and origin are taken from the provider only when one
						// exists; with no attribute or no provider the item keeps its default look
						// and no fallback icon is set.
						generated_item.SetIcon(generatedCodeInputAssistantItemProvider.SmallIcon);
						generated_item.SetHtmlDocumentation(generatedCodeInputAssistantItemProvider.GetHtmlDocumentation((signature.OrgName)));
						generated_item.Origin = generatedCodeInputAssistantItemProvider.Provider;
					}
				}
			}
			catch
			{
				//if anything goes wrong - use default values
				bErrorOccurred = true;
			}
			
			// The fallback icon is applied only after an exception, not when the provider is
			// simply missing.
			if(bErrorOccurred)
			{
				generated_item.SetIcon(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.UnknownItemSmall.ico"));
			}

			return generated_item;
		}
	}

    /// <summary>
    /// Collector for structured input assistant for instance paths
    /// </summary>
    internal class StructuredSignatureCollector : SignatureCollector
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selector">Selector</param>
        /// <param name="iasScope">Scope</param>
        /// <param name="bSort">Flag wether items should be sorted or not</param>
        public StructuredSignatureCollector(ISelector selector, InputAssistantScope iasScope, bool bSort) : base(selector, iasScope, bSort)
        {
        }
        LDictionary<IntPlusGuid, IInputAssistantItem> _items = new LDictionary<IntPlusGuid, IInputAssistantItem>();
        LDictionary<string, IInputAssistantItem> _namespaceItems = new LDictionary<string, IInputAssistantItem>();
        /// <summary>
        /// Every precompile context is walked; filtering happens per signature in the overload
        /// below.
        /// </summary>
        protected override bool Accept(IAPreCompileContext iapcc)
        {
            return true;
        }

        protected override bool Accept(IAPreCompileContext iapcc,ISignature signature, ISignature signParent, string stQualifier)
        {
            IPreCompileContext pcc = iapcc.PCC;

            //check filters
            if (!CheckSignature(pcc, signature, signParent))
                return false;
            
            // A signature without a node in the project tree is shown only if it is a generated
            // item.
            ISVNode svNode = _iasScope.GetSVNode(signature, signParent);
            if (svNode == null)
            {
                //check if generated node via attribute

                if (signature.HasAttribute("generated_intellisense_item")
                    && Selector.subSignatureCallback == null)
                {
                    // Generated items are only added when no sub-signature callback is set, so
                    // sub-signature selection never lists them.
                    IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider = null;
					bool bSelectable = true;
					// Without a selector the generated item defaults to selectable.
					if(Selector != null)
						bSelectable = Selector.GetFlag(SelectorFlags.SignaturesSelectable);
					SignatureInputAssistantItem generated_item = CreateGeneratedItem(signature, bSelectable, signature.OrgName, signature.OrgName, out generatedCodeInputAssistantItemProvider);
                    // Generated items always go to the root (or the library's namespace item),
                    // never under a structuring node.
                    InsertItemToRoot(iapcc, generated_item);

                    if (Selector.variableCallback != null)
                    {
                        InsertVariables(generated_item, iapcc, signature, stQualifier, generatedCodeInputAssistantItemProvider);
                    }

					// sub signatures are normally only posted when this method signature is actually being called. 
					// For generated signatures however it makes sense to show sub signatures already at the item itself.
					bool bIsTopLevel = _iasScope.IsTopLevel(iapcc.PCC, signature, _signCurrent, true);
					if (bIsTopLevel || !Selector.GetFlag(SelectorFlags.TopLevelSignaturesOnly))
					{
						// Each sub-signature is listed as its own selectable generated item under
						// the parent item.
						List<ISignature> subsignatures = _iasScope.GetAllSubSignatures(signature, iapcc.PCC);
						if ((subsignatures != null) && (subsignatures.Count > 0))
						{
							foreach (ISignature subsignature in subsignatures)
							{
								// The out variable is reused here; after the loop it holds the
								// provider of the last sub-signature, not of the parent.
								SignatureInputAssistantItem generated_subsignatureitem = CreateGeneratedItem(subsignature, true, subsignature.OrgName, subsignature.OrgName, out generatedCodeInputAssistantItemProvider);
								generated_item.AddItem(generated_subsignatureitem);
							}
						}
					}
                }
            }
            else
            {
                ISVNode svNodeParent = svNode.Parent;
                // When the signature's own parent object differs from the given parent signature,
                // the item is placed under the given parent's node instead of the tree parent.
                if (signParent != null && signature.ParentObjectGuid != Guid.Empty && signature.ParentObjectGuid != signParent.ObjectGuid)
                {
                    svNodeParent = _iasScope.GetSVNode(signParent, signParent);
                }

                if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                {
                    InsertPropertyItem(iapcc, signature, signParent, svNode, svNodeParent, stQualifier);
                }
                else
                {
                    InsertSignatureItem(iapcc, signature, svNode, svNodeParent, stQualifier);
                }
                // Only items backed by a tree node report acceptance; the generated path above
                // falls through to false even when it inserted an item.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Insert a property (Get/Set functions under one item)
        /// </summary>
        /// <param name="iapcc">Precompile context</param>
        /// <param name="signature">Signature</param>
        /// <param name="svNode">SVNode of signature</param>
        /// <param name="svNodeParent">SVNode of signature's parent</param>
        /// <param name="stQualifier">Qualified path</param>
        /// <returns>Returns created item</returns>
        InputAssistantItemBase InsertPropertyItem(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, ISVNode svNode, ISVNode svNodeParent, string stQualifier)
        {
            Debug.Assert(svNode != null);
            Debug.Assert(signature != null);
            Debug.Assert(stQualifier != null);

            IPreCompileContext pcc = iapcc.PCC;

            // Accessor names map back to the property name, e.g. "__getSpeed" or "__setSpeed" both
            // become "Speed".
            string stPropertyName = signature.OrgName.Replace("__get", "");
            stPropertyName = stPropertyName.Replace("__set", "");

            IIdentifierInfo[] infoArray = pcc.GetIdentifierInfo(signature.ParentObjectGuid, stPropertyName);
            // Zero or several matches for the name are treated as not resolvable and nothing is
            // inserted.
            if (infoArray == null || infoArray.Length != 1)
            {
                return null;
            }
            IVariable propItem = infoArray[0].Variable;
            if (propItem == null || !propItem.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) 
                                 || VisibilityUtil.IsHiddenVariable(signature, propItem, GUIHidingFlags.MetaLevel))
            {
                return null;
            }

            // This check runs only for signatures from a library.
            if (!string.IsNullOrEmpty(signature.LibraryPath))
            {
                ISignature[] subsigs = ((ICompileContextCommon)pcc).GetSubSignatures(signature.ObjectGuid);
                string stGetProp = "__get" + propItem.OrgName;
                string stSetProp = "__set" + propItem.OrgName;
                bool bFoundGetter = false, bFoundSetter = false;
                int nFound = 0;
                foreach (ISignature sub in subsigs)
                {
                    if (String.Equals(sub.OrgName, stGetProp, StringComparison.OrdinalIgnoreCase))
                    {
                        if (sub.GetFlag(SignatureFlag.PropertyAccessor))
                        {
                            bFoundGetter = true;
                            nFound++;
                        }
                    }
                    else if (String.Equals(sub.OrgName, stSetProp, StringComparison.OrdinalIgnoreCase))
                    {
                        if (sub.GetFlag(SignatureFlag.PropertyAccessor))
                        {
                            bFoundSetter = true;
                            nFound++;
                        }
                    }
                    if (nFound >= 2) break;
                }
                if (bFoundGetter)
                {
                    if (bFoundSetter)
                    {
                        // In a library, when both a getter and a setter accessor are found among
                        // the sub-signatures, no property item is created here.
                        return null;
                    }
                }
            }

            bool bTransition = signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION);

            ISVNode svparent = null;
            // For a transition the item is named after its own node; otherwise after the parent
            // node.
            if (bTransition)
                svparent = svNode;
            else
                svparent = svNodeParent;
            Debug.Assert(svparent != null);

            string stName = svparent.Name;
            // Qualifier example: "Prg" and name "Speed" give "Prg.Speed"; an empty qualifier gives
            // just "Speed".
            string stNewQualifier = stQualifier.Length > 0 ? stQualifier + "." + stName : stName;

            PropertyInputAssistantItem item = new PropertyInputAssistantItem(_iasScope, _iapccTopLevel, signature, svparent, stName, stNewQualifier, true, bTransition);
            IntPlusGuid itemKey = new IntPlusGuid(svparent.ProjectHandle, svparent.ObjectGuid);
            // An existing entry for the same node keeps duplicates out; the new item is then
            // discarded and the stored one returned.
            if(_items.ContainsKey(itemKey))
            {
                return _items[itemKey] as InputAssistantItemBase;
            }

            if (Selector.variableCallback != null)
            {
                InsertVariables(item, iapcc, signature, stQualifier, null);
                // With variable filtering active, a property with no accepted variables is left
                // out entirely.
                if (item.ItemCount == 0)
                {
                    return null;
                }
            }
            bool isTopLevel = _iasScope.IsTopLevel(pcc, signature, _signCurrent, true);
            InputAssistantItemBase item_parent;
            if (!isTopLevel && svparent.Parent != null)
            {
                item_parent = InsertStructuringItem(iapcc, svparent.Parent);
                
                // The item is registered under the same key the duplicate check above uses.
                _items[itemKey] = item;
                item_parent.AddItem(item);
            }
            else
            {
                InsertItemToRoot(iapcc, item);
            }
            return item;
        }

        /// <summary>
        /// Check if the signature represents a structuring node because it's a folder or belongs to one of the InputAssistantParam's typesToExclude
        /// </summary>
        /// <param name="svNode">SVNode to check</param>
        /// <returns>feedback if structuring node</returns>
        bool IsStructuringNode(PELTELOR.ElreVia.Core.Objects.ISVNode svNode)
        {
            // Folders and nodes without a meta object stub always count as structuring; otherwise
            // a node counts unless its object type is one of the excluded types.
            bool bStructuringNode = true;
            if (svNode.IsFolder)
                return true;

            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjectStub = svNode.GetMetaObjectStub();
            if (metaObjectStub == null)
                return true;

            if (Selector.typesToExclude != null)
            {
                foreach (Type type in Selector.typesToExclude)
                {
                    if (type.IsAssignableFrom(metaObjectStub.ObjectType))
                    {
                        bStructuringNode = false;
                        break;
                    }
                    else
                        bStructuringNode = true;
                }
            }
            else
                bStructuringNode = true;

            return bStructuringNode;
        }

        /// <summary>
        /// Insert a signature
        /// </summary>
        /// <param name="iapcc">Precompile context</param>
        /// <param name="signature">Signature</param>
        /// <param name="svNode">SVNode of signature</param>
        /// <param name="svNodeParent">SVNode of signature's parent</param>
        /// <param name="stQualifier">Qualified path</param>
        /// <returns>Returns created item</returns>
        InputAssistantItemBase InsertSignatureItem(IAPreCompileContext iapcc,
            ISignature signature, ISVNode svNode, ISVNode svNodeParent, string stQualifier)
        {
            Debug.Assert(svNode != null);
            Debug.Assert(signature != null);
            Debug.Assert(stQualifier != null);

            #region Build item
            IntPlusGuid svNodeKey = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
            string stName = signature.OrgName;
            string stNewQualifier = stQualifier.Length > 0 ? stQualifier + "." + stName : stName;
            bool bSelectable;
            if (Selector.variableCallback == null || Selector.GetFlag(SelectorFlags.SignaturesSelectable))
            {
                bSelectable = true;
            }
            else
            {
                bSelectable = false;
            }
            SignatureInputAssistantItem item = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, signature, null, stName, stNewQualifier, bSelectable);
            // In test-if-empty mode one found entry is enough, so the first inserted item stops
            // further signature processing.
            if (Selector.GetFlag(SelectorFlags.TestIfEmpty) && HasItems())
            {
                return null; //we have only to test for variables or signatures on the top level.
                //Since signatures are a leaf node in this case, it's enough to test for any signature 
                //(only variables are relevant). This false item will never be inserted.
            }

            IPreCompileContext pcc = iapcc.PCC;
            if (Selector.variableCallback != null)
            {
                InsertVariables(item, iapcc, signature, stQualifier, null);
                // With variable filtering active, a signature with no accepted variables is left
                // out entirely.
                if (item.ItemCount == 0)
                {
                    return null;
                }
            }
            #endregion

            bool bIOCfgGVL = Common.IsIOConfigGVL(signature);
			bool bMayStructure = true;
            // With structuring names requested, an IO configuration list is moved above its PLC
            // logic node and is then structured like any other signature, but not stored in the
            // lookup.
            if (bIOCfgGVL && Selector.GetFlag(SelectorFlags.UseStructuringNames))
            {
                if (svNodeParent != null && typeof(IPlcLogicObject).IsAssignableFrom(svNodeParent.ObjectType))
                {
                    svNodeParent = svNodeParent.Parent;
                }
                bIOCfgGVL = false;
				bMayStructure = false;
            }

            // Callable child methods of the current signature skip structuring and go straight to
            // the root.
            if (svNodeParent != null && !bIOCfgGVL && !Common.IsCallableChildMethod(signature, _signCurrent))
            {
                InputAssistantItemBase item_parent = InsertStructuringItem(iapcc, svNodeParent);
				//performance: items of main signatures are never searched for, so we do not need to store them for structuring in a dictionary.
				if (bMayStructure) //performance: to further reduce memory footprint we can avoid dictionary use here as well
					_items[svNodeKey] = item;
				item_parent.AddItem(item);

                bool isTopLevel = _iasScope.IsTopLevel(pcc, signature, _signCurrent, true);
                // A top-level signature with a parent object appears twice: under its structuring
                // node and at the root.
                if (isTopLevel && signature.ParentObjectGuid != Guid.Empty)
                {
                    InsertItemToRoot(iapcc, item);
                }
            }
            else
            {
                InsertItemToRoot(iapcc, item);
            }

            return item;
        }

        /// <summary>
        /// Insert all variables of a signature
        /// </summary>
        /// <param name="item">IAP of parent signature</param>
        /// <param name="iapcc">Precompile context</param>
        /// <param name="signature">Signature</param>
        /// <param name="stQualifier">Qualifier</param>
		/// <param name="generatedCodeInputAssistantItemProvider">Interface pointer to the IGeneratedCodeInputAssistantItemProvider object that was asked for the given generated item, or null if item is not a generated item or no provider supplied the parent item, in</param>
		void InsertVariables(InputAssistantItemBase item, IAPreCompileContext iapcc, ISignature signature, string stQualifier, IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider)
        {
            #region Get variables
			IPreCompileContext pcc = iapcc.PCC;
            // Top-level means the variables are usable without qualification, so they go to the
            // root and keep their bare names.
            bool isTopLevel = _iasScope.IsTopLevel(pcc, signature, _signCurrent, false);
            bool bIsIOGVL = Common.IsIOConfigGVL(signature);
			IVariable2[] variables = _iasScope.GetAllVariables(signature, ((ICompileContextCommon)pcc).ApplicationGuid);

            if (variables != null && variables.Length > 0)
			{
				foreach (IVariable2 var in variables)
				{
                    IType type = var.Type;
                    // Variables without a type are skipped before the filter is asked. The
                    // signature is also passed as the top-level one.
                    if (type == null || !Selector.variableCallback(iapcc.PCC, signature, var, signature))
						continue;
                    
                    string stVarName = var.OrgName;
					bool bSkip = false;

					//try to avoid method+property with the same name: try to find corresponding property
					//or method with same name in signature's subsignatures
					if (isTopLevel && var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
					{
						List<ISignature> subsignatures = _iasScope.GetAllSubSignatures(signature, pcc);
						if ((subsignatures != null) && (subsignatures.Count > 0))
						{
                            String getter = "__get" + stVarName;
                            String setter = "__set" + stVarName;
							foreach (ISignature subsignature in subsignatures)
							{
								if (subsignature.OrgName == getter || subsignature.OrgName == setter)
								{
                                    bSkip = (subsignature.GetFlag(PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag.POU) || subsignature.GetFlag(PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag.PropertyAccessor))
                                                && Common.IsDerived(pcc, subsignature, signature);

									break;
								}
							}
						}
					}
					if (bSkip)
						continue;
					
                    
                    #region Build item

                    string stVarQualifiedName;
					// Examples for variable "x" of signature "FB": top level gives "x", qualifier
					// "Prg" gives "Prg.FB.x", no qualifier gives "FB.x".
					if (isTopLevel)
					{
						stVarQualifiedName = stVarName;
					}
					else if (stQualifier.Length > 0)
					{
						stVarQualifiedName = stQualifier + "." + signature.OrgName + "." + stVarName;
					}
					else
					{
						stVarQualifiedName = signature.OrgName + "." + stVarName;
					}

                    bool bVarIsStructured = Common.IsStructured(var.Type);
                    bool bVarIsSelectable = IsAllowedType(pcc, var.Type, Selector);

					// For instance calls only structured, callable types are kept; references and
					// sub-signature-only mode stay visible but cannot be selected.
					if (Selector.GetFlag(SelectorFlags.InstanceCalls))
					{
						if (!bVarIsStructured)
							continue;

						bool bIsDirect;
						if (!IsCallable(pcc, type, Selector, null, out bIsDirect))
							continue;
							
						//A dynamic delta type should not be selectable
						//(in general: a reference to a (fb) instance. Arrays are not itested because
						// arrays of structured types cannot exist in ElreVia v2.3)
						if (type.Class == TypeClass.TreeRef || type.Class == TypeClass.TreeRef_AnyRef ||
							Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
						{
							bVarIsSelectable = false;
						}
					}
					
					 
					
					VariableInputAssistantItem varItem
                        = new VariableInputAssistantItem(_iapccTopLevel, var,
						stVarName, stVarQualifiedName, bVarIsSelectable, signature, Selector, bVarIsStructured);

					// IO configuration variables take their origin from where they are defined in
					// the source, not from the declaration.
					if (bIsIOGVL)
					{
						//for IO configuration we need to position the message at the location at which the variable
						//is defined (not declared!) in the root file.
                        varItem.Origin = Common.FindOriginBySourcePosition(pcc, var);
					}
					
					// Icon and documentation are replaced only when the provider returns a value;
					// otherwise the item keeps its defaults.
					if (generatedCodeInputAssistantItemProvider != null)
					{
						//item comes from a generated code provider => ask provider for icon and doco object
						System.Drawing.Icon varIcon = generatedCodeInputAssistantItemProvider.GetEmbeddedItemIcon(stVarName, signature.OrgName);
						if (varIcon != null)
							varItem.SetIcon(varIcon);

						string stVarHtmlDocumentation = generatedCodeInputAssistantItemProvider.GetEmbeddedItemHtmlDocumentation(stVarName, signature.OrgName);
						if (!string.IsNullOrEmpty(stVarHtmlDocumentation))
							varItem.SetHtmlDocumentation(stVarHtmlDocumentation);
					}
					#endregion

					if (isTopLevel)
					{
						InsertItemToRoot(iapcc, varItem);
					}
					else
					{
						item.AddItem(varItem);
					}
				}
			}
            #endregion
		}

        /// <summary>
        /// Insert a structuring item for a SVNode
        /// </summary>
        /// <param name="iapcc">Precompile context</param>
        /// <param name="svNode">SVNode</param>
        /// <returns>Returns created structuring item</returns>
        InputAssistantItemBase InsertStructuringItem(IAPreCompileContext iapcc, ISVNode svNode)
        {
            Debug.Assert(svNode != null);

            IPreCompileContext pcc = iapcc.PCC;
            IntPlusGuid svNodeKey = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
            // Each node gets one structuring item; repeated requests return the same instance so
            // children of one folder share a parent.
            if (_items.ContainsKey(svNodeKey))
            {
                return _items[svNodeKey] as InputAssistantItemBase;
            }

            InputAssistantItemBase item = new StructuringInputAssistantItem(_iasScope, svNode, !string.IsNullOrEmpty(pcc.LibraryPath));
            // The item is stored before its ancestors are resolved, so a later request for the
            // same node finds it and no second item is built.
            _items[svNodeKey] = item;
                        
            ISVNode svParent = svNode.Parent;
            // Ancestors that are not structuring nodes are skipped, so the item hangs under the
            // nearest structuring ancestor or the root.
            while (svParent != null && !IsStructuringNode(svParent))
            {
                svParent = svParent.Parent;
            }

            if (svParent != null)
            {
                InputAssistantItemBase item_parent = InsertStructuringItem(iapcc, svParent);
				//performance: structuring items of main signatures are never searched for, so we do not need to store them
				//in the _items hash table to save memory footprint.
				item_parent.AddItem(item);
            }
            else
            {
                InsertItemToRoot(iapcc, item);
            }

            return item;
        }

        /// <summary>
        /// Insert an item to the root of the IAS (structuring item if library, else typical item)
        /// </summary>
        /// <param name="iapcc">Precompile context</param>
        /// <param name="item">Item</param>
        void InsertItemToRoot(IAPreCompileContext iapcc, IInputAssistantItem item)
        {
            IPreCompileContext pcc = iapcc.PCC;
            Debug.Assert(pcc != null);
            Debug.Assert(item != null);
            // Project items go straight to the result list; library items are grouped under one
            // namespace item per library path.
            if (string.IsNullOrEmpty(pcc.LibraryPath))
            {
                AddResult(item); //avoid structure node since no additional categories (lib)
								//better performance - less nodes and execution and nested layers
								//to walk during selection and AddVariables() call of parent (when expanding the structure node)
                //(a library is counted as additional layer)
            }
            else
            {
                string stNamespace = _iasScope.GetNamespaceOfLibrary(pcc);

                InputAssistantItemBase namespaceItem = null;
                // Namespace items are keyed by library path, not by namespace name, so two
                // libraries sharing a namespace get separate entries.
                if (_namespaceItems.ContainsKey(pcc.LibraryPath))
                {
                    namespaceItem = _namespaceItems[pcc.LibraryPath] as InputAssistantItemBase;
                }
                if (namespaceItem == null)
                {
                    namespaceItem = new NamespaceInputAssistantItem(iapcc, stNamespace);
                    // The namespace item enters the result once, on first use for that library
                    // path.
                    AddResult(namespaceItem);
                    _namespaceItems[pcc.LibraryPath] = namespaceItem;
                    Debug.Assert(namespaceItem != null);
                }
                namespaceItem.AddItem(item);
            }
        }
    }
}
