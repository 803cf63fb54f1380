/*
 * Walks the signatures of every relevant precompile context in an input assistant scope and builds
 * child entries for variables and their components. Derived classes decide through the two Accept
 * overloads which contexts and signatures are visited, and through HasItems whether anything has
 * been found yet. Walk() goes over the scope's contexts and hands each one to the private Walk,
 * which stores it in _iapccTopLevel and passes each signature to the public four-argument Walk;
 * that method expands sub-signatures one level below a parentless signature. IsAllowedType and
 * IsCallable classify a type by following array, pointer, reference and alias bases, and AddAlias
 * and FillVariableComponents use them to add items under an existing item. _signCurrent is set
 * once in the constructor, while _iapccTopLevel changes per context; item constructors in AddAlias
 * read it, so they see whichever context Walk set last.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Durchwandern der Signaturen aller IAPreCompileContexte,
	/// soweit sie im spezifizierten InputAssistantScope relevant sind.
	/// </summary>
	public abstract class PreCompileContextWalker
	{
		#region Attributes

		/// <summary>
		/// Hiding-Flags, mit denen Sub-Signaturen als verdeckt gelten
		/// </summary>
		private const GUIHidingFlags HIDDEN_SIGNATURE_FLAGS = unchecked((GUIHidingFlags)0xFFFF000000000000UL);

		/// <summary>
		/// Shared with the selector in both directions: the constructor sets the selector's Walker
		/// to this instance, and the REFERENCE branch of FillVariableComponents calls back through
		/// Selector.Walker.
		/// </summary>
		ISelector _selector;

		/// <summary>
		/// aktuell betrachtete Signatur
		/// </summary>
		protected ISignature _signCurrent = null;

		/// <summary>
		/// InputAssistantScope
		/// </summary>
		protected InputAssistantScope _iasScope;

		/// <summary>
		/// der aktuell gerade im jeweiligen Scope betrachtete IAPreCompileContext
		/// </summary>
		protected IAPreCompileContext _iapccTopLevel;

		#endregion

		#region Abstract Methods

		/// <summary>
		/// entscheidet, ob der IAPreCompileContext durchwandert werden soll
		/// </summary>
		protected abstract bool Accept(IAPreCompileContext iapcc);

		/// <summary>
		/// entscheidet, ob die Signatur durchwandert werden soll
		/// </summary>
		protected abstract bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier);

		#endregion

		#region Public Methods

		/// <summary>
		/// Ctor
		/// </summary>
		public PreCompileContextWalker(ISelector selector, InputAssistantScope iasScope)
		{
			// The selector is dereferenced right away, so it must not be null; it is stored before
			// the back-reference is set on it.
			_selector = selector;
			// From here on the selector points back at this walker, which FillVariableComponents
			// relies on when it descends into the base of a reference type.
			_selector.Walker = this;
			_iasScope = iasScope;

			// find current signature in current scope
			if (_selector.objectGuid != Guid.Empty)
			{
				// Resolved only once, for the selector's object. With an empty object guid, or
				// when the scope finds no signature, _signCurrent stays null, and the
				// four-argument Walk checks for that before reading its parent guid.
				_signCurrent = iasScope.GetSignature(_selector.objectGuid);
			}
		}

		/// <summary>
		/// Selector
		/// </summary>
		protected ISelector Selector { get { return _selector; } }

		/// <summary>
		/// wenn nur getestet werden soll, ob es in dem aktuell betrachteten InputAssistantScope
		/// überhaupt Einträge geben würde
		/// </summary>
		/// <returns></returns>
		public virtual bool HasItems()
		{
			// The base version always reports items. With the TestIfEmpty flag set and no
			// override, Walk() therefore returns on its first context without visiting anything.
			// Overrides should report whether the walk has collected an entry so far.
			return true;
		}

		/// <summary>
		/// Durchwandert alle relevanten IAPreCompileContexte. Eine Exception in einem
		/// IAPCC wird ignoriert und mit dem nächsten fortgefahren.
		/// </summary>
		public void Walk()
		{
			// Each relevant context is walked in the order the dictionary yields its values.
			foreach (IAPreCompileContext iapccTopLevel in _iasScope.RelevantPreCompileContexts.Values)
			{
				// The try covers both the early-exit test and the walk, so an exception from
				// HasItems, Accept or any lookup in one context is swallowed and the loop goes on
				// with the next context.
				try
				{
					// wenn die Selektion lediglich bestätigt / ungültig gemacht werden soll,
					// soll sofort abgebrochen werden, sobald der erste Eintrag gefunden ist
					if (Selector.GetFlag(SelectorFlags.TestIfEmpty) && HasItems())
					{
						// Leaves the whole walk, not just this context. This is the outermost of
						// the three places where TestIfEmpty ends the search.
						return;
					}

					Walk(iapccTopLevel);
				}
				catch
				{
				}
			}
		}

        private void Walk(IAPreCompileContext iapcc)
        {
            // Stored before Accept runs, so overrides and items created later see the context that
            // is being walked. The field is not reset afterwards and keeps the last context.
            _iapccTopLevel = iapcc;

			if (Accept(iapcc))
            {
                // The application name is looked up once per context and used only when
                // UseStructuringNames is set. If the manager does not support the cast, the
                // resulting exception aborts this context and is swallowed by the try in Walk().
                string stAppQualifier = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr)
                    .GetApplicationNameByGuid(iapcc.PCC.ApplicationGuid, false);

				// Every signature of the context is a candidate; signatures without a tree node
				// are filtered further down.
				ISignature[] signatures = iapcc.PCC.AllSignatures;
				foreach (ISignature signature in signatures)
				{
					try
					{
						// wenn die Selektion lediglich bestätigt / ungültig gemacht werden soll,
						// soll sofort abgebrochen werden, sobald der erste Eintrag gefunden ist
						if (Selector.GetFlag(SelectorFlags.TestIfEmpty) && HasItems())
						{
							// Only leaves the signature loop of this context. Walk() repeats the
							// same test before the next context and then returns.
							break;
						}

						// Signatures without a tree node in this scope are kept only if they carry
						// the generated intellisense attribute, and they are walked with an empty
						// qualifier.
						ISVNode node = _iasScope.GetSVNode(signature, null);

						// wenn kein Node vorhanden, nur generierte Intellisense-Signaturen betrachten
						if (node == null)
						{
							if (signature.HasAttribute("generated_intellisense_item"))
							{
								Walk(iapcc, signature, null, string.Empty);
							}
						}
						else
						{
							string stQualifier = string.Empty;

							// The qualifier starts as the application name. For example "App1"
							// later becomes "App1.GVL" when the four-argument Walk appends a
							// non-top-level signature name. Without the flag, or with an empty
							// name, it starts empty.
							if (Selector.GetFlag(SelectorFlags.UseStructuringNames))
							{
								if (!string.IsNullOrEmpty(stAppQualifier))
								{
									stQualifier = stAppQualifier;
								}
							}

							// diese Signatur (inkl. indirekt darunter enthaltener Daten, rein-rekursiv)
							// auf Items durchsuchen
							Walk(iapcc, signature, null, stQualifier);
						}
					}
					catch
					{
					}
				}
            }
        }

        /// <summary>
        /// Walk signature (inkl. indirekt darunter enthaltener Daten, rein-rekursiv),
		/// Qualifier incl. aller Parent-Signaturnamen
        /// </summary>
        /// <param name="iapcc"></param>
        /// <param name="signature"></param>
        /// <param name="signParent"></param>
        /// <param name="stQualifier"></param>
        public void Walk(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
        {
			// A signature is entered if Accept agrees, if it is the selector's own object, or if
			// it is the parent of the current signature. The last case makes sure the container of
			// the current object is expanded even when Accept rejects it. Anything else is skipped
			// along with everything below it.
			if (Accept(iapcc, signature, signParent, stQualifier) ||
				signature.ObjectGuid == Selector.objectGuid ||
				(_signCurrent != null && _signCurrent.ParentObjectGuid == signature.ObjectGuid))
			{
                // bTopLevel drives both the qualifier reset and the derived-method filter below.
                // bInnerLevel decides whether sub-signatures are expanded at all.
                bool bTopLevel = false;
				bool bInnerLevel = false;
				// When both category flags are set, only the current signature counts, compared by
				// reference. If it was reached as a sub-signature, the walk switches to its
				// parent, so the parent's members, the current signature's siblings, are listed as
				// top level with an empty qualifier.
				if (_selector.Category.GetFlag(CategoryFlags.FIELDS_ADD_PARAMETER_DIR_INTRINIC_FUNCTIONBLOCK_PROGRAM) &&
					_selector.Category.GetFlag(CategoryFlags.VARS_INPUT))
				{
					if (signature == this._signCurrent)
					{
						bInnerLevel = true;
						bTopLevel = true;
						if (signParent != null)
						{
							signature = signParent;
							signParent = null;
						}
					}
				}
				else
				{
					// In the normal case the scope decides top level relative to the current
					// signature.
					bTopLevel = _iasScope.IsTopLevel(iapcc.PCC, signature, _signCurrent, true);
					// Expansion happens only for signatures reached without a parent, that is
					// straight from the context loop. Recursive calls always pass a parent, so in
					// this branch the walk goes at most one level deep: sub-signatures still reach
					// Accept, but their own children are not expanded. With TopLevelSignaturesOnly
					// set, non-top-level roots are not expanded either.
					bInnerLevel = (signParent == null) && (bTopLevel || !_selector.GetFlag(SelectorFlags.TopLevelSignaturesOnly));

				}

				if (bInnerLevel)
				{
                    // Alle Sub-Signaturen inkl. evtl. versteckte auflisten!
                    // In der entsprechenden Einfügemethode dann entscheiden ob sie auch an der
                    // aktuellen Position zulässig sind bzw. in der entsprechenden Ansicht sichtbar sind.
                    List<ISignature> subSignatures = _iasScope.GetAllSubSignatures(signature, iapcc.PCC);
					// A null or empty list ends the walk for this signature without visiting
					// anything further.
					if ((subSignatures != null) && (subSignatures.Count > 0))
					{
						//Walk in current signature for all items ... pseudo-recursion

						if (bTopLevel)
						{
							// Qualifier rule: top level resets it to empty; an empty qualifier
							// becomes the signature name; otherwise the name is appended. For
							// example "App1" with signature "GVL" gives "App1.GVL", and an empty
							// qualifier with "GVL" gives "GVL".
							stQualifier = string.Empty;
						}
						else if (stQualifier.Length == 0)
						{
							stQualifier = signature.OrgName;
						}
						else 
						{
							stQualifier += '.' + signature.OrgName;
						}
						foreach (ISignature subSignature in subSignatures)
						{
							try
							{
								// wenn die Selektion lediglich bestätigt / ungültig gemacht werden soll,
								// soll sofort abgebrochen werden, sobald der erste Eintrag gefunden ist
								if (Selector.GetFlag(SelectorFlags.TestIfEmpty) && HasItems())
								{
									// Leaves only this signature's sub-signature loop; the calling
									// loops repeat the same test and stop in turn.
									return;
								}

                                if (bTopLevel)
                                {
                                    // At top level, methods that carry one of these two flags and
                                    // derive from the enclosing signature through an interface are
                                    // skipped, so they are not listed twice.
                                    if (subSignature.GetFlag(SignatureFlag.SPECIFIC_CATEGORY) ||
                                        subSignature.GetFlag(SignatureFlag.BrowseVisible_Products))
                                    {
	                                    if (Common.IsDerived(iapcc.PCC, subSignature, signature))
		                                {
			                                // "local" Methods derived from interface that would be displayed twice
			                                // since method is defined in interface as well
			                                continue;
		                                }
									}
								}

                                // The current signature becomes the parent, so the nested call
                                // passes the parent to Accept and, in the normal branch, does not
                                // expand further.
                                Walk(iapcc, subSignature, signature, stQualifier);
							}
							catch
							{
							}
						}
					}
				}
			}
        }

		/// <summary>
		/// überprüft rekursiv, ob der Typ zu den im Selector erlaubten Typklassen gehört
		/// </summary>
		/// <param name="pcc">der PreCompileContext, in dem der Typ gesucht wird</param>
		/// <param name="type"></param>
		/// <param name="selector"></param>
		/// <returns></returns>
		public bool IsAllowedType(IPreCompileContext pcc, IType type, ISelector selector)
		{
			// A null list of type classes means no restriction, so any type passes, and so does a
			// null type.
			TypeClass[] allowedTypeClasses = selector.typeClasses;

			if ((type == null) || (allowedTypeClasses == null))
			{
				return true;
			}

			TypeClass tClass = type.Class;

			// Arrays, pointers and references are judged by their base type, recursively. For
			// example ARRAY OF POINTER TO INT is checked as INT. If a base is null, the
			// container's own class is compared below instead.
			if (tClass == TypeClass.ARRAY)
			{
				IArrayType arrayType = type as IArrayType;

				IType baseType = arrayType.Base;
				if (baseType != null)
				{
					return IsAllowedType(pcc, baseType, selector);
				}
			}

			if (tClass == TypeClass.POINTER)
			{
				IPointerType pointerType = type as IPointerType;

				IType baseType = pointerType.Base;
				if (baseType != null)
				{
					return IsAllowedType(pcc, baseType, selector);
				}
			}

			if (tClass == TypeClass.REFERENCE)
			{
				IReferenceType referenceType = type as IReferenceType;

				IType baseType = referenceType.Base;
				if (baseType != null)
				{
					return IsAllowedType(pcc, baseType, selector);
				}
			}

			// An alias whose signature holds exactly one variable with a known type is judged by
			// that variable's type. Any other user-defined type falls through to the class
			// comparison.
			if (tClass == TypeClass.USERDEF)
			{
				IPreCompileContext iapccUserdef;
				ISignature sign = _iasScope.FindSignature(pcc, type, out iapccUserdef);
				if (sign != null)
				{
					if (sign.GetFlag(SignatureFlag.ALIAS))
					{
						IVariable[] variables = sign.All;
						if ((variables != null) && (variables.Length == 1) &&
							(variables[0].Type != null)
							)
							return IsAllowedType(pcc, variables[0].Type, selector);
					}
				}
			}

            IPreCompileContext iapccFound;
            // A plain class match succeeds. An allowed ENUM entry decides a USERDEF type on the
            // spot, by the enum flag of its signature, so entries after ENUM are not consulted for
            // user-defined types. For example, with the list {ENUM, USERDEF}, a struct returns
            // false.
            foreach (TypeClass allowed in allowedTypeClasses)
			{
				if (allowed == tClass)
				{
					return true;
				}
                if (allowed == TypeClass.ENUM && tClass == TypeClass.USERDEF)
                {
                    ISignature sign = _iasScope.FindSignature(pcc, type, out iapccFound);
                    if (sign != null && sign.GetFlag(SignatureFlag.ENUM))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
			}
			// No allowed class matched, including the case of an empty allowed list.
			return false;

		}

		/// <summary>
		/// überprüft rekursiv, ob über den Typ Methoden / Eigenschaften aufgerufen werden können
		/// </summary>
		/// <param name="pcc">der PreCompileContext, in dem der Typ gesucht wird</param>
		/// <param name="type"></param>
		/// <param name="selector"></param>
		/// <param name="hsRecursionCheck"></param>
		/// <param name="bInterface"></param>
		/// <returns></returns>
		public bool IsCallable(IPreCompileContext pcc, IType type, ISelector selector, HashSet<ISignature> hsRecursionCheck, out bool bInterface)
		{
			// Cleared first so that every early return reports a non-interface. It is set only
			// when the resolved signature is an interface, or passed up unchanged from an array or
			// pointer base.
			bInterface = false;

			// A null base from an array or pointer recursion ends here as not callable.
			if (pcc == null || type == null)
			{
				return false;
			}

			// Arrays and pointers are callable when their base type is, and the interface flag of
			// the base is passed through.
			if (type.Class == TypeClass.ARRAY)
			{
				IArrayType arrayType = type as IArrayType;

				return IsCallable(pcc, arrayType.Base, selector, hsRecursionCheck, out bInterface);
			}

			if (type.Class == TypeClass.POINTER)
			{
				IPointerType pointerType = type as IPointerType;

				return IsCallable(pcc, pointerType.Base, selector, hsRecursionCheck, out bInterface);
			}

            IPreCompileContext iapccFound;
			// Any type without a signature in the scope, such as an elementary type, is not
			// callable.
			ISignature sign = _iasScope.FindSignature(pcc, type, out iapccFound);
			if (sign == null)
			{
				return false;
			}

			// structs
			if (sign.POUType == Operator.STRUCT)
			{
				// A struct is callable if any member type is. The set is created on the first
				// struct and shared down the recursion, so a struct that reaches itself again, for
				// example through a POINTER TO itself, returns false instead of recursing
				// endlessly.
				if (hsRecursionCheck == null)
				{
				    hsRecursionCheck = new HashSet<ISignature>();
				}
				if (hsRecursionCheck.Contains(sign))
				{
					return false;
				}
				hsRecursionCheck.Add(sign);

				foreach (IVariable var in sign.All)
				{
					// The interface flag of members is discarded, so a struct never reports itself
					// as an interface.
					bool bInterfaceLocal = false;
					if (IsCallable(pcc, var.Type, selector, hsRecursionCheck, out bInterfaceLocal))
					{
						return true;
					}
				}

				return false;
			}

			// don't handle enums
			if (sign.GetFlag(SignatureFlag.ENUM))
			{
				// Enums have no callable members.
				return false;
			}

			// Only function blocks and interfaces can be callable. With SubSignaturesOnly set they
			// also need at least one sub-signature accepted by the selector's callback.
			if (sign.POUType == Operator.FUNCTION_BLOCK ||
				sign.POUType == Operator.INTERFACE
				)
			{
				if (sign.POUType == Operator.INTERFACE)
				{
					bInterface = true;
				}

				if (selector.GetFlag(SelectorFlags.SubSignaturesOnly))
				{
					if (_iasScope.HasSubSignatures(pcc, sign, selector.subSignatureCallback))
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}

			// Every other POU type, and a filtered-out function block or interface, is not
			// callable.
			return false;
		}

		/// <summary>
		/// alle Instanzvariablen an ein neu zu erstellendes Item hängen
		/// </summary>
		/// <param name="item"></param>
		/// <param name="variableParam">die aktuelle Variable</param>
		/// <param name="pcc">der (global) gültige PreCompileContext, in dem die aktuelle Variable liegt</param>
		/// <param name="bDynamic"></param>
		/// <param name="signTopLevel"></param>
		/// <param name="selector"></param>
		public void AddAlias(InputAssistantItemBase item, IVariable variableParam, IPreCompileContext pcc,
								ISignature signTopLevel, bool bDynamic, ISelector selector)
		{
			// Only variables flagged as alias are expanded; any other variable leaves the item
			// unchanged.
			if (!variableParam.GetFlag(VarFlag.ALIAS))
			{
				return;
			}

			IType type = variableParam.Type;
			if (type == null)
			{
				return;
			}

			// Only user-defined, array and pointer aliases produce children; references and all
			// other classes are ignored here.
			switch (type.Class)
			{
				case TypeClass.USERDEF:

					IUserdefType ut = type as IUserdefType;

					IPreCompileContext iapccParent;

					// The type is resolved in the given context, and iapccParent receives the
					// context that defines it, which the lookups below use.
					ISignature signUsertypeDefinition = _iasScope.FindSignature(pcc, ut, out iapccParent);

					if (signUsertypeDefinition == null)
					{
						return;
					}

                    // For FBs, FCs, INTERFACEs an entry is generated so the user can select all
                    // properties and methods (selector.GetFlag(SelectorFlags.InstanceCalls))
                    if (selector.GetFlag(SelectorFlags.InstanceCalls))
					{
						#region SubSignatures

						// Alle Sub-Signaturen inkl. evtl. versteckte auflisten!
                        // In der entsprechenden Einfügemethode dann entscheiden ob sie auch an der
                        // aktuellen Position zulässig sind bzw. in der entsprechenden Ansicht sichtbar sind.
						List<ISignature> subSignatures = _iasScope.GetAllSubSignatures(signUsertypeDefinition, iapccParent);

						// Sub-signatures are added as method/property entries only in
						// InstanceCalls mode.
						if ((subSignatures != null) && (subSignatures.Count > 0))
						{
                            // a property is listed only once, even if it has both a get and a set accessor
						    LDictionary<string, ISignature> dicNames = new LDictionary<string, ISignature>();

							//Walkin current signature for all items ... pseudo-recursion
							foreach (ISignature subSignature in subSignatures)
							{
								// A null callback accepts every sub-signature.
								if (selector.subSignatureCallback == null || selector.subSignatureCallback.Invoke(iapccParent, signUsertypeDefinition, subSignature))
								{
									// property with access methods if they are accessable from current application
									string stElementName = String.Empty;
									// Property accessors are merged under one name. For example
									// "Value__get" and "Value__set" both become "Value", and only
									// the first one seen is added.
									if (subSignature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
									{
										stElementName = subSignature.OrgName.Replace("__get", "");
										stElementName = stElementName.Replace("__set", "");
									}
									else
									{
										stElementName = subSignature.OrgName;
									}

                                    if (!dicNames.ContainsKey(stElementName))
									{
                                        dicNames[stElementName] = subSignature;

										// For example, item "fb1" and element "Value" give
										// "fb1.Value".
										string stElementQualifiedName = item.QualifiedName + "." + stElementName;

										// The item is tied to _iapccTopLevel, the context last set
										// by Walk, not to the defining context.
										ISignatureInputAssistantItem iSigM = new SignatureInputAssistantItem(_iasScope,
											_iapccTopLevel, subSignature, signTopLevel, stElementName, stElementQualifiedName, true);

										item.AddItem(iSigM);
									}

								}
							}
						}

						#endregion SubSignatures
					}
					#region SubVariables

						// Member variables are processed whether or not InstanceCalls is set. The
						// defining context must support ICompileContextCommon to supply its
						// application guid.
						IVariable[] variables = _iasScope.GetAllVariables(signUsertypeDefinition, 
							((ICompileContextCommon)iapccParent).ApplicationGuid);
						if ((variables != null) && (variables.Length > 0))
						{
							#region SubDataTypesAndVariables

							//Walkin current signature for all items ... pseudo-recursion
							foreach (IVariable variable in variables)
							{
								IType typeVar = variable.Type;
								if (typeVar != null)
								{
									// A null variable callback accepts every variable.
									if (selector.variableCallback == null || selector.variableCallback.Invoke(iapccParent, signUsertypeDefinition, variable, signTopLevel))
									{
										if (variable.GetFlag(VarFlag.ALIAS))
										{
											// A nested alias is expanded into the same item. The
											// return ends this call, so member variables listed
											// after the first alias are not added.
											AddAlias(item, variable, pcc, signTopLevel, bDynamic, selector);
											return;
										}
										else
										{
											// Display name is the bare variable name; the
											// qualified name extends the item's, for example
											// "fb1.x".
											string strName = item.QualifiedName + "." + variable.OrgName;
											string strDisplayName = variable.OrgName;

											bool bStructured = Common.IsStructured(variable.Type);
											bool bAllowedType = IsAllowedType(iapccParent, variable.Type, selector);

											// In InstanceCalls mode only structured, callable
											// members are listed. Arrays, pointers, interfaces, or
											// the SubSignaturesOnly flag still list the member but
											// with bAllowedType false.
											if (selector.GetFlag(SelectorFlags.InstanceCalls))
											{
												if (!bStructured)
												{
													continue;
												}

                                                bool bInterface = false;
                                                if (!IsCallable(iapccParent, typeVar, selector, null, out bInterface))
                                                {
                                                    continue;
                                                }

                                                if (typeVar.Class == TypeClass.ARRAY || typeVar.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                                {
                                                    bAllowedType = false;
                                                }
                                            }

											VariableInputAssistantItem iv = new VariableInputAssistantItem(_iapccTopLevel,
 																		variable, strDisplayName, strName,
																		bAllowedType, signTopLevel, selector, bDynamic);

											// For variables of an IO configuration GVL the origin
											// is looked up from the variable's source position.
											if (Common.IsIOConfigGVL(signUsertypeDefinition))
											{
												iv.Origin = Common.FindOriginBySourcePosition(iapccParent, variable);
											}

											item.AddItem(iv);
										}
									}
								}
							}
							#endregion SubDataTypesAndVariables
						}
					#endregion SubVariables

					break;

				// An array alias gets one child standing for its elements, only when the element
				// type is structured. For example "arr" becomes "arr[]".
				case TypeClass.ARRAY:

					IArrayType at = type as IArrayType;

					// recurse alias attributes
					if ((at != null) && (at.Base != null) && Common.IsStructured(at.Base))
					{
						string atName = item.Name + "[]";
						string atQualifiedName = item.QualifiedName + "[]";

						bool bAllowedType = IsAllowedType(pcc, at.Base, selector);

						if (selector.GetFlag(SelectorFlags.InstanceCalls))
						{
							bool bInterface = false;
							if (!IsCallable(pcc, at.Base, selector, null, out bInterface))
							{
								// In InstanceCalls mode an element type that is not callable adds
								// no child.
								return;
							}

							if (at.Base.Class == TypeClass.ARRAY || at.Base.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
							{
								bAllowedType = false;
							}
						}

						AccessInputAssistantItem ia = new AccessInputAssistantItem(_iapccTopLevel,
							at.Base, atName, atQualifiedName, bAllowedType, true, signTopLevel, item.Icon, selector, _iasScope);

						item.AddItem(ia);
					}
					// Nothing after the switch, so returning here and breaking have the same
					// effect.
					return;

				case TypeClass.POINTER:

					IPointerType ptr = type as IPointerType;

					// recurse alias attributes
					if ((ptr != null) && (ptr.Base != null))
					{
						if (Common.IsStructured(ptr.Base))
						{
							// A pointer alias to a structured type gets one dereference child. For
							// example "p" becomes "p^".
							string aptrName = item.Name + "^";
							string aptrQualifiedName = item.QualifiedName + "^";

							bool bAllowedType = IsAllowedType(pcc, ptr.Base, selector);

							if (selector.GetFlag(SelectorFlags.InstanceCalls))
							{
								bool bInterface = false;
								if (!IsCallable(pcc, ptr.Base, selector, null, out bInterface))
								{
									return;
								}

								if (ptr.Base.Class == TypeClass.ARRAY || ptr.Base.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
								{
									bAllowedType = false;
								}
							}

							AccessInputAssistantItem iap = new AccessInputAssistantItem(_iapccTopLevel,
								ptr.Base, aptrName, aptrQualifiedName, bAllowedType, true, signTopLevel, item.Icon, selector, _iasScope);

							item.AddItem(iap);
						}
					}
					return;
				}
		}

        /// <summary>
        /// Alle Komponenten des aktuellen Items (Alias/Var) in das aktuelle Item stecken
        /// - Gilt für structs, Instanzen, Arrays, Pointer und Referenzen
        /// </summary>
        /// <param name="item"></param>
        /// <param name="type"></param>
        /// <param name="iapcc"></param>
        /// <param name="bDynamic"></param>
        /// <param name="signTopLevel"></param>
        /// <param name="selector"></param>
        public void FillVariableComponents(InputAssistantItemBase item, IType type, IAPreCompileContext iapcc, 
		                                    bool bDynamic, ISignature signTopLevel, ISelector selector)
        {
            // The type must not be null; only user-defined, array, pointer and reference types add
            // anything.
            switch (type.Class)
            {
                case TypeClass.USERDEF:

                    IUserdefType ut = type as IUserdefType;
                    if (ut == null)
                    {
                        return;
                    }

                    IPreCompileContext iapccParent;

                    // The type is resolved in this context's PCC, and iapccParent receives its
                    // defining context.
                    ISignature signUsertypeDefinition = _iasScope.FindSignature(iapcc.PCC, ut, out iapccParent);

                    if (signUsertypeDefinition == null)
                    {
                        return;
                    }

                    // Enums have no components, so nothing is added.
                    if (signUsertypeDefinition.GetFlag(SignatureFlag.ENUM))
                    {
                        // Enums haben keine Komponenten
                        return;
                    }

                    // Alle Sub-Signaturen inkl. evtl. versteckte auflisten!
                    List<ISignature> subSignatures = _iasScope.GetAllSubSignatures(signUsertypeDefinition,
                        iapccParent);

                    // a property is listed only once, even if it has both a get and a set accessor
                    LDictionary<string, ISignature> dicNames = new LDictionary<string, ISignature>();

                    // Collects the visible member names into dicNames, which also decides below
                    // which property-backed variables are kept. A member is kept if the callback
                    // accepts it, it is not specific-category with a library path, and neither
                    // browse-visible flag is set.
                    if ((subSignatures != null) && (subSignatures.Count > 0))
                    {
                        // Walkin current signature for all unique items, ignore duplicates

                        foreach (ISignature subSignature in subSignatures)
                        {
                            if (selector.subSignatureCallback == null || selector.subSignatureCallback.Invoke(iapccParent, signUsertypeDefinition, subSignature))
                            {
                                if (!subSignature.GetFlag(SignatureFlag.SPECIFIC_CATEGORY) ||
                                    string.IsNullOrEmpty(subSignature.LibraryPath))
                                {
                                    if (!subSignature.GetFlag(SignatureFlag.BrowseVisible_Products) &&
                                        !subSignature.GetFlag(SignatureFlag.BrowseVisible_LibDevice))
                                    {
                                        // Get and set accessors collapse to one name, for example
                                        // "Value__get" to "Value". The first accessor seen
                                        // supplies the signature.
                                        string stElementName = String.Empty;
                                        if (subSignature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                                        {
                                            stElementName = subSignature.OrgName.Replace("__get", "");
                                            stElementName = stElementName.Replace("__set", "");
                                        }
                                        else
                                        {
                                            stElementName = subSignature.OrgName;
                                        }
                                        if (!dicNames.ContainsKey(stElementName))
                                        {
                                            dicNames[stElementName] = subSignature;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // For FBs, FCs, INTERFACEs an entry is generated so the user can input all
                    // properties and methods (selector.GetFlag(SelectorFlags.InstanceCalls))
                    if (selector.GetFlag(SelectorFlags.InstanceCalls))
                    {
                        // Entries are created only in InstanceCalls mode, one per distinct name,
                        // and skipped when the signature has any of the hidden flags.
                        foreach (string stElementName in dicNames.Keys)
                        {
                            ISignature signElement = null;
                            if (dicNames.ContainsKey(stElementName))
                            {
                                signElement = dicNames[stElementName];
                            }

                            if (!VisibilityUtil.IsHiddenSignature(signElement, HIDDEN_SIGNATURE_FLAGS))
                            {
                                string stElementQualifiedName = item.QualifiedName + "." + stElementName;

                                // The defining context is mapped to its input assistant context.
                                // If none exists, the whole method returns, so no member variables
                                // are added either.
                                IAPreCompileContext iapccMember = _iasScope.FindIAPCC(iapccParent);
                                if (iapccMember == null)
                                {
                                    return;
                                }

                                ISignatureInputAssistantItem iSigM = new SignatureInputAssistantItem(_iasScope,
                                                                                                        iapccMember,
                                                                                                        signElement,
                                                                                                        signTopLevel,
                                                                                                        stElementName,
                                                                                                        stElementQualifiedName,
                                                                                                        true);

                                item.AddItem(iSigM);
                            }
                        }
                    }

					#region SubVariables

                    // Member variables are processed whether or not InstanceCalls is set.
                    IVariable[] variables = _iasScope.GetAllVariables(signUsertypeDefinition,
                        ((ICompileContextCommon)iapccParent).ApplicationGuid);
                    if ((variables != null) && (variables.Length > 0))
                    {
						//Walk in current signature for all items ... pseudo-recursion
						foreach (IVariable variable in variables)
						{
							IType typeVar = variable.Type;
							if (typeVar != null)
						    {
								if (selector.variableCallback == null || selector.variableCallback.Invoke(iapccParent, signUsertypeDefinition, variable, signTopLevel))
								{
                                    if (variable.GetFlag(VarFlag.ALIAS))
                                    {
                                        // A nested alias is expanded into the same item, and the
                                        // return ends this call, so later members are not added.
                                        AddAlias(item, variable, iapccParent, signTopLevel, bDynamic, selector);
                                        return;
                                    }
                                    else
                                    {
                                        string strName = item.QualifiedName + "." + variable.OrgName;
                                        string strDisplayName = variable.OrgName;

										// A variable marked as a property is listed only if its
										// name survived the sub-signature filters above.
										if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
										{
											if (!dicNames.ContainsKey(variable.OrgName))
											{
												continue;
											}
										}

                                        // In InstanceCalls mode, non-structured or non-callable
                                        // members are skipped. Arrays, pointers, interfaces, or
                                        // SubSignaturesOnly still list the member but with
                                        // bAllowedType false.
                                        bool bStructured = Common.IsStructured(variable.Type);
                                        bool bAllowedType = IsAllowedType(iapccParent, variable.Type, selector);

                                        if (selector.GetFlag(SelectorFlags.InstanceCalls))
                                        {
                                            if (!bStructured)
                                            {
                                                continue;
                                            }

                                            bool bInterface = false;
                                            if (!IsCallable(iapccParent, typeVar, selector, null, out bInterface))
                                            {
                                                continue;
                                            }

                                            if (typeVar.Class == TypeClass.ARRAY || typeVar.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                            {
                                                bAllowedType = false;
                                            }
                                        }

										// A component is dynamic only when the item is dynamic and
										// the component is structured; on bools the
										// non-short-circuit operator gives the same result.
										bool bIsDynComponentVar = bDynamic & bStructured;

                                        // Looked up per variable; a missing context returns and
                                        // ends the whole method, not just this variable.
                                        IAPreCompileContext iapccParentLocal = _iasScope.FindIAPCC(iapccParent);
                                        if (iapccParentLocal == null)
                                        {
                                            return;
                                        }
                                        IVariableInputAssistantItem iv
                                            = new VariableInputAssistantItem(iapccParentLocal, variable,
                                                                             strDisplayName, strName,
                                                                             bAllowedType, signTopLevel,
                                                                             selector, bIsDynComponentVar);

                                        item.AddItem(iv);
                                    }
                                }
                            }
                        }
                    }

					#endregion SubVariables

                    break;

                // Same element rule as in AddAlias, "arr" becoming "arr[]", but here the child is
                // tied to the given iapcc instead of _iapccTopLevel.
                case TypeClass.ARRAY:

                    IArrayType at = type as IArrayType;

                    // recurse alias attributes
                    if ((at != null) && (at.Base != null) && Common.IsStructured(at.Base))
					{
						string atName = item.Name + "[]";
						string atQualifiedName = item.QualifiedName + "[]";

						bool bAllowedType = IsAllowedType(iapcc.PCC, at.Base, selector);

						if (selector.GetFlag(SelectorFlags.InstanceCalls))
						{
							bool bInterface = false;
							if (!IsCallable(iapcc.PCC, at.Base, selector, null, out bInterface))
							{
								return;
							}

							if (at.Base.Class == TypeClass.ARRAY || at.Base.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
							{
								bAllowedType = false;
							}
						}

						AccessInputAssistantItem ia = new AccessInputAssistantItem(iapcc,
							at.Base, atName, atQualifiedName, bAllowedType, true, signTopLevel, item.Icon, selector, _iasScope);

						item.AddItem(ia);
					}
                    break;

                case TypeClass.POINTER:

                    IPointerType ptr = type as IPointerType;

                    // A pointer without a base adds nothing.
                    if (ptr == null || ptr.Base == null)
                    {
                        return;
                    }

                    // recurse alias attributes
                    if (Common.IsStructured(ptr.Base)
							)
                    {
						// A pointer to a structured type gets one dereference child. For example
						// "p" becomes "p^".
						string aptrName = item.Name + "^";
						string aptrQualifiedName = item.QualifiedName + "^";

						bool bAllowedType = IsAllowedType(iapcc.PCC, ptr.Base, selector);

						if (selector.GetFlag(SelectorFlags.InstanceCalls))
						{
							bool bInterface = false;
							if (!IsCallable(iapcc.PCC, ptr.Base, selector, null, out bInterface))
							{
								return;
							}

							if (ptr.Base.Class == TypeClass.ARRAY || ptr.Base.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
							{
								bAllowedType = false;
							}
						}

						AccessInputAssistantItem iap = new AccessInputAssistantItem(iapcc,
							ptr.Base, aptrName, aptrQualifiedName, bAllowedType, true, signTopLevel, item.Icon, selector, _iasScope);

						item.AddItem(iap);
					}

                    break;

				// A reference adds no child of its own: the components of its structured base type
				// go straight into the same item. In InstanceCalls mode this happens only when the
				// base is callable.
				case TypeClass.REFERENCE:

                    IReferenceType rt = type as IReferenceType;

                    if (rt == null || rt.Base == null)
                    {
                        return;
                    }

                    // recurse alias attributes
                    if (Common.IsStructured(rt.Base))
					{
						if (selector.GetFlag(SelectorFlags.InstanceCalls))
						{
							bool bInterface = false;
							if (!IsCallable(iapcc.PCC, rt.Base, selector, null, out bInterface))
							{
								return;
							}
						}

						// Dispatched through the selector's walker, which after the constructor is
						// this instance, so the base type is filled by the same switch.
						Selector.Walker.FillVariableComponents(item, rt.Base, iapcc, bDynamic, signTopLevel, Selector);
					}

                    break;
            }
        }

		#endregion
    }
}
