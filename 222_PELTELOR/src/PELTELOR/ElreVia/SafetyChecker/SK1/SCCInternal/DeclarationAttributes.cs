using System;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Messages;

using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Declaration;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.ScopeFolding;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal {
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class DeclarationAttributes
        : IPositionProvider      // where it is declared
        , ITypeProvider          // effective typename in declaration
        , IScopeProvider         // declared on
    {
        XIdentifier _identVarname;		// name where the attributes apply
        SCCOutputPosition _declpos;		// position in declaration table
        FullScope _scopeInDeclEntry;	// declared on in declaration table

        string _stEffectiveTypename;	// typename of the element where we point to
        TypeClass _tcEffective;			// typeclass of the element where we point to

        AbstractObjectProvider _oproDefnOfInsttype;
        // effective position of element where we point to:
        // non-null: declaration of external global
        DeclarationAttributes _attrResolvedGlobal;
        // non-null: declaration of aggregate (structure name before selector '.')
        DeclarationAttributes _attrAggregateRef;
        // non-null: declaration of structure element (structure element after selector '.')
        DeclarationAttributes _attrElementInAggregateType;

        // number of accesses
        int _nImported;        // used if IsVarExternal
        int _nReads;
        int _nAssignAndAdr;
        int _nCalls;            // only fbs or prgs or programminterfaces

        // first occurrence
        SCCOutputPosition _posFirstReadUse;     // variables read in code
        SCCOutputPosition _posFirstLValueUse;   // variables (partially) assigned to in code
                                                // or used as VAR_IN_OUT in code
        SCCOutputPosition _posFirstCalleeUse;   // callee fb instances i.e. referenced from code,
                                                // only if called within code
        SCCOutputPosition _posFirstCalleeUseInUserCode;   // callee fb instances i.e. referenced
                                                // from code, but not within formula instance code
        internal XIdentifier VarIdent {
            get { return _identVarname;}
        }
        internal DeclarationAttributes(DeclarationEntry entry, ICodeObject o,
            int nSignificantCharacters)
        {
            _scopeInDeclEntry = entry.Scope;
            string stVarname = o.StringTable.GetString(entry.VarnameID);
            string stObjName = o.ObjectMetaInfo.ObjectName;
            _identVarname = new XIdentifier(stVarname, stObjName, nSignificantCharacters);
        }
        // meaning: an image of an agggregate in use
        private DeclarationAttributes(FullScope scope, XIdentifier ident) {
            _scopeInDeclEntry = scope;
            _identVarname = ident;
        }
        /// <summary>
        /// Builds a new view of this aggregate for a called POU; the aggregate reference is
        /// shallow-cloned so redirecting its instance type does not change the shared original.
        /// </summary>
        internal DeclarationAttributes RedirectAggregateToPou(
            AbstractObjectProvider oproCalledPou,
            DeclarationAttributes attrElemInPou)
        {
            if (oproCalledPou == null) {
                throw new ArgumentNullException("oproCalledPou");
            }
            if (attrElemInPou == null) {
                throw new ArgumentNullException("attrElemInPou");
            }
            DeclarationAttributes newAttrs = new DeclarationAttributes(
                this._scopeInDeclEntry, this._identVarname);
            newAttrs._declpos = this._declpos;
            newAttrs._oproDefnOfInsttype = this._oproDefnOfInsttype;
            newAttrs._attrResolvedGlobal = this._attrResolvedGlobal;
            if (this._attrAggregateRef == null) {
                newAttrs._attrAggregateRef = null;  // same as init
            } else {
                newAttrs._attrAggregateRef = (DeclarationAttributes)
                    this._attrAggregateRef.MemberwiseClone();
                // cloned attrs, but the cloned attrs _oproDefnOfInsttype is the
                // pou code where this global variable has been declared:
                // redirect
                newAttrs._attrAggregateRef._oproDefnOfInsttype = oproCalledPou;
            }
            newAttrs._attrElementInAggregateType = attrElemInPou;
            // The effective type comes from the element inside the POU, not from the aggregate
            // itself.
            newAttrs._tcEffective = attrElemInPou._tcEffective;
            newAttrs._stEffectiveTypename = attrElemInPou._stEffectiveTypename;
            return newAttrs;
        }
        internal void InitializeFromDeclaration(AbstractDeclarationProvider dpro)
        {
            _declpos = dpro.PPosition;
            _scopeInDeclEntry = dpro.PEntry.Scope;
            int dummyvalue;
            dpro.PEntryTypeAndValue(out _stEffectiveTypename, out _tcEffective,
                out dummyvalue);
        }
        internal void SetUserDefinitionOfInsttype(AbstractObjectProvider oproInsttype) {
            _oproDefnOfInsttype = oproInsttype;
        }
		internal void SetResolvedRefOfGlobal(DeclarationAttributes attrGlobal) {
            // Every resolution counts one import on the global, which makes IsGlobalWithImports
            // true.
            attrGlobal._nImported++;
            _attrResolvedGlobal = attrGlobal;
		}
        // for external structures and unions:
        internal void SetResolvedRefOfAggregate(DeclarationAttributes attrAggInst,
            string stAggElem)
        {
            // for fb instance, here instance declaration of external fb in var_external
            _attrAggregateRef = attrAggInst;
            // for aggregate element, here variable declaration of external structure
            if (attrAggInst != null && attrAggInst._oproDefnOfInsttype != null) {
                DeclarationCursor curAgg = new DeclarationCursor(attrAggInst._oproDefnOfInsttype);
                // A missing element leaves the fields unset; the unknown identifier is reported
                // elsewhere.
                if (curAgg.MoveToFirstMatchingIec(stAggElem, false)) {
                    _attrElementInAggregateType = curAgg.PAttribs;
                    int dummyvalue;
                    curAgg.PEntryTypeAndValue(out _stEffectiveTypename,
                        out _tcEffective, out dummyvalue);
                } else {
                    // error: unknown identifier, will be reported
                }
            }
		}


	// kind of value
        public bool PIsElementary {
            get { return PTypeclass != TypeClass.UserdefType; }
        }
        internal bool IsGlobalWithImports {
            get { return _nImported > 0; }
        }
    // IPositionProvider
        public SCCOutputPosition PPosition { get { return _declpos; } }
        internal SCCOutputPosition FirstReadUse { get { return _posFirstReadUse; } }
        internal SCCOutputPosition FirstLValueUse { get { return _posFirstLValueUse; } }
        internal SCCOutputPosition FirstCalleeUse { get { return _posFirstCalleeUse; } }
        internal SCCOutputPosition FirstCalleeUseInUserCode {
            get { return _posFirstCalleeUseInUserCode; }
        }
    // IScopeProvider impl
        public FullScope PDecl {
            get { return _scopeInDeclEntry; }
        }
        /// <summary>
        /// Effective scope prefers the resolved global, then the aggregate element, then the own
        /// declaration.
        /// </summary>
        public FullScope PDefn {
            get {
                FullScope scopeEffective;
                if (_attrResolvedGlobal != null) {
                    scopeEffective = _attrResolvedGlobal._scopeInDeclEntry;
                } else {
                    if (_attrElementInAggregateType != null) {
                        scopeEffective = _attrElementInAggregateType._scopeInDeclEntry;
                    } else {
                        scopeEffective = _scopeInDeclEntry;
                    }
                }
                return scopeEffective;
            }
        }
    // ITypeProvider impl
        public string PTypename { get { return _stEffectiveTypename; } }
        public TypeClass PTypeclass { get { return _tcEffective; } }
        public AbstractObjectProvider PInsttype { get { return _oproDefnOfInsttype; } }
    // variable in use (access to fields)
		internal int VarExtGlobalNumLValueUses {
			// Counts the global's assignments from all importers, not only this declaration.
			get { return (_attrResolvedGlobal == null) ? 0 : _attrResolvedGlobal._nAssignAndAdr;}
		}
		internal IPositionProvider VarExtGlobalFirstLValueUse {
            get {
                return (_attrResolvedGlobal == null)
                    ? null
                    : new PositionProvider(_attrResolvedGlobal._posFirstLValueUse);
            }
		}
        // variable in use (access to fields)
		internal DeclarationAttributes VarSubAggregateRef {
			get { return _attrAggregateRef; }
		}
		internal AbstractObjectProvider VarSubTypeOfAggregate {
			get { return (_attrAggregateRef == null) ? null : _attrAggregateRef._oproDefnOfInsttype;}
		}
		internal IPositionProvider VarSubPositionInAggregateType {
			get { return _attrElementInAggregateType; }
		}
    // access
        internal void AddRead(IPositionProvider pp) {
            // Only the first position is kept; the count still grows on every access.
            if (_posFirstReadUse == null) {
                _posFirstReadUse = pp.PPosition;
            } else {
                // already recorded at first occurrence
            }
            _nReads++;
            // Reads propagate to the resolved global and to the aggregate, so those records count
            // uses made through externals and elements.
            if (_attrResolvedGlobal != null) {
                _attrResolvedGlobal.AddRead(pp);
            }
            if (_attrAggregateRef != null) {
                _attrAggregateRef.AddRead(pp);
            }
		}
        internal void AddLValueUse(IPositionProvider pp) {
            if (_posFirstLValueUse == null) {
                _posFirstLValueUse = pp.PPosition;
            } else {
                // already recorded at first occurrence
            }
            _nAssignAndAdr++;
            // Unlike reads, assignments are not passed on to the aggregate reference.
            if (_attrResolvedGlobal != null) {
                _attrResolvedGlobal.AddLValueUse(pp);
            }
		}
        internal void AddCall(SafetyCodeLevel level, IPositionProvider pp) {
            if (_posFirstCalleeUse == null) {
                _posFirstCalleeUse = pp.PPosition;
            } else {
                // already recorded at first occurrence
            }
            // Implicit-level calls set only the general first use, not the first use in user code.
            if (_posFirstCalleeUseInUserCode == null && level != SafetyCodeLevel.Implicit) {
                _posFirstCalleeUseInUserCode = pp.PPosition;
            } else {
                // already recorded at first occurrence
            }
            _nCalls++;
            if (_attrResolvedGlobal != null) {
                _attrResolvedGlobal.AddCall(level, pp);
            }
        }
    }
}
