/*
 * Turns the signatures that the base SignatureCollector visits into input-assistant items for a
 * flat list, where nested members appear as dotted, indexed or dereferenced paths rather than as a
 * tree. The two-argument Accept decides per signature: property accessors become one property
 * item, signatures with the generated_intellisense_item attribute get a generated item, and others
 * get a signature item. Whenever the selector has a variable callback, Accept also hands the
 * signature to AddVariables. AddVariables walks each variable and passes structured types to
 * AddComponents, which recurses through user-defined types, arrays and pointers, extending the
 * insert text with '.', '[]' or '^'. One dictionary per top-level variable travels through the
 * whole recursion and stops any member from being expanded twice; every result goes through
 * AddResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Utilities;



namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Flat variant of SignatureCollector: each nested member is emitted as its own item with a
    /// fully qualified insert text, e.g. 'a.b[]^.c' for a member c reached through an array of
    /// pointers.
    /// </summary>
    internal class FlatSignatureCollector : SignatureCollector
    {
        // --------------------------------------------------------------------
        #region constructor
        // --------------------------------------------------------------------
        public FlatSignatureCollector ( ISelector selector, InputAssistantScope iasScope, bool bSort ) : base ( selector, iasScope, bSort )
        {
        }
        // --------------------------------------------------------------------
        #endregion // constructor
        
        // --------------------------------------------------------------------
        #region protected methods
        // --------------------------------------------------------------------
        
        protected override bool Accept ( IAPreCompileContext iapcc )
        {
            // Every pre-compile context is accepted; all filtering happens per signature in the
            // other overload.
            return true;
        }
        
        /// <summary>
        /// Returns true when the signature produced an entry or was handed to AddVariables, and
        /// false when CheckSignature, Common.Check or one of the property lookups rejects it. The
        /// property branch is tested first, so a property accessor never reaches the generated or
        /// ordinary branches.
        /// </summary>
        protected override bool Accept ( IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier )
        {
            IPreCompileContext pcc = iapcc.PCC;

            // CheckSignature from the base class gates everything; a false result skips every
            // branch and falls through to the final return false.
            if ( CheckSignature ( pcc, signature, signParent ) )
            {
                // Top-level signatures are inserted by their bare name, all others with the
                // qualifier passed in; this call passes true as its last argument, while
                // AddVariables passes false.
                bool bIsTopLevel = _iasScope.IsTopLevel ( pcc, signature, _signCurrent, true ) ;

                // properties are not add as signatures, but as variables
                if ( signature.HasAttribute ( CompileAttributes.ATTRIBUTE_PROPERTY ) )
                {
                    // Accessor names carry a __get or __set marker, and stripping both gives the
                    // property name, e.g. '__getSpeed' becomes 'Speed'.
                    string name = signature.OrgName.Replace("__get", "");
                    name = name.Replace("__set", "");

                    // The property name must resolve to exactly one identifier in the parent
                    // object; no match or several matches reject the signature.
                    IIdentifierInfo[] aIdInfo = pcc.GetIdentifierInfo ( signature.ParentObjectGuid, name ) ;
                    if ( aIdInfo == null || aIdInfo.Length != 1 )
                    {
                        return false ;
                    }

                    IVariable propVariable = aIdInfo [ 0 ].Variable ;
                    // The identifier must be a variable that carries the property attribute itself
                    // and is not hidden from the input assistant.
                    if ( propVariable == null || ! propVariable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) ||
                        VisibilityUtil.IsHiddenVariable (signature, propVariable, GUIHidingFlags.InputAssistant) )
                    {
                        return false;
                    }

                    // A structured-view node that has a parent is required; without one the
                    // property is not offered.
                    ISVNode svNodeProperty = _iasScope.GetSVNode ( signature, signParent ) ;
                    if ( svNodeProperty == null )
                    {
                        return false ;
                    }
                    if ( svNodeProperty.Parent == null )
                    {
                        return false ;
                    }

                    string stInsertText = string.Empty;
                    if ( bIsTopLevel )
                    {
                        stInsertText = name;
                    }
                    else
                    {
                        // An empty qualifier leaves the bare name, so qualifier 'fb' with 'Speed'
                        // gives 'fb.Speed', but '' with 'Speed' gives 'Speed'.
                        stInsertText = stQualifier.Length > 0 ? stQualifier + "." + name : name;
                    }

                    // With a variable callback set, the property is not offered as a property
                    // item; AddVariables lists its variables instead, using the insert text as
                    // their qualifier.
                    if ( Selector.variableCallback != null )
                    {
                        AddVariables ( pcc, signature, stInsertText ) ;

                        return true ;
                    }
                    else
                    {
                        // The transition attribute of the accessor is forwarded to the property
                        // item.
                        bool transition = signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION);

                        PropertyInputAssistantItem item = new PropertyInputAssistantItem ( _iasScope, _iapccTopLevel, signParent, 
                            svNodeProperty, stInsertText, stInsertText, true, transition ) ;
                        AddResult ( item ) ;

                        return true ;
                    }
                }

                // Generated items are used only when no sub-signature callback is set; with one
                // set, such signatures fall through to the ordinary branch below.
                if ( signature.HasAttribute ( "generated_intellisense_item" ) 
                    && Selector.subSignatureCallback == null )
                {
                    if ( Common.Check ( signature ) )
                    {
                        string stInsertText = string.Empty ;
                        if ( bIsTopLevel )
                        {
                            stInsertText = signature.OrgName ;
                        }
                        else
                        {
                            stInsertText = stQualifier.Length > 0 ? stQualifier + "." + signature.OrgName : signature.OrgName ;
                        }
                
                        IGeneratedCodeInputAssistantItemProvider provider;
                        // Both text arguments receive the same qualified name.
                        SignatureInputAssistantItem item = CreateGeneratedItem ( signature, true, stInsertText, stInsertText, out provider );
                        AddResult ( item ) ;

                        return true ;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    
                    // Ordinary signatures follow the same qualification rule as above, then add
                    // either their variables plus an optional signature item, or only the
                    // signature item.
                    if ( Common.Check ( signature ) )
                    {
                        string stInsertText = string.Empty;
                        if ( bIsTopLevel )
                        {
                            stInsertText = signature.OrgName;
                        }
                        else
                        {
                            stInsertText = stQualifier.Length > 0 ? stQualifier + "." + signature.OrgName : signature.OrgName;
                        }

                        if ( Selector.variableCallback != null )
                        {
                            AddVariables ( pcc, signature, stInsertText ) ;

                            // In variable mode the signature itself is offered only when the
                            // selector also allows signatures to be selected.
                            if ( Selector.GetFlag ( SelectorFlags.SignaturesSelectable ) )
                            {
                                SignatureInputAssistantItem item = new SignatureInputAssistantItem ( _iasScope, _iapccTopLevel, signature, null, stInsertText, stInsertText, true ) ;
                                AddResult ( item ) ;
                            }

                            return true ;
                        }
                        else
                        {
                            SignatureInputAssistantItem item = new SignatureInputAssistantItem ( _iasScope, _iapccTopLevel, signature, null, stInsertText, stInsertText, true ) ;
                            AddResult ( item ) ;

                            return true ;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Reached only when CheckSignature rejects the signature.
            return false;
        }

        /// <summary>
        /// Lists the variables of a signature, prefixing non-top-level entries with stQualifier and
        /// a dot, and expands structured variables through AddComponents. It is only called after
        /// Selector.variableCallback was checked for null, since the callback is invoked below
        /// without a check.
        /// </summary>
        private void AddVariables ( IPreCompileContext pcc, ISignature signature, string stQualifier )
        {
            IVariable2[] aVars = _iasScope.GetAllVariables ( signature, pcc.ApplicationGuid ) ;

            // A null or empty variable array adds nothing.
            if ( aVars != null && aVars.Length > 0 ) 
            {
                bool bIsTopLevel = _iasScope.IsTopLevel ( pcc, signature, _signCurrent, false ) ;

                // For an IO-config GVL, each added item later gets an origin found from the
                // variable's source position.
                bool bIsVarIOConfigGVL = Common.IsIOConfigGVL ( signature );

                foreach ( IVariable2 var in aVars )
                {
                    // without a type, something went wrong, skip this variable
                    IType type = var.Type ;
                    // A variable without a type is skipped before the callback is asked.
                    if ( type == null ) 
                    {
                        continue ;
                    }

                    // Created fresh for each variable and seeded with it, so AddComponents will
                    // not expand this same variable again if it turns up among the members it
                    // walks.
                    LDictionary<IVariable, IVariable> htRecursionCheck = new LDictionary <IVariable, IVariable>() ;
                    htRecursionCheck [ var ] = var ;

                    // The selector callback decides whether the variable is offered at all; a
                    // rejected variable is neither listed nor expanded.
                    if ( Selector.variableCallback.Invoke ( pcc, signature, var, signature ) )
                    {
                        string stInsertText = var.OrgName ;
                        if ( ! bIsTopLevel )
                        {
                            stInsertText = stQualifier + "." + var.OrgName ;
                        }

                        // skip duplicate variables
                        // dirty but working: property-backing-variable parent is FB
                        // , in the db FB variable parent is the POU 
                        bool bDuplicateVar = false;
                        // Only top-level property variables are checked. If the signature has an
                        // accessor named '__get' or '__set' plus the variable name (e.g.
                        // '__getSpeed' for 'Speed') that is flagged as property or package and
                        // Common.IsDerived holds for it, the variable is dropped.
                        if (bIsTopLevel && var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                        {
                            List<ISignature> allSubSignatures = _iasScope.GetAllSubSignatures(signature, pcc);

                            if (allSubSignatures != null && allSubSignatures.Count > 0) 
                            {
                                foreach (ISignature subSignature in allSubSignatures) 
                                {
                                    if (subSignature.OrgName == "__get" + var.OrgName ||
                                        subSignature.OrgName == "__set" + var.OrgName)
                                    {
                                        bDuplicateVar = (subSignature.GetFlag(SignatureFlag.Property) || 
                                            subSignature.GetFlag(SignatureFlag.Package)) && 
                                            Common.IsDerived(pcc, subSignature, signature);
                                        // Only the first accessor whose name matches decides the
                                        // result.
                                        break;
                                    }
                                }

                                if (bDuplicateVar)
                                {
                                    continue; 
                                }
                            }
                        }

                        // A Temp variable only has its components added, and the loop then goes on
                        // with the next variable in the array.
                        if ( var.GetFlag ( VarFlag.Temp ) )
                        {
                            // top level variables are added as signatures, so we need only the components of struct variables
                            AddComponents ( pcc, var.Type, stQualifier, signature, null, htRecursionCheck ) ;

                            // The Temp variable gets no item of its own; AddComponents receives
                            // stQualifier, not the variable's insert text, so its components
                            // appear directly under the signature's qualifier.
                            continue ;
                        }

                        // bIsAllowedType controls only whether the variable's own item is added;
                        // structured variables are expanded either way.
                        bool bIsStructured = Common.IsStructured ( type ) ;
                        bool bIsAllowedType = IsAllowedType ( pcc, var.Type, Selector ) ;

                        // CallInstances: only instances and no marked variables
                        if ( Selector.GetFlag ( SelectorFlags.InstanceCalls ) )
                        {
                            // For instance calls only structured variables can lead to something
                            // callable, so all others are skipped entirely.
                            if ( ! bIsStructured )
                            {
                                continue ;
                            }

                            bool bIsCallable = false ;
                            // A variable whose type IsCallable rejects is skipped; the out flag
                            // then decides whether the variable is expanded instead of listed.
                            if ( ! IsCallable ( pcc, type, Selector, null, out bIsCallable ) )
                            {
                                continue ;
                            }

                            // Arrays, pointers, callable instances, or a selector asking for
                            // sub-signatures only get no item of their own; only their components
                            // are added, under the variable's insert text.
                            if ( type.Class == TypeClass.Array || type.Class == TypeClass.Pointer || bIsCallable || Selector.GetFlag ( SelectorFlags.SubSignaturesOnly ) )
                            {
                                AddComponents ( pcc, type, stInsertText, signature, null, htRecursionCheck ) ;
                                continue ;
                            }
                        }

                        // The item is built even when its type is not allowed, because its Icon is
                        // passed on to AddComponents for structured types.
                        VariableInputAssistantItem item = new VariableInputAssistantItem ( _iapccTopLevel, var, stInsertText, stInsertText, true, signature, Selector, false ) ;
                        if ( bIsAllowedType )
                        {
                            if ( bIsVarIOConfigGVL )
                            {
                                item.Origin = Common.FindOriginBySourcePosition(pcc, var);
                            }

                            AddResult ( item ) ;
                        }

                        if ( bIsStructured ) 
                        {
                            // Components are shown with the icon of this variable's item.
                            AddComponents ( pcc, type, stInsertText, signature, item.Icon, htRecursionCheck ) ;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recursively adds items for the parts of a type: members and, for instance calls,
        /// sub-signatures of user-defined types, element access of arrays and dereference of
        /// pointers. stQualifier is the text built so far, and htRecursionCheck is shared by the
        /// whole recursion for one top-level variable.
        /// </summary>
        private void AddComponents ( IPreCompileContext pcc, IType type, string stQualifier, ISignature signTopLevel, Icon icon, LDictionary<IVariable, IVariable> htRecursionCheck )
        {
            // Types of any class other than user-defined, array or pointer add nothing.
            switch ( type.Class )
            {
                case TypeClass.UserDef:
                    IUserdefType typeUsrDef = type as IUserdefType ;
                    if ( typeUsrDef == null )
                    {
                        return ;
                    }
                        
                    IPreCompileContext pccDeclaration = null ;
                    // The declaring signature is looked up together with its own pre-compile
                    // context; all further work on members uses pccDeclaration instead of pcc.
                    ISignature declSignature = _iasScope.FindSignature ( pcc, typeUsrDef, out pccDeclaration ) ;
                    if ( declSignature == null )
                    {
                        return ;
                    }

                    // call instances: actions and methods
                    if ( Selector.GetFlag ( SelectorFlags.InstanceCalls ) )
                    {
                        // Keyed by the name without accessor markers, so the first sub-signature
                        // for a given name is kept and later ones are ignored.
                        LDictionary<string, ISignature> dicSignaturesAlreadyAdded = new LDictionary<string, ISignature>();

                        // Only function blocks, programs and interfaces contribute sub-signatures.
                        if ( declSignature.POUType == Operator.FunctionBlock || 
                             declSignature.POUType == Operator.Program       || 
                             declSignature.POUType == Operator.Interface     )
                        {
                            List<ISignature> alSubSignatures = _iasScope.GetAllSubSignatures ( declSignature, pccDeclaration ) ;

                            if ( alSubSignatures != null && alSubSignatures.Count > 0 ) 
                            {
                                foreach ( ISignature sign in alSubSignatures ) 
                                {
                                    // Without a sub-signature callback, every sub-signature is
                                    // considered.
                                    if ( Selector.subSignatureCallback == null || Selector.subSignatureCallback.Invoke ( pccDeclaration, declSignature, sign ) )
                                    {
                                        // add only the first of the same signatures in libraries
                                        string stOrgName = String.Empty;
                                        
                                        // Package signatures that come from a library path are
                                        // skipped.
                                        if ( sign.GetFlag (SignatureFlag.Package) && !string.IsNullOrEmpty( sign.LibraryPath ) ) 
                                        {
                                            continue;   // package has been added earlier
                                        }

                                        // Variable proxies and signatures flagged as properties
                                        // are skipped here; accessors that only carry the property
                                        // attribute still pass and are merged by name below.
                                        if ( sign.GetFlag (SignatureFlag.VariableProxy) || sign.GetFlag (SignatureFlag.Property) ) 
                                        {
                                            continue;
                                        }

                                        // if property then the add through variable proxy
                                        if ( sign.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) )
                                        {
                                            // Example: '__getSpeed' and '__setSpeed' both reduce
                                            // to 'Speed', so only one entry is kept for the
                                            // property.
                                            stOrgName = sign.OrgName.Replace("__get", "");
                                            stOrgName = stOrgName.Replace("__set", "");
                                        }
                                        else
                                        {
                                            stOrgName = sign.OrgName ;
                                        }

                                        // only take the first
                                        if ( ! dicSignaturesAlreadyAdded.ContainsKey ( stOrgName ) )
                                        {
                                            dicSignaturesAlreadyAdded [ stOrgName ] = sign ;    
                                        }
                                    }
                                }
                            }
                        }

                        // Each kept name becomes a signature item whose insert text is the
                        // qualifier, a dot and the name, e.g. 'fb.Reset'.
                        foreach ( string name in dicSignaturesAlreadyAdded.Keys )
                        {
                            string stQualifierSVNode = stQualifier + "." + name ;

                            ISignature signItem = null;
                            if ( dicSignaturesAlreadyAdded.ContainsKey ( name ) )
                            {
                                signItem = dicSignaturesAlreadyAdded [ name ] ;
                            }
                                
                            ISignatureInputAssistantItem item = new SignatureInputAssistantItem ( _iasScope, _iapccTopLevel, signItem, signTopLevel, stQualifierSVNode, stQualifierSVNode, true ) ;
                            AddResult ( item ) ;
                        }
                    }

                    // add variables
                    IVariable2[] aVars = _iasScope.GetAllVariables ( declSignature, pccDeclaration.ApplicationGuid );
                    // Member variables come from the declaring signature; a null or empty result
                    // adds none.
                    if ( aVars != null && aVars.Length > 0 ) 
                    {
                        bool bIsVarIOConfigGVL = Common.IsIOConfigGVL ( declSignature );

                        foreach ( IVariable2 var in aVars )
                        {
                            IType varType = var.Type ;
                            if ( varType == null ) 
                            {
                                continue ; 
                            }

                            // Unlike AddVariables, a missing variable callback accepts every
                            // member.
                            if ( Selector.variableCallback == null || Selector.variableCallback.Invoke ( pccDeclaration, declSignature, var, signTopLevel ) )
                            {
                                // Each member is expanded at most once per top-level variable. For
                                // a type T with a member p of type pointer to T, expanding T
                                // records p, the pointer leads back to T, and p is then found in
                                // the dictionary and skipped, which ends the recursion.
                                if ( ! htRecursionCheck.ContainsKey ( var ) )
                                {
                                    htRecursionCheck [ var ] = var ;

                                    // E.g. qualifier 'fb' and member 'x' give 'fb.x'.
                                    string stVarQualifier = stQualifier + "." + var.OrgName;

                                    if ( var.GetFlag ( VarFlag.Temp ) )
                                    {
                                        // Temp members are flattened into the current qualifier
                                        // without their own name.
                                        AddComponents ( pccDeclaration, varType, stQualifier, signTopLevel, icon, htRecursionCheck ) ;
                                    }
                                    else
                                    {
                                        bool bIsStructured = Common.IsStructured ( varType ) ;
                                        bool bIsAllowedType = IsAllowedType ( pccDeclaration, var.Type, Selector ) ;
                                        
                                        // CallInstances: only instances and no marked variables
                                        if ( Selector.GetFlag ( SelectorFlags.InstanceCalls ) )
                                        {
                                            if ( ! bIsStructured )
                                            {
                                                continue ;
                                            }

                                            bool bIsCallable = false ;
                                            if ( ! IsCallable ( pccDeclaration, varType, Selector, null, out bIsCallable ) )
                                            {
                                                continue ;
                                            }

                                            // Same rule as in AddVariables: these members are only
                                            // expanded, under their own qualified name, and get no
                                            // item.
                                            if ( varType.Class == TypeClass.Array || varType.Class == TypeClass.Pointer || bIsCallable || Selector.GetFlag ( SelectorFlags.SubSignaturesOnly ) )
                                            {
                                                AddComponents ( pccDeclaration, varType, stVarQualifier, signTopLevel, null, htRecursionCheck ) ;
                                                continue ;
                                            }
                                        }

                                        // Same item rules as in AddVariables, but evaluated in the
                                        // declaring context.
                                        VariableInputAssistantItem item = new VariableInputAssistantItem ( _iapccTopLevel, var, stVarQualifier, ( stVarQualifier ), true, signTopLevel, Selector, false ) ;
                                        if ( bIsAllowedType )
                                        {
                                            if ( bIsVarIOConfigGVL )
                                            {
                                                item.Origin = Common.FindOriginBySourcePosition(pccDeclaration, var);
                                            }

                                            AddResult ( item ) ;
                                        }

                                        if ( bIsStructured ) 
                                        {
                                            AddComponents ( pccDeclaration, varType, stVarQualifier, signTopLevel, icon, htRecursionCheck ) ;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    break ;

                case TypeClass.Array:
                    IArrayType arrayType = type as IArrayType ;
                    if ( arrayType == null ) 
                    {
                        break ;
                    }

                    // Only arrays of structured elements are offered; the element access is
                    // written as the qualifier plus '[]', e.g. 'arr[]', with no index.
                    if ( Common.IsStructured ( arrayType.Base ) )
                    {
                        bool bIsTypeAllowed = IsAllowedType ( pcc, arrayType.Base, Selector ) ;
                        
                        // only instances and no variables can be called
                        if ( Selector.GetFlag ( SelectorFlags.InstanceCalls ) )
                        {
                            bool bIsCallable = false ;
                            if ( ! IsCallable ( pcc, arrayType.Base, Selector, null, out bIsCallable ) )
                            {
                                break ;
                            }

                            // For instance calls, an element type that is callable, an array or a
                            // pointer, or a sub-signatures-only selector gets no access item but
                            // is still expanded below; an element type that IsCallable rejects
                            // stops here.
                            if ( arrayType.Base.Class == TypeClass.Array || arrayType.Base.Class == TypeClass.Pointer || bIsCallable || Selector.GetFlag ( SelectorFlags.SubSignaturesOnly ) )
                            {
                                bIsTypeAllowed = false ;
                            }
                        }
                        string stInsertText = stQualifier + "[]";

                        if ( bIsTypeAllowed )
                        {
                            AccessInputAssistantItem item = new AccessInputAssistantItem ( _iapccTopLevel, arrayType.Base, stInsertText, stInsertText, true, false, signTopLevel, icon, Selector, _iasScope ) ;
                            AddResult ( item ) ;
                        }

                        // Elements are expanded under 'arr[]', so their members show as 'arr[].x'.
                        AddComponents ( pcc, arrayType.Base, stInsertText, signTopLevel, icon, htRecursionCheck ) ;
                    }
                    break ;

                case TypeClass.Pointer:
                    IPointerType pointerType = type as IPointerType ;
                    if ( pointerType == null ) 
                    {
                        break ;
                    }

                    // Computed before the structured check but used only inside it; a
                    // non-structured base type adds nothing.
                    bool bBaseIsAllowed = IsAllowedType ( pcc, pointerType.Base, Selector ) ;

                    if ( Common.IsStructured ( pointerType.Base ) )
                    {
                        // only instances and no variables can be called
                        if ( Selector.GetFlag ( SelectorFlags.InstanceCalls ) )
                        {
                            bool bIsCallable = false ;
                            if ( ! IsCallable ( pcc, pointerType.Base, Selector, null, out bIsCallable ) )
                            {
                                // Returns from the method instead of leaving the switch; nothing
                                // follows the switch, so the effect is the same.
                                return ;
                            }

                            if ( pointerType.Base.Class == TypeClass.Array || pointerType.Base.Class == TypeClass.Pointer || bIsCallable || Selector.GetFlag ( SelectorFlags.SubSignaturesOnly ) )
                            {
                                bBaseIsAllowed = false ;
                            }
                        }

                        // Dereference is written with '^', e.g. 'p^', and members follow as
                        // 'p^.x'.
                        string stInsertText = stQualifier + "^" ;
                        if ( bBaseIsAllowed )
                        {
                            AccessInputAssistantItem item = new AccessInputAssistantItem ( _iapccTopLevel, pointerType.Base, stInsertText, stInsertText, true, false, signTopLevel, icon, Selector, _iasScope ) ;
                            AddResult ( item ) ;
                        }

                        AddComponents ( pcc, pointerType.Base, stInsertText, signTopLevel, icon, htRecursionCheck ) ;
                    }
                    break ;
            }
        }

        // --------------------------------------------------------------------
        #endregion // protectd methods
    }
}
