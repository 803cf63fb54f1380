using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Typeprovider for NWLExport and NWLImport
	/// </summary>
	[TypeGuid("{476E7A2E-5867-46DF-86B3-C12A944BCDDC}")]
	public class TypeProvider : INWLTypeProvider
	{
		private int _nProjectHandle;

		private Guid _guidObject;

		private IPreCompileContext _precom = null;

		private IPrecompileScope5 _prescope = null;

        private LDictionary<string, IIdentifierInfo[]> _cache = new LDictionary<string, IIdentifierInfo[]>();

		/// <summary>
		/// Initializes this typeprovider.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="obj">The object where the types are requested for.</param>
        public void Initialize(int nProjectHandle, Guid obj)
        {
            _nProjectHandle = nProjectHandle;
            _guidObject = obj;

            // _precom is filled by the out parameter even if no signature is found. The scope is
            // created only when both are present.
            ISignature signPOU = APEnvironment.LanguageModelMgr.FindSignature(obj, out _precom);
            if (_precom != null && signPOU != null)
            {
                IPrecompileScope scope = _precom.CreatePrecompileScope(signPOU.ObjectGuid);
                _prescope = scope as IPrecompileScope5;
            }
        }

		/// <summary>
		/// Determines whether the en-input of a box is wired.
		/// </summary>
		/// <param name="ibtb">The box.</param>
		/// <returns>Returns true if it is connected, false if not.</returns>
		private bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
		{
			IBoxTreeBox5 ibtb5 = ibtb as IBoxTreeBox5;
			// An explicit En property takes precedence. Only when it is unset does the first input
			// parameter name "EN" count as a wired enable.
			if(ibtb5.En != null)
			{
				return (bool)ibtb5.En;					
			}
			string[] stParameter = ibtb.InputParams.Names;
			return (stParameter.Length >= 1 && stParameter[0] == "EN");
		}

		#region Datatype-Functions
		/// <summary>
		/// Gets the declaration informations for a variable.
		/// </summary>
		/// <param name="iop">The operand to be asked</param>
		/// <returns>Returns an identifier-info-array with 1 element, representing the variable declaration or else null.</returns>
		public IIdentifierInfo[] GetOperandDeclarationInfo(IOperand iop)
		{
            IIdentifierInfo[] ii = null;
            // Results are read from the cache but never stored in it here, so every miss queries
            // the precompile context again.
            if (_cache.TryGetValue(iop.OperandExpr, out ii))
                return ii;

			string stExpression = string.Empty;
			// Without a precompile context or a valid object guid there is nothing to resolve
			// against, and null is returned.
			if(iop.OperandExpr != null && _precom != null && _guidObject != Guid.Empty)
			{
				if(_precom != null)
				{
					stExpression = iop.OperandExpr;
					ii = _precom.GetIdentifierInfo(_guidObject, stExpression);
				}
				else if(_prescope != null)
				{
					stExpression = iop.OperandExpr;
					ii = _prescope.GetIdentifierInfo(stExpression);
				}
			}
			return ii;
		}

		/// <summary>
		/// Resolves the operand through the project declaration. Null means no declared type was
		/// found, so callers can fall back to the embedded type.
		/// </summary>
		private bool? IsBooleanFromDeclaration(IOperand iop)
		{
			IIdentifierInfo[] info = GetOperandDeclarationInfo(iop);
			
			if(info != null && info.Length != 0 && info[0].Type != null)
			{
				// The comparison ignores case, so "bool" and "SafeBool" both count as boolean. Any
				// other declared type gives false, not null.
				string stType = info[0].Type.ToString().ToUpperInvariant();
				if(stType.Equals("BOOL") || stType.Equals("SAFEBOOL"))
					return true;
				return false; 
			}
			return null;
		}

		/// <summary>
		/// Uses the type carried by the imported document. A null or whitespace-only type gives
		/// null so the caller can fall back to the declaration.
		/// </summary>
		private bool? IsBooleanFromEmbedded(IOperand iop)
		{
			if(iop.Type != null)
			{
				string stType = iop.Type.ToString().Trim().ToUpperInvariant();
				if(stType.Length > 0)
				{
					if(stType.Equals("BOOL") || stType.Equals("SAFEBOOL"))
						return true;
					return false;
				}
			}
			return null;
		}

		/// <summary>
		/// Determines whether an operand is boolean
		/// </summary>
		/// <param name="iop">The operand to find the type for</param>
		/// <param name="mode">The used mode.</param>
		/// <returns>Returns true if the operand is boolean, else false</returns>
		public bool IsBoolean(IOperand iop, TypeHandlingMode mode)
		{
			// An unknown result from every source ends as false, so an operand with no resolvable
			// type is never treated as boolean.
			bool? bType = null;
			switch(mode)
			{
				case TypeHandlingMode.OnlyDeclaration:
					bType = IsBooleanFromDeclaration(iop);
					break;
				case TypeHandlingMode.OnlyImportDocument:
					bType = IsBooleanFromEmbedded(iop);
					break;
				case TypeHandlingMode.DeclarationFirst:
					bType = IsBooleanFromDeclaration(iop);
					if(bType == null)
						bType = IsBooleanFromEmbedded(iop);
					break;
				case TypeHandlingMode.EmbeddedFirst:
					bType = IsBooleanFromEmbedded(iop);
					if(bType == null)
						bType = IsBooleanFromDeclaration(iop);
					break;
			}
			return bType != null && (bool)bType;
		}

		/// <summary>
		/// Determines whether a Box is pure ladder e.g. BOOL variables and OR or AND-Operators
		/// </summary>
		/// <param name="ibt">The BoxTree.</param>
		/// <param name="dm">The display mode.</param>
		/// <param name="mode">The mode how we decide a variable-is-boolean-question.</param>
		/// <param name="bFirst">if set to <c>true</c> if it is the first box in a branch.</param>
		/// <param name="stLegacyBranches">The variables which must be in curly braces.</param>
		/// <returns>Returns true if it is pure ladder, else false.</returns>
		public bool IsPureLadder(IBoxTree ibt, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] stLegacyBranches)
		{
			// Only the LD display can hold pure ladder. Every other mode reports false before the
			// tree is inspected.
			if(dm != NWLDisplayMode.LD)
				return false;

			if(ibt is IBoxTreeDemux)
				return true;

			IBoxTreeOperand iopRight = ibt as IBoxTreeOperand;
			if(iopRight != null)
			{
				// Operands listed as legacy branches must stay in curly braces, so they can never
				// count as pure ladder.
				if(stLegacyBranches != null)
				{
					for(int i = 0; i < stLegacyBranches.Length; i++)
					{
						if(stLegacyBranches[i] == iopRight.Operand.OperandExpr)
							return false;
					}
				}
				return IsBoolean(iopRight.Operand, mode);
			}

			if(ibt is IBoxTreeAssign)
				return false;

			
			IBoxTreeBox ibtb = ibt as IBoxTreeBox;
			if(ibtb != null) // operator
			{
				// A box with a wired enable input cannot be drawn as plain contacts.
				if(GetEnByPropertyOrParam(ibtb))
					return false;

				string stBoxtype = ibtb.BoxType.ToUpperInvariant().Trim();
				IBoxTree[] apElements = ibtb.InputItemList;
				IBoxTreeBox6 ibtb6 = ibt as IBoxTreeBox6;
				if(stBoxtype == "AND" || stBoxtype == "OR") 
				{
					// A set modifier on the AND or OR box itself rules out pure ladder.
					if(((IFlags2)((IBoxTree)ibtb).Flags).Modifier == FlagsModifier.Set)
						return false;
				}
				if(ibtb6 != null) 
				{
					if(stBoxtype == "OR" || stBoxtype == "AND") 
					{
						// Set modifiers and rising or falling edge flags on any input of an AND or
						// OR box also make it non-ladder.
						for(int i = 0; i < ibtb6.InputFlags.Length; i++) 
						{
							if(ibtb6.InputFlags[i].Modifier == FlagsModifier.Set)
								return false;
							if(ibtb6.InputFlags[i].Ftrig || ibtb6.InputFlags[i].Rtrig)
								return false;
						}
					}
				}
				if(stBoxtype == "AND" || stBoxtype == "OR") 
				{
					// After the first position in a branch, a negated output cannot be
					// represented, because the right box cannot be negated.
					if(!bFirst && ((IFlags2)((IBoxTree)ibtb).Flags).Negation2 == true) // Legacy since the right box cannot be negated
					{
						return false;
					}
					int iLoop = 0;
					// When the box is first in a branch, an AND skips input 0. For example, with
					// three inputs only indices 1 and 2 are checked.
					if(bFirst && stBoxtype == "AND")
						iLoop = 1;
					for(int i = iLoop; i < apElements.Length; i++) 
					{
						if(apElements[i] is IBoxTreeDemux) // Falling/Rising edge wired in a branch
							return false;
						if (ibtb6 != null)
						{
							if (ibtb6.En.GetValueOrDefault() == false)
							{
								// With neither EN nor ENO set, a plain operand input is accepted
								// without checking its type.
								if ((ibtb6.Eno.GetValueOrDefault() == false && apElements[i] != null) && apElements[i].IsOperand())
								{
									continue;
								}
							}
						}
						// Nested inputs are always judged with EmbeddedFirst and as non-first
						// boxes, whatever mode the caller passed. A null input makes the box
						// non-ladder.
						if (apElements[i] == null || !IsPureLadder(apElements[i], dm, TypeHandlingMode.EmbeddedFirst, false, stLegacyBranches))
							return false;
						if(i > 0 && (apElements[i] is IBoxTreeDemux)) // Start in branch with falling/rising edge P, N, SEMA, FTRIG etc.
							return false;
					}
					return true;
				}
			}
			// Any other node is ladder only if it is a parallel branch.
			return ibt is IBoxTreeParallel;
		}

		/// <summary>
		/// Wired=true if box is pureLD and input/output is not modified
		/// </summary>
		/// <param name="ibtb">The iboxtreebox to find the wired-state for</param>
		/// <param name="dm">The current diplay-mode.</param>
		/// <param name="mode">The type-resolving mode.</param>
		/// <param name="bFirst">if set to <c>true</c> if it is the first box in a branch.</param>
		/// <param name="legacyBranches">The variable names which must be in curly-braces.</param>
		/// <returns>Returns true if it is connected, false if not.</returns>
		public bool Wired(IBoxTreeBox ibtb, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] legacyBranches)
		{
			// bFirst is ignored here: the box is always evaluated as the first box in its branch.
			return !GetEnByPropertyOrParam(ibtb) && IsPureLadder(ibtb, dm, mode, true, legacyBranches);
		}
		#endregion
	}
}
