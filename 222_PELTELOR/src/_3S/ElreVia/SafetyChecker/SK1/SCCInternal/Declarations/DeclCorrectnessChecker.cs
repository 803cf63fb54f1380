/*
 * Category: Checker class.
 */

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations
{
    // -----------------------------------------------------------------------------

    [ConditionalActivateMessagesAttribute("AP.Safety")]

    /// <summary>
    /// This class is the implementation part of the correctness checker.
    /// </summary>
    internal class DeclCorrectnessChecker
    {
		// ---- Constants ----

        /// <summary>
        /// The character of an dot .
        /// </summary>
        private const char CH_DOT = '.';

        /// <summary>
        /// The string to identify a compound access element by element.
        /// </summary>
        private const string ST_DOT = ".";

        /// <summary>
        /// The infix to identify a confirmation byte name.
        /// </summary>
        private const string CONFIGBYTE_INFIX = ":CONFIG:";

        /// <summary>
        /// The distracting substitute for the CONFIGBYTE_INFIX.
        /// </summary>
        private const string CONFIGBYTE_INFIX_SUBST_FOR_CHECK = "_CONFIG_";

        // ---- Fields ----

        /// <summary>
        /// Access for messages.
        /// </summary>
        private Reporter _rep;

        /// <summary>
        /// Access for objects of the project model.
        /// </summary>
        private IAppContextProvider _appcontext;

        /// <summary>
        /// A potential position provider for inner parts.
        /// </summary>
        private IPositionProvider _pp;

        /// <summary>
        /// The decl-string useful for messages.
        /// </summary>
        private string _stDeclPos;

        /// <summary>
        /// The object-string useful for messages.
        /// </summary>
        private string _stObjPos;

        // ---- Constructor ----

        /// <summary>
        /// Initializes a new instance of the DeclCorrectnessChecker class.
        /// </summary>
        /// <param name="rep">The Reporter to use.</param>
        /// <param name="appcontext">The Access for objects of the project model to use.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="rep"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="appcontext"/> is null.</exception>
        internal DeclCorrectnessChecker(Reporter rep, IAppContextProvider appcontext)
        {
            if (rep == null)
            {
                throw new ArgumentNullException("rep");
            }
            if (appcontext == null)
            {
                throw new ArgumentNullException("appcontext");
            }
            _rep = rep;
            _appcontext = appcontext;
        }

        // ---- Methods ----

        #region === Impl DeclCorrectnessChecker ==============================

        /// <summary>
        /// Checks this declaration and stores the results in this cursor's data.
        /// </summary>
        /// <param name="ocurDeclcontext">The current object cursor of the declaration context.</param>
        /// <param name="dcur">The declaration cursor point to the current declaration to check.</param>
        /// <param name="refnEffectiveUserDeclarations">AttentionReferenceParameter sink for component information.</param>
        /// <param name="refnOutcommentedDeclarations">AttentionReferenceParameter sink for component information.</param>
        /// <exception cref="ArgumentNullException"><paramref name="ocurDeclcontext"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="dcur"/> is null.</exception>
        internal void CheckAndAttributeThis(
            ObjectCursor ocurDeclcontext,
            DeclarationCursor dcur,
            ref int refnEffectiveUserDeclarations, ref int refnOutcommentedDeclarations)
        {
            if (ocurDeclcontext == null)
            {
                throw new ArgumentNullException("ocurDeclcontext");
            }
            if (dcur == null)
            {
                throw new ArgumentNullException("dcur");
            }
            // The position provider and message strings are stored in fields so that every check
            // in this call reports at the current declaration. They must be set before any check
            // runs.
            _pp = dcur;
            _stObjPos = ocurDeclcontext.PObject.ObjectMetaInfo.ObjectName;

            // Get data of current declaration
            DeclarationAttributes declattr = dcur.PAttribs;
            declattr.InitializeFromDeclaration(dcur);
            string stDeclVarname = declattr.VarIdent.VisibleName;
            DeclarationEntry declentry = dcur.PEntry;
            FullScope declscope = declentry.Scope;
            string stTypename;
            TypeClass typeclass;
            int nValID;
            dcur.PEntryTypeAndValue(out stTypename, out typeclass, out nValID);

            _stDeclPos = stDeclVarname;
            if (declentry.OutCommented)
            {
                // Now: This is outcommented declaration
                // Unable to distinguish between user decl and PELTELOR internal decl for outcommented ones
                if (declscope.BaseScope != ScopeBase.VAR_SUB)
                {
                    refnOutcommentedDeclarations += 1;
                }
                return;
            }

            // Now: This is effective declaration, count it if declared by user
            bool bIsUserDeclaration =
                !(declscope.BaseScope == ScopeBase.VAR_GLOBAL && declscope.Modifier == ScopeModifier.IOAPI) &&
                declscope.BaseScope != ScopeBase.VAR_SUB &&
                !(declscope.BaseScope == ScopeBase.VAR_GLOBAL && declscope.Modifier == ScopeModifier.SYSONLY) &&
                !(declscope.BaseScope == ScopeBase.VAR_EXTERNAL && declscope.Modifier == ScopeModifier.SYSONLY);
            if (bIsUserDeclaration)
            {
                refnEffectiveUserDeclarations += 1;
            }

            // Get data of the declaration context
            ICodeObject obentryDeclcontext = ocurDeclcontext.PObject;
            IObjectMetaInfo infoObjectDeclcontext = obentryDeclcontext.ObjectMetaInfo;

            // Check current declaration's properties
            bool bContextIsLibraryElement = dcur.ContextIsLibraryElement;
            bool bScopeOk = MyCheckScopeRules(declscope, infoObjectDeclcontext.Type, infoObjectDeclcontext.Level);
            MyCheckNameValidForScopeInLevel(dcur, declattr, infoObjectDeclcontext.Level);
            bool bA38IsLatest;
            bool bA39IsLatest;
            MyCheckLocalNameConflict(dcur, declattr, infoObjectDeclcontext.Level, bContextIsLibraryElement, out bA38IsLatest, out bA39IsLatest);

            // Resolve declaration's dependencies
            if (declscope.BaseScope == ScopeBase.VAR_SUB)
            {
                // Note: Compo ref may be <compo>.<ident> or <ident>; contains access by dot(s)
                string stAggInst = dcur.PCompoAggregateRef;
                string stAggElem = dcur.PCompoElementRef;
                DeclarationAttributes attAgg = MyFindAggregateForSub(stDeclVarname, stAggInst, stAggElem, dcur.GetLookback());
                declattr.SetResolvedRefOfAggregate(attAgg, stAggElem);
            }
            else
            {
                // The global name rules also return the exported global that this declaration
                // imports. That global becomes the resolved reference of the declaration.
                DeclarationAttributes dattrGlobalRedundant = MyCheckGlobalNameRules(dcur, declattr, infoObjectDeclcontext, bContextIsLibraryElement, ocurDeclcontext.GetLookback(), bA38IsLatest, bA39IsLatest, bScopeOk);
                if (dattrGlobalRedundant != null)
                {
                    declattr.SetResolvedRefOfGlobal(dattrGlobalRedundant);
                }
            }
            // A subvar whose type is still an unresolved variable reference has no type of its own
            // to check. Its type comes from the aggregate element.
            if (declscope.BaseScope == ScopeBase.VAR_SUB && typeclass == TypeClass.UnresolvedVarRef)
            {
                // No further type dependencies
            }
            else if (typeclass != TypeClass.UserdefType)
            {
                MyCheckPredeftypeRefAndInit(infoObjectDeclcontext.Level, declattr, declattr, declentry.HasValueRef, nValID, obentryDeclcontext.ValueTable);
            }
            else
            {
                // Now: We have inst & type "ptrnamefb"
                ObjectAttributes attDeclobject = ocurDeclcontext.PAttribs;
                AbstractObjectProvider backrefObject = MyCheckUserdeftypeRef(ocurDeclcontext, attDeclobject, infoObjectDeclcontext, declscope, stTypename);
                declattr.SetUserDefinitionOfInsttype(backrefObject);

                if (declentry.HasValueRef)
                {
                    // A user-defined type with an initial value was already rejected by the scope
                    // rules. Getting here with one means the earlier check did not hold.
                    throw new InternalLogicErrorException();        // Already error at CheckScopeRules()
                }
            }
        }


        /// <summary>
        /// Checks this declaration for support.
        /// </summary>
        /// <param name="scope">The scope to check.</param>
        /// <param name="otypeDeclcontext">The object type of the declaration context.</param>
        /// <param name="levelDeclcontext">The safety level of the declaration context.</param>
        /// <returns>true if scope is good.</returns>
        private bool MyCheckScopeRules(FullScope scope, SafetyObjectType otypeDeclcontext, SafetyCodeLevel levelDeclcontext)
        {
            ScopeBase baseScope = scope.BaseScope;

            // Check base
            string stMsgBaseScraplet;
            Encode encodeDummy;
            if (!VarAndTypeRestrictions. RestrictScopes.IsBaseScopeAllowed(baseScope,
                otypeDeclcontext, levelDeclcontext, out stMsgBaseScraplet, out encodeDummy))
            {
                // A null message means the scope value has no user-level text. That is treated as
                // a malformed encoding and thrown rather than reported.
                if (stMsgBaseScraplet != null)
                {
                    _rep.UserError(_pp, stMsgBaseScraplet, baseScope);
                }
                else
                {
                    throw new ObjectEncodingException(_pp, encodeDummy, (int)baseScope);
                }
                return false;
            }

            // Check once more with modifier
            string stMsgModifierScraplet;
            if (!VarAndTypeRestrictions. RestrictModifiers.IsScopeModifierAllowed(baseScope, scope.Modifier, levelDeclcontext, out stMsgModifierScraplet, out encodeDummy))
            {
                // The same pattern applies to the modifier: a null text means an encoding fault,
                // not a user mistake.
                if (stMsgModifierScraplet != null)
                {
                    _rep.UserError(_pp, stMsgModifierScraplet, scope.Modifier, baseScope);
                }
                else
                {
                    throw new ObjectEncodingException(_pp, encodeDummy, scope);
                }
                return false;
            }

            return true;
        }


        /// <summary>
        /// Checks this declaration name for support.
        /// </summary>
        /// <param name="dpro">The declaration provider of the current declaration.</param>
        /// <param name="declattr">The attributes of the declaration.</param>
        /// <param name="contextlevel">The current SN level.</param>
        private void MyCheckNameValidForScopeInLevel(
            AbstractDeclarationProvider dpro, DeclarationAttributes declattr, SafetyCodeLevel contextlevel)
        {
            string stIdent = declattr.VarIdent.Unexpanded;

            FullScope declscope = declattr.PDecl;
            ScopeBase baseScope = declscope.BaseScope;
            switch (baseScope)
            {
                case ScopeBase.VAR_STATIC:
                case ScopeBase.VAR_EXTERNAL:
                case ScopeBase.VAR_GLOBAL:
                case ScopeBase.VAR_GLOBAL_OUTSIGN:
                case ScopeBase.VAR:
                    if (contextlevel == SafetyCodeLevel.Implicit)
                    {
                        // Name must not contain dot
                        string stTobechecked = declattr.VarIdent.VisibleName;
                        // The config-byte infix contains colons, which the object-name check would
                        // reject. The infix is replaced by an identifier-friendly substitute so
                        // that only the remaining name text is judged.
                        stTobechecked = stTobechecked.Replace(CONFIGBYTE_INFIX, CONFIGBYTE_INFIX_SUBST_FOR_CHECK);
                        Lexical.Checker.CheckObjnameIdentifier(contextlevel, stTobechecked, _rep, _pp, Encode.InputFilterObjectNameL01bc);
                    }
                    else
                    {
                        Lexical.Checker.CheckVarOrLabelIdentifier(stIdent, _rep, _pp, "L01aef_I35_I41_LMMIdentifierExpectedX");
                    }
                    break;
                case ScopeBase.VAR_INPUT:
                case ScopeBase.VAR_OUTPUT:
                case ScopeBase.VAR_IN_OUT:
                    Lexical.Checker.CheckVarOrLabelIdentifier(stIdent, _rep, _pp, "L01aef_I35_I41_LMMIdentifierExpectedX");
                    break;
                case ScopeBase.VAR_SUB:
                    // An implicit subvar name MUST contain a dot
                    if (!dpro.PIsCompoAccess)
                    {
                        throw new ObjectEncodingException(_pp, Encode.ImplicitDeclSubvarNameMustBePath, stIdent);
                    }
                    // But it must not have more than one dot
                    if (dpro.PCompoElementRef.Contains(ST_DOT))
                    {
                        throw new ObjectEncodingException(_pp, Encode.ImplicitDeclSubvarNotNestedL55, stIdent);
                    }
                    break;
                default:
                    throw new InternalLogicErrorException(CodesClass.Scopes);
            }
        }


        /// <summary>
        /// Checks this declaration for name conflicts with others in same object.
        /// </summary>
        /// <param name="dcur">The declaration cursor which points to declaration whose scope to find.</param>
        /// <param name="declattr">The attributes of the declaration.</param>
        /// <param name="contextlevel">The current SN level.</param>
        /// <param name="bContextIsLibraryElement">True if this declaration belongs to a library element.</param>
        /// <param name="bA38IsLatest">AttentionReferenceParameter sink.</param>
        /// <param name="bA39IsLatest">AttentionReferenceParameter sink.</param>
        private void MyCheckLocalNameConflict(
            DeclarationCursor dcur, DeclarationAttributes declattr, SafetyCodeLevel contextlevel,
            bool bContextIsLibraryElement,
            out bool bA38IsLatest, out bool bA39IsLatest)
        {
            // Get var ident
            XIdentifier idFound = declattr.VarIdent;

            // Accept for A38 & A39
            bool bOKAreLatest = false;
            bA39IsLatest = bOKAreLatest;
            bA38IsLatest = bOKAreLatest;

            // Check all declarations in this object before
            // Note: No resolutions needed from object decls
            if (!dcur.GetLookback().MoveToFirstMatchingIec(idFound, false))
            {
                // Check for exactly same name
                DeclarationCursor nLastSame = dcur.GetLookaheadForAnotherSignificant(idFound);
                if (nLastSame != null)
                {
                    while (nLastSame.MoveToNextSignificant(idFound))
                    {
                        // Now: We have identical identifiers
                        if (nLastSame.PIdentifier.IsMatchingIec(idFound))
                        {
                            // Only the first matching twin raises the error. Further twins add
                            // detail lines to the same message.
                            if (!bA38IsLatest)
                            {
                                // A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined
                                _rep.UserError(_pp, "A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined", idFound.VisibleName);
                            }
                            _rep.AddDetails(nLastSame, "_seeVariableExactlySameName");
                            // These two flags record which message was reported last, so that a
                            // following detail attaches to the right message and a new headline
                            // message is not repeated.
                            bA38IsLatest = true;
                            bA39IsLatest = false;
                        }
                    }
                }
            }

            // Check all declarations in this object after
            // Note: No resolutions needed from object decls
            bool bWarnConflicts = (Global.Rules.WarnObjectLimits(contextlevel, bContextIsLibraryElement) && (!Rules.Is3SInternalDeclaration(declattr.PDecl)));
            if (bWarnConflicts)
            {
                if (!dcur.GetLookback().MoveToNextSignificant(idFound))
                {
                    DeclarationCursor nLastSame = dcur.GetLookaheadForAnotherSignificant(idFound);
                    if (nLastSame != null)
                    {
                        while (nLastSame.MoveToNextSignificant(idFound))
                        {
                            // Now: We have some conflicting, but not identical decl var name
                            if (!Rules.Is3SInternalDeclaration(nLastSame.PDecl))
                            {
                                if (!bA39IsLatest)
                                {
                                    // A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant
                                    _rep.UserWarning(Warn.NoEffect, _pp, "A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant", idFound.VisibleName);
                                }
                                _rep.AddDetails(nLastSame, "_seeVariableXSameWithinY", nLastSame.PVarname, nLastSame.SignificantCharacters);
                                bA38IsLatest = false;
                                bA39IsLatest = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Do not check for potential conflicts w.r.t. significance
            }
        }


        /// <summary>
        /// Checks this declaration name against global conflicts.
        /// </summary>
        /// <param name="dpro">The declaration provider of the current declaration.</param>
        /// <param name="declattr">The attributes of the declaration.</param>
        /// <param name="contextinfo">The information about the object containing the declaration.</param>
        /// <param name="bContextIsLibraryElement">True if this declaration belongs to a library element.</param>
        /// <param name="ocurBack">The cursor moving back from the context.</param>
        /// <param name="bA38IsLatest">AttentionReferenceParameter sink.</param>
        /// <param name="bA39IsLatest">AttentionReferenceParameter sink.</param>
        /// <param name="bScopeOk">True if scope was found plausible.</param>
        /// <returns>The attributes of redundant global decl to be used as declaration, null if not found</returns>
        private DeclarationAttributes MyCheckGlobalNameRules(
            AbstractDeclarationProvider dpro, DeclarationAttributes declattr, IObjectMetaInfo contextinfo,
            bool bContextIsLibraryElement,
            ObjectCursor ocurBack, bool bA38IsLatest, bool bA39IsLatest, bool bScopeOk)
        {
            #region Find global ident and errors

            // Get data from this decl
            FullScope declscope = declattr.PDecl;
            XIdentifier declattridentUnexp = declattr.VarIdent;
            string stDeclType = declattr.PTypename;
            DeclarationAttributes declattrGlobalRedundant = null;

            // Get relevant flags
            bool bIecIsImportingExternal = Rules.IecIsImportingExternal(declscope);
            bool bWarnConflicts = Global.Rules.WarnObjectLimits(contextinfo.Level, bContextIsLibraryElement);
            bool bDeclIsConflicting = Rules.IsConflictingWithGlobal(declscope.BaseScope);
            bool bDeclIsExported = Rules.IecIsExportedGlobal(declscope);
            bool bDeclConflictsWithObject = Rules.IsConflictingWithObject(declscope, declattridentUnexp, contextinfo, bContextIsLibraryElement);
            bool bDeclIsGlobal = bDeclIsConflicting || bDeclIsExported;

            // Nothing to check for this decl
            if (!bDeclIsGlobal && !bDeclConflictsWithObject && !bIecIsImportingExternal)
            {
                return null;
            }

            // Iterate over all backward objects (if any)
            ocurBack.MoveNext(false);
            while (ocurBack.Valid)
            {
                ICodeObject objBack = ocurBack.PObject;
                ObjectAttributes attBack = ocurBack.PAttribs;
                IObjectMetaInfo objinfoBack = objBack.ObjectMetaInfo;
                bool bObjIsLibrary = ocurBack.PIsLibraryElement;
                // Significance conflicts are warned when either object asks for limit warnings.
                bool bWarnObjConflicts = bWarnConflicts || Global.Rules.WarnObjectLimits(objinfoBack.Level, bObjIsLibrary);

                // Check for var to object conflict
                if (bDeclConflictsWithObject)
                {
                    if (!Global.Checker.CheckVarToObjectConflict(
                        dpro, declattr, contextinfo, bContextIsLibraryElement,
                        attBack.ObjectIdent, ocurBack, _rep))
                    {
                        bA38IsLatest = bA39IsLatest = false;
                    }
                }

                // Now: declword could be found in this object
                DeclarationCursor nDeclback = DeclarationCursor.GetFirstSignificant(ocurBack, declattridentUnexp);
                if (nDeclback != null)
                {
                    do
                    {
                        #region Check decl of same name in backward object

                        DeclarationAttributes declattrBack = nDeclback.PAttribs;
                        FullScope scopeBack = declattrBack.PDecl;
                        XIdentifier declattridentBackUnexp = declattrBack.VarIdent;
                        bool bIdentsAreSame = declattridentBackUnexp.IsMatchingIec(declattridentUnexp);
                        bool bBackIsExported = Rules.IecIsExportedGlobal(scopeBack);
                        bool bBackIsConflicting = Rules.IsConflictingWithGlobal(scopeBack.BaseScope);

                        // Check error or warning for conflicting global declarations
                        if (bDeclIsGlobal && (bIdentsAreSame || bWarnObjConflicts))
                        {
                            // One is exported global and the other is conflicting
                            if ((bDeclIsConflicting && bBackIsExported) || (bDeclIsExported && bBackIsConflicting))
                            {
                                if (bIdentsAreSame)
                                {
                                    if (!bA38IsLatest)
                                    {
                                        // A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined
                                        _rep.UserError(_pp, "A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined", declattridentUnexp.VisibleName);
                                    }
                                    _rep.AddDetails(nDeclback, "_seeVariableExactlySameName");
                                    bA38IsLatest = true;
                                    bA39IsLatest = false;
                                }
                                else
                                {
                                    if (!bA39IsLatest)
                                    {
                                        // A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant
                                        _rep.UserWarning(Warn.NoEffect, _pp, "A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant", declattridentUnexp.VisibleName);
                                    }
                                    _rep.AddDetails(nDeclback, "_seeVariableXSameWithinY", declattridentBackUnexp.VisibleName, nDeclback.SignificantCharacters);
                                    bA38IsLatest = false;
                                    bA39IsLatest = true;
                                }
                            }
                        }

                        // Check redundant global decls for backward global decl (if any)
                        if (bIecIsImportingExternal && bBackIsExported && bIdentsAreSame)
                        {
                            // Both decls are to declare the same global
                            declattrGlobalRedundant = declattrBack;

                            attBack.Referenced += 1;

                            // Now: We have found backward declaration of an exported global
                            string stMsg;
                            // The modifier is checked before the type. When the modifier differs,
                            // the type mismatch is not reported.
                            if (!Rules.IecImportMatchesModifier(contextinfo.Level, declscope.Modifier, scopeBack.Modifier, out stMsg))
                            {
                                _rep.UserError(_pp, stMsg, declscope, declattridentUnexp.VisibleName);
                                _rep.AddDetails(nDeclback, "_seeReferredScopeXVarY", scopeBack, declattridentBackUnexp.VisibleName);
                                bA38IsLatest = bA39IsLatest = false;
                            }
                            else if (!Rules.IecImportMatchesType(stDeclType, nDeclback.PEntryTypename, out stMsg))   // Check data type
                            {
                                _rep.UserError(_pp, stMsg, stDeclType, declattridentUnexp.VisibleName);
                                _rep.AddDetails(nDeclback, "_seeReferredGlobalXTypeY",
                                    declattridentBackUnexp.VisibleName, nDeclback.PEntryTypename);
                                bA38IsLatest = bA39IsLatest = false;
                            }
                        }

                        #endregion
                    }
                    while (nDeclback.MoveToNextSignificant(declattridentUnexp));
                }

                // Move back one object
                ocurBack.MoveNext(false);
            }

            // Check for unresolved import of global
            if (bIecIsImportingExternal && declattrGlobalRedundant == null)
            {
                Helper.ErrorNoVarForExternal(_appcontext, _rep, _pp, declattridentUnexp);
            }

            #endregion

            return declattrGlobalRedundant;
        }

        // --- Impl Declarations ---

        /// <summary>
        /// Finds & attributes the aggregate declaration of this subvar declaration for final checking.
        /// </summary>
        /// <param name="stDeclName">The visible name of this decl.</param>
        /// <param name="stAggInst">The name of the aggr to find.</param>
        /// <param name="stAggElem">The structure element to access.</param>
        /// <param name="dcurAgg">The cursor to move to the aggr decl.</param>
        /// <returns>The attributes of the corresponding aggregate decl.</returns>
        private DeclarationAttributes MyFindAggregateForSub(string stDeclName, string stAggInst, string stAggElem, DeclarationCursor dcurAgg)
        {
            // Returns null when no earlier declaration names the aggregate. The subvar then stays
            // without a resolved aggregate.
            if (!dcurAgg.MoveToFirstMatchingIec(stAggInst, false))
            {
                return null;
            }

            string typenameAgg;
            TypeClass typeclassAgg;
            int nValidAgg;
            dcurAgg.PEntryTypeAndValue(out typenameAgg, out typeclassAgg, out nValidAgg);

            // A non-struct aggregate is reported, but its attributes are still returned, so
            // resolution continues.
            if (typeclassAgg != TypeClass.UserdefType)
            {
                _rep.UserError(_pp, "L53_LMMCompoAccessXNoStructY", stDeclName, stAggInst);
            }

            DeclarationAttributes attAgg = dcurAgg.PAttribs;
            Debug.Assert(attAgg != null);

            return attAgg;
        }


        // --- Impl FbType declarations ---

        /// <summary>
        /// Checks this FB type declaration.
        /// </summary>
        /// <param name="ocurDeclcontext">The current object cursor of the declaration context.</param>
        /// <param name="contextattr">The attributes of the declaration context.</param>
        /// <param name="contextinfo">The object info of the declaration context.</param>
        /// <param name="declscope">The scope of the declaration to be checked.</param>
        /// <param name="stThisFbtype">The name of the fbtype to check.</param>
        /// <returns>The backreference of the context fb type if any, else null.</returns>
        private AbstractObjectProvider MyCheckUserdeftypeRef(
            ObjectCursor ocurDeclcontext,
            ObjectAttributes contextattr,
            IObjectMetaInfo contextinfo, FullScope declscope, string stThisFbtype)
        {
            // Move to fb impl if any and check requirements from fb type
            ObjectCursor ocurBackFbimpl = ocurDeclcontext.GetLookback();
            // Only FB type implementations that appear before this object are found here. Forward
            // ones are handled further below.
            if (!ocurBackFbimpl.MoveToNextMatchingIec(stThisFbtype, false))
            {
                ocurBackFbimpl = null;
            }

            // Check definition itself for support
            if (!Lexical.Checker.CheckFbrefIdentifier(contextinfo.Level, stThisFbtype, _rep, _pp, "L01d_LMMTypeExpectedX"))
            {
                return null;
            }

            // Check declaration of variable controls if declaration is allowed w.r.t. type of FB type
            string stMsg;
            bool bSystemFbAllowedInExternal;
            bool bSystemFbAllowedInGlobal;
            if (!VarAndTypeRestrictions.RestrictFbinst.MayInstantiateAs(
                declscope, out stMsg, out bSystemFbAllowedInExternal, out bSystemFbAllowedInGlobal))
            {
                _rep.UserError(_pp, stMsg, declscope, _stDeclPos, stThisFbtype);
            }
            else if (!VarAndTypeRestrictions. Plcopen.FbtyperefAllowed(true, stThisFbtype))
            {
                _rep.UserError(_pp, "L03ac_L04_L10_L12_ReservedXUsedAsIdentifier", stThisFbtype);
            }
            else if (contextinfo.Level == SafetyCodeLevel.Basic &&
                !VarAndTypeRestrictions. Plcopen.FbtyperefAllowed(false, stThisFbtype))
            {
                _rep.UserError(_pp, "L20_bas_FbXOnlyInExtended", stThisFbtype);
            }
            else if (ocurBackFbimpl != null)
            {
                string stMsgArg;
                if (!VarAndTypeRestrictions.RestrictFbinst.MayInstantiateObjectInObject(
                    contextinfo.Type, ocurBackFbimpl.PObject.ObjectMetaInfo.Type, out stMsg, out stMsgArg))
                {
                    _rep.UserError(_pp, stMsg, ocurBackFbimpl.PObject.ObjectMetaInfo.ObjectName, stMsgArg);
                    _rep.AddDetails(ocurBackFbimpl.PPosONameOTypeOUseage, "_seeReferredObject");
                }
                else
                {
                    Encode encode;
                    if (!VarAndTypeRestrictions.RestrictFbinst.UsageAllowsFbinstInAndAs(contextinfo.Useage, bSystemFbAllowedInExternal, bSystemFbAllowedInGlobal, declscope.Modifier, ocurBackFbimpl.PObject.ObjectMetaInfo.Useage, out stMsg, out encode))
                    {
                        if (stMsg != null)
                        {
                            _rep.UserError(_pp, stMsg, stThisFbtype);
                            _rep.AddDetails(ocurBackFbimpl.PPosONameOTypeOUseage, "_seeReferredFbtype");
                        }
                        else
                        {
                            throw new ObjectEncodingException(encode, ocurBackFbimpl.PObject.ObjectMetaInfo.Useage);
                        }
                    }
                }
            }

            // With no backward implementation, a forward one may be located. It is marked as
            // forward referenced so that its own declarations later run the recursion check.
            if (ocurBackFbimpl == null)
            {
                // There is no fb implementation backward

                // Try forward
                AbstractObjectProvider backrefFwObject = Helper.ErrorFBRefButNoFBTypeBackward(contextinfo.Type, stThisFbtype, _appcontext, _rep, _pp);
                if (backrefFwObject != null)
                {
                    backrefFwObject.PAttribs.Referenced += 1;
                    backrefFwObject.PAttribs.IsForwardReferenced = true;
                    contextattr.FbTyperefs.Add(backrefFwObject.PAttribs);
                }

                // A forward reference never returns a backreference, even when one was found.
                return null;
            }

            ocurBackFbimpl.PAttribs.Referenced += 1;
            contextattr.FbTyperefs.Add(ocurBackFbimpl.PAttribs);

            string stHeadToRoot;
            // Recursion is only searched when this context object is itself referenced from an
            // earlier object. A context that nobody references yet cannot lie on a cycle.
            if (contextattr.IsForwardReferenced && MyCheckDataRecursion(contextattr, ocurBackFbimpl.PAttribs, out stHeadToRoot))
            {
                // The context name is put in front of the found path, so the message shows the
                // full cycle. For context A and path "B -> A", the text is "A -> B -> A".
                _rep.UserError(_pp, "V41_LMMDataRecursionX", string.Format("{0} -> {1}", contextinfo.ObjectName, stHeadToRoot));
            }

            return ocurBackFbimpl;
        }


        /// <summary>
        /// Checks for a data recursion.
        /// </summary>
        /// <param name="attSearchRoot">The root of the search tree.</param>
        /// <param name="attSearchHead">The head of the search tree.</param>
        /// <param name="stHeadToRoot">The found path from head to check recursion upwards.</param>
        /// <returns>true if a recursion was found.</returns>
        private bool MyCheckDataRecursion(ObjectAttributes attSearchRoot, ObjectAttributes attSearchHead, out string stHeadToRoot)
        {
            return MyCheckDataRecursion(attSearchRoot, attSearchHead, new HashSet<ObjectAttributes>(), out stHeadToRoot);
        }


        /// <summary>
        /// Checks for a data recursion, skipping heads that were already searched.
        /// </summary>
        /// <param name="attSearchRoot">The root of the search tree.</param>
        /// <param name="attSearchHead">The head of the search tree.</param>
        /// <param name="visited">The heads already searched.</param>
        /// <param name="stHeadToRoot">The found path from head to check recursion upwards.</param>
        /// <returns>true if a recursion was found.</returns>
        private bool MyCheckDataRecursion(ObjectAttributes attSearchRoot, ObjectAttributes attSearchHead, HashSet<ObjectAttributes> visited, out string stHeadToRoot)
        {
            // A cycle is found when walking the type references from the head leads back to the
            // root object. Identity of the attribute objects is what counts here, not name
            // equality.
            if (attSearchRoot == attSearchHead)
            {
                stHeadToRoot = attSearchRoot.ObjectIdent.VisibleName;
                return true;
            }

            if (!visited.Add(attSearchHead))
            {
                stHeadToRoot = null;
                return false;
            }

            // This is a depth-first walk over FbTyperefs with a visited set. Each path is
            // followed until it meets the root, runs out of references or reaches a searched head.
            foreach (var it in attSearchHead.FbTyperefs)
            {
                if (MyCheckDataRecursion(attSearchRoot, it, visited, out stHeadToRoot))
                {
                    // The path is built while the recursion unwinds, so it reads head first and
                    // root last. For a head B that refers to C, which refers to the root A, the
                    // text is "B -> C -> A".
                    stHeadToRoot = string.Format("{0} -> {1}", attSearchHead.ObjectIdent.VisibleName, stHeadToRoot);
                    return true;
                }
            }

            stHeadToRoot = null;
            return false;
        }


        // --- Impl Basic declarations ---

        /// <summary>
        /// Checks this predeftype declaration for support and initialization.
        /// </summary>
        /// <param name="contextlevel">The current SN level.</param>
        /// <param name="declscope">The scope of the decl to check.</param>
        /// <param name="btpEffectiveVarType">The typeclass of the declaration.</param>
        /// <param name="bHasInit">True if there is an initialization.</param>
        /// <param name="nInitValID">The ID of initialization literal.</param>
        /// <param name="valtab">The value table to get object for literal.</param>
        private void MyCheckPredeftypeRefAndInit(
            SafetyCodeLevel contextlevel, IScopeProvider declscope, ITypeProvider btpEffectiveVarType,
            bool bHasInit, int nInitValID, IValueTable valtab)
        {
            bool bLiteralIsLegal = true;

            // Check predeftype type, class, and scope
            string stMsg;
            if (!VarAndTypeRestrictions.Plcopen.PredeftypeAllowsVarUse(
                contextlevel, VarAndTypeRestrictions.VarUse.Decl, declscope, btpEffectiveVarType.PTypeclass, out stMsg))
            {
                _rep.UserError(_pp, stMsg, _stDeclPos, btpEffectiveVarType.PTypeclass);
                bLiteralIsLegal = false;
            }

            // Check variable init
            if (!bHasInit && !VarAndTypeRestrictions.RestrictInit.ScopeAllowsNoInit(declscope.PDecl, out stMsg))
            {
                _rep.UserError(_pp, stMsg, _stDeclPos);
            }
            else if (bHasInit)
            {
                Encode encode;
                if (!VarAndTypeRestrictions.RestrictInit.ScopeAllowsInit(declscope.PDecl.BaseScope, declscope.PDefn.BaseScope, out stMsg, out encode))
                {
                    if (stMsg == null)
                    {
                        throw new ObjectEncodingException(_pp, encode, _stDeclPos);
                    }
                    _rep.UserError(_pp, stMsg, _stDeclPos);
                }
                else
                {
                    // The literal is checked even when the type was rejected. bLiteralIsLegal
                    // tells that check whether the type was accepted.
                    Lexical.Checker.CheckValueLegalAndAllowed(true, bLiteralIsLegal, contextlevel, nInitValID, valtab, _rep, _pp);
                    TypeClass typeclassLit = valtab.GetValueType(nInitValID);
                    // By this point the literal has passed its legality check, so a type mismatch
                    // points to malformed implicit code and is thrown.
                    if (!Instructions.FlowRules.IsValueAssignableTo(typeclassLit, btpEffectiveVarType.PTypeclass))
                    {
                        throw new ObjectEncodingException(_pp, Encode.ImplicitCodeSubInitValTypeMismatch, btpEffectiveVarType.PTypeclass);
                    }
                }
            }
        }

        #endregion
    }
}
