/*
 * Collects the variables a selector accepts while precompile contexts are walked, and returns them
 * as input assistant items sorted by name. The shared base keeps results in a SortedList keyed by
 * item name and filters signatures and variables through the selector's variableCallback. The
 * structured collector nests each signature's variables under items for the signature's structure
 * nodes, building missing ancestor nodes on demand and grouping root items by namespace. The flat
 * collector adds each accepted variable directly, under a dotted qualified name. GetResult and
 * HasItems report what the Accept overrides have gathered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.InputAssistant
{
    internal abstract class VariableCategoriesCollectorBase: PreCompileContextWalker
    {
        /// <summary>
        /// Keyed by item name, so results come out in name order. SortedList.Add throws when a name
        /// is already present.
        /// </summary>
        private SortedList _resultList = new SortedList();

        protected VariableCategoriesCollectorBase(ISelector selector, InputAssistantScope iaScope): base(selector, iaScope)
        {
        }

        public IInputAssistantItem[] GetResult()
        {
            // Copies the values in key order into a new array, so callers get a name-sorted
            // snapshot that later additions do not change.
            IInputAssistantItem[] items = new IInputAssistantItem[_resultList.Count];
            _resultList.Values.CopyTo(items, 0);
            return items;
        }

        /// <summary>
        /// Called once with a null variable to vet a whole signature, then once for each of its
        /// variables.
        /// </summary>
        protected bool Check(IPreCompileContext pcc, ISignature signature, ISignature signParent, IVariable variable)
        {
            // Selector.variableCallback is null for Input Assistant in poe's declaration part. 
            // Any variables are accepted to be displayed.
            return (this.Selector.variableCallback == null || this.Selector.variableCallback(pcc, signature, variable, null));
        }

        protected void AddResult(IInputAssistantItem item)
        {
            _resultList.Add((string) item.Name, item);
        }

        public override bool HasItems()
        {
            return _resultList.Count > 0;
        }
    }
    

    internal class StructuredVariableCategoriesCollector: VariableCategoriesCollectorBase
    {
        // For referring previously inserted InputAssistantItemBase.
        private Hashtable _items = new Hashtable();
        // For namespace.
        private Hashtable _namespaceItems = new Hashtable();

        public StructuredVariableCategoriesCollector(ISelector selector, InputAssistantScope iaScope): base(selector, iaScope)
        {
        }

        /// <summary>
        /// Every context is accepted; filtering happens in the signature overload.
        /// </summary>
        protected override bool Accept(IAPreCompileContext iapcc)
        {
            return true;
        }
    
        protected override bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
        {
            if (Check(iapcc.PCC, signature, signParent, null))
            {
                // A signature is placed only when the scope maps it to a structure node. Without a
                // node, or if Check fails, the method returns false and nothing is added.
                ISVNode svNode = _iasScope.GetSVNode(signature, signParent);
            
                if (svNode != null)
                {
                    // Item is inserted in proper structure according to svNode.
                    InsertSignatureItem(iapcc, signature, signParent, svNode, stQualifier);
                    return true;
                }
            }

            return false;
        }

        private void InsertSignatureItem(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, ISVNode svNode, string stQualifier)
        {
            System.Diagnostics.Debug.Assert(svNode != null);
            System.Diagnostics.Debug.Assert(signature != null);
            System.Diagnostics.Debug.Assert(stQualifier != null);

            IVariable[] vars = signature.All;
            IPreCompileContext pcc = iapcc.PCC;

            if ((vars != null) && (vars.Length > 0))
            {
                // Items are indexed by project handle plus object GUID, the same key
                // InsertStructuringItem uses. A later item for the same node therefore replaces
                // the earlier entry in _items.
                IntPlusGuid nid = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
                // Item is created and added.
                SignatureInputAssistantItem item = new SignatureInputAssistantItem(
                    this._iasScope,
                    iapcc, 
                    signature, 
                    null, 
                    signature.OrgName,
                    string.Empty,
                    false);

                int variableCount = 0;
                foreach (IVariable var in vars)
                {
                    // A variable that throws while being checked or wrapped is skipped, and the
                    // rest of the signature is still processed.
                    try
                    {
                        if (Check(iapcc.PCC, signature, signParent, var))
                        {
                            string varOrgName = var.OrgName;

                            string varQualifier;
                            // The qualified name depends on where the signature lives. Traced for
                            // variable x of signature GVL: inside the selector's own object it is
                            // "x"; with qualifier "Lib" it is "Lib.GVL.x"; with an empty qualifier
                            // it is "GVL.x".
                            if (signature.ObjectGuid == this.Selector.objectGuid) // in current namespace
                            {
                                varQualifier = varOrgName;
                            }
                            else if (stQualifier.Length > 0)
                            {
                                varQualifier = stQualifier + "." + signature.OrgName + "." + varOrgName;
                            }
                            else
                            {
                                varQualifier = signature.OrgName + "." + varOrgName;
                            }

                            string varViewName = varOrgName; 

                            item.AddItem(new VariableInputAssistantItem(iapcc, var, varViewName, varQualifier, true, signature, Selector, false));

                            variableCount ++;
                        }                        
                    }
                    catch
                    {}
                }

                // A signature with no accepted variable leaves no item and creates no parent
                // nodes.
                if (variableCount > 0)
                {
                    _items[nid] = item;

                    if (svNode.Parent != null)
                    {
                        IntPlusGuid parentId = new IntPlusGuid(svNode.Parent.ProjectHandle, svNode.Parent.ObjectGuid);
                        InputAssistantItemBase itemParent = _items[parentId] as InputAssistantItemBase;

                        if (itemParent == null)
                        {
                            // The parent item does not exist. Insert the parent with value null.
                            itemParent = InsertStructuringItem(pcc, svNode.Parent);
                            System.Diagnostics.Debug.Assert(itemParent != null);
                        }
                        
                        // Add item in the parent item.
                        itemParent.AddItem(item);
                    }
                    else
                    {
                        // Insert item in root directly.
                        InsertItemToRoot(pcc, item);
                    }
                }                
            }
        }

        private InputAssistantItemBase InsertStructuringItem(IPreCompileContext pcc, ISVNode svNode)
        {
            System.Diagnostics.Debug.Assert(svNode != null);

            IntPlusGuid nid = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
            // StructuringInputAssistantItem are created with text.
            // Consider insert location into project for the text.
            // Item is created and added.
            StructuringInputAssistantItem item = new StructuringInputAssistantItem(null, svNode, !string.IsNullOrEmpty(pcc.LibraryPath));

            // The item is registered before it is attached, so a later child of the same node
            // finds it in _items instead of creating a second structuring item.
            _items[nid] = item;

            if (svNode.Parent != null)
            {
                IntPlusGuid parentId = new IntPlusGuid(svNode.Parent.ProjectHandle, svNode.Parent.ObjectGuid);
                InputAssistantItemBase itemParent = _items[parentId] as InputAssistantItemBase;
            
                if (itemParent == null)
                {
                    // The parent item does not exist. Insert the parent item.
                    itemParent = InsertStructuringItem(pcc, svNode.Parent);
                    System.Diagnostics.Debug.Assert(itemParent != null);
                }
            
                // Add item in the parent item.
                itemParent.AddItem(item);
            }
            else
            {
                // Insert item in root directly.
                InsertItemToRoot(pcc, item);
            }

            return item;
        }

        private void InsertItemToRoot(IPreCompileContext pcc, IInputAssistantItem item)
        {
            System.Diagnostics.Debug.Assert(pcc != null);
            System.Diagnostics.Debug.Assert(item != null);

            // Root items of a context without a namespace go straight into the results. Otherwise
            // they gather under one namespace item per namespace string, which is created on first
            // use and added to the results only that once.
            if (pcc.Namespace == null || pcc.Namespace.Length == 0)  
            {   
                // Insert item to root.
                AddResult(item);  
            }
            else // insert namespace item
            {
                InputAssistantItemBase itemParent = _namespaceItems[pcc.Namespace] as InputAssistantItemBase;

                if (itemParent == null)
                {
                    // The namespace item does not exist. Insert the namespace item.
                    itemParent = new NamespaceInputAssistantItem(new IAPreCompileContext(pcc, pcc.Namespace, false), string.Empty);
                    AddResult(itemParent);
                    _namespaceItems[pcc.Namespace] = itemParent;
                    System.Diagnostics.Debug.Assert(itemParent != null);
                }
                
                // Add item in the parent item.
                itemParent.AddItem(item);            
            }            
        }
    }


    internal class FlatVariableCategoriesCollector: VariableCategoriesCollectorBase
    {
        public FlatVariableCategoriesCollector(ISelector selector, InputAssistantScope iaScope): base(selector, iaScope)
        {
        }

        /// <summary>
        /// Every context is accepted; the flat list is filtered per signature and variable in the
        /// other overload.
        /// </summary>
        protected override bool Accept(IAPreCompileContext iapcc)
        {
            return true;
        }
    
        protected override bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
        {
            IPreCompileContext pcc = iapcc.PCC;
            if (Check(pcc, signature, signParent, null))
            {
                IVariable[] vars = signature.All;
                if (vars != null)
                {
                    foreach (IVariable var in vars)
                    {
                        // An exception here drops only this variable. That includes SortedList.Add
                        // rejecting a name already collected.
                        try
                        {
                            if (Check(pcc, signature, signParent, var))
                            {
                                // Variables flagged NAMESPACE_PREVIEW are qualified by the
                                // signature's name instead of the passed qualifier.
                                if (var.GetFlag(VarFlag.NAMESPACE_PREVIEW))
                                {
                                    stQualifier = signature.OrgName;
                                }

                                // The view name and qualified name are the same string. For
                                // example, qualifier "GVL" and variable x give "GVL.x", while an
                                // empty qualifier gives just "x".
                                string stVarName = (stQualifier.Length > 0) ? stQualifier + "." + var.OrgName : var.OrgName;
                                VariableInputAssistantItem item = new VariableInputAssistantItem(new IAPreCompileContext(pcc, pcc.Namespace, false), var, stVarName, stVarName, true, signParent, this.Selector, false);
                                AddResult(item);
                            }
                        }
                        catch
                        {}
                    }
                }
                // Returns true once the signature passes Check, even if it has no variables or
                // none was accepted.
                return true;
            }

            return false;
        }
    }
}
