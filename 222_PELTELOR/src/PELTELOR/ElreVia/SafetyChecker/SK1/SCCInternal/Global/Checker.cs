/*
 * Runs the global checks on safety objects. CheckObjectPropertiesAndConflicts checks one object's
 * name, library placement and comment/version through Rules, then walks the objects after it on a
 * cursor, reporting name clashes, variables hiding its name and duplicate App or Task objects.
 * CheckObjectsAndGlobalsSummary walks every object once, warns about unreferenced ones, and
 * reports an application lacking a program/function block or a task. Structural errors throw
 * ReportAndAbortException.
 */
using System;

using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Global;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Global {
	[ConditionalActivateMessages("AP.Safety")]
	internal static class Checker {

		internal static void CheckObjectPropertiesAndConflicts(AbstractObjectProvider opro, ObjectCursor ocurBack, Reporter rep) {
			if (opro == null) {
				throw new ArgumentNullException("opro");
			}
			if (ocurBack == null) {
				throw new ArgumentNullException("ocurBack");
			}
			if (rep == null) {
				throw new ArgumentNullException("rep");
			}

			// If the name failed the identifier check, other objects' names are not compared with
			// it; the type-uniqueness test in the cursor walk still runs.
			bool bCheckNameConflicts = MyCheckProperties(opro, rep);
			MyCheckGlobalPropertyConflicts(bCheckNameConflicts, opro, ocurBack, rep);

		}

		static bool MyCheckProperties(AbstractObjectProvider opro, Reporter rep) {
			IObjectMetaInfo omi = opro.PObject.ObjectMetaInfo;
			bool val;
			Encode encErr;
			if (Rules.ObjectNameMustBeIdentifier(omi, out encErr)) {
				bool sub = Lexical.Checker.CheckObjnameIdentifier(omi.Level, omi.ObjectName, rep, opro.PPosONameOTypeOUseage, encErr);
				val = sub;
			}
			else {
				val = true;
			}
			ProjStruct psErr;
			// A library element of any type but FunctionBlock aborts the whole check with the
			// ProjStruct code from LibraryObtypeOk.
			if (opro.PIsLibraryElement && !(Rules.LibraryObtypeOk(omi.Type, out psErr))) {
				throw new ReportAndAbortException("PSERR3_ProjStructXY", (int)psErr, omi.ObjectName);
			}
			string stKey;
			// Warns if the comment or the version string is null or empty and the type needs them
			// (Program, FunctionBlock, App); a GVL without a comment passes silently.
			if ((string.IsNullOrEmpty(omi.ObjectComment) || string.IsNullOrEmpty(omi.ObjectVersionString)) && Rules.WarnMissingObjectCommentOrVersion(omi.Type, out stKey)) {
				rep.UserWarning(Warn.NoComment, opro.PPosProperties, stKey);
			}
			else {
				// no warning
			}
			return val;
		}

		/// <summary>
		/// ocurBack must stand on this object, since the first MoveNext skips it; each later object
		/// is then compared with it once.
		/// </summary>
		static void MyCheckGlobalPropertyConflicts(bool bCheckNameConflicts, AbstractObjectProvider opro, ObjectCursor ocurBack, Reporter rep) {
			IObjectMetaInfo omi = opro.PObject.ObjectMetaInfo;
			XIdentifier ol = opro.PIdentifier;
			// Limits this object to one name-clash message, however many later objects clash.
			bool bNameConflictReported = false;
			Encode encIgnored;
			bool bWarnObjectLimit = Rules.WarnObjectLimits(omi.Level, opro.PIsLibraryElement);
			ocurBack.MoveNext(false); // skip self
			while (ocurBack.Valid) {
				IObjectMetaInfo omi2 = ocurBack.PObject.ObjectMetaInfo;
				if (bCheckNameConflicts) {
					XIdentifier ol2 = ocurBack.PIdentifier;
					bool bWarnObjectLimit2 = Rules.WarnObjectLimits(omi2.Level, ocurBack.PIsLibraryElement);
					// Similarity within significant characters is only checked if at least one of
					// the two objects is neither implicit-level nor a library element.
					bool bCheckHiding = bWarnObjectLimit || bWarnObjectLimit2;
					// An exact match gives an error; a match only within significant characters
					// gives a UserLimit warning, and only if the other object's name has to be an
					// identifier.
					if (ol2.IsMatchingIec(ol)) {
						if (!bNameConflictReported) {
							rep.UserError(opro.PPosONameOTypeOUseage, "A33a_NameOfObjectXIsNotUnique", omi.ObjectName);
							rep.AddDetails(ocurBack.PPosONameOTypeOUseage, "_seeObjectExactlySameName");
							bNameConflictReported = true;
						}
						else {
							// already reported
						}
					}
					else if (bCheckHiding && Rules.ObjectNameMustBeIdentifier(omi2, out encIgnored)
						&& ol2.IsMatchingSignificant(ol)) {
						if (!bNameConflictReported) {
							rep.UserWarning(Warn.UserLimit, opro.PPosONameOTypeOUseage, "A33b_w_ObjectXHidesSimilarObject", omi.ObjectName);
							rep.AddDetails(ocurBack.PPosONameOTypeOUseage, "_seeObjectXSameWithinY", omi2.ObjectName, ocurBack.SignificantCharacters);
							bNameConflictReported = true;
						}
						else {
							// already reported
						}
					}
					else {
						// Names differ: the other object's declarations are searched for a
						// variable named like this object, an exact match first, else the first
						// within significant characters; one declaration per object at most is
						// checked.
						DeclarationCursor deit = new DeclarationCursor(ocurBack);
						if (deit.MoveToFirstMatchingIec(ol, false)) {
							Checker.CheckVarToObjectConflict(deit, deit.PAttribs, omi2, ocurBack.PIsLibraryElement, ol, opro, rep);
						}
						else {
							DeclarationCursor dei = DeclarationCursor.GetFirstSignificant(ocurBack, ol);
							if (dei != null) {
								Checker.CheckVarToObjectConflict(dei, dei.PAttribs, omi2, ocurBack.PIsLibraryElement, ol, opro, rep);
							}
							else {
								// no conflict
							}
						}
					}
				}
				ProjStruct psErr;
				// Runs for every later object even when name checks are off; a second App or Task
				// aborts with the matching ProjStruct code.
				if (!Rules.ObtypeUniquenessOk(omi.Type, omi2.Type, out psErr)) {
					throw new ReportAndAbortException("PSERR3_ProjStructXY", (int)psErr, 0);
				}
				ocurBack.MoveNext(false);
			}
		}

		internal static void CheckObjectsAndGlobalsSummary(IAppContextProvider appcontext, IPositionProvider ppEntireApp, Reporter rep) {
			if (appcontext == null) {
				throw new ArgumentNullException("appcontext");
			}
			if (ppEntireApp == null) {
				throw new ArgumentNullException("ppEntireApp");
			}
			if (rep == null) {
				throw new ArgumentNullException("rep");
			}
			int iObjCount = 0;
			bool bHasApp = false;
			bool bHasTask = false;
			bool bHasPou = false;
			string stWhat;
			ObjectCursor ocur = appcontext.AllObjects;
			ocur.MoveNext(false);
			while (ocur.Valid) {
				++iObjCount;
				// Unreferenced objects of types Rules flags get an unused warning; all others have
				// their global declarations checked instead. For a Mapping the flag depends on
				// MyHasIOImage.
				if (Rules.WarnIfObjectUnused(ocur, out stWhat) && ocur.PAttribs.Referenced == 0) {
					rep.UserWarning(Warn.UnusedObject, ocur.PPosONameOTypeOUseage, "A04wU_UnusedXObjectInCode", stWhat);
				}
				else {
					Declarations.DeclSummaryChecker.CheckUselessGlobalDeclarations(new DeclarationCursor(ocur), rep);
				}
				switch (ocur.PObject.ObjectMetaInfo.Type) {
					case SafetyObjectType.App:
						bHasApp = true;
						break;
					case SafetyObjectType.Task:
						bHasTask = true;
						break;
					case SafetyObjectType.Program:
					case SafetyObjectType.FunctionBlock:
						bHasPou = true;
						break;
					case SafetyObjectType.GVL:
					case SafetyObjectType.Mapping:
					case SafetyObjectType.Config:
						break;
					default:
						throw new InternalLogicErrorException(CodesClass.ObjectTypes);
				}
				ocur.MoveNext(false);
			}
			// A missing App is an internal error; a missing POU or task gives a fatal message
			// without throwing, so both can be reported in one run.
			if (!bHasApp) {
				throw new InternalLogicErrorException();
			}
			if (!bHasPou) {
				rep.Fatal(ppEntireApp, "A01wE_NoPouInApplication");
			}
			if (!bHasTask) {
				rep.Fatal(ppEntireApp, "A02a_A41a_NoTaskInApplication");
			}
		}

		/// <summary>
		/// Returns false only when a conflict was reported. The variable must match the object name
		/// within significant characters and its scope must conflict per Declarations.Rules; an
		/// exact match is then an error, otherwise a UserLimit warning, each with a detail at the
		/// object.
		/// </summary>
		internal static bool CheckVarToObjectConflict(IPositionProvider ppVar, DeclarationAttributes vardeclattr, IObjectMetaInfo varcontextinfo, bool bVarInLibrary,
			XIdentifier objectident, AbstractObjectProvider opro2, Reporter rep) {
			if (ppVar == null) {
				throw new ArgumentNullException("ppVar");
			}
			if (opro2 == null) {
				throw new ArgumentNullException("opro2");
			}
			if (rep == null) {
				throw new ArgumentNullException("rep");
			}
			XIdentifier varident = vardeclattr.VarIdent;
			if (!objectident.IsMatchingSignificant(varident)) {
				// no conflict at all
			}
			else {
				FullScope fs = vardeclattr.PDecl;
				if (!Declarations.Rules.IsConflictingWithObject(fs, varident, varcontextinfo, bVarInLibrary)) {
					// no conflict anyway
				}
				else {
					if (objectident.IsMatchingIec(varident)) {
						rep.UserError(ppVar, "A35_V35_VariableXHidesObject", varident.VisibleName);
						rep.AddDetails(opro2.PPosONameOTypeOUseage, "_seeObjectExactlySameName");
					}
					else {
						// UserLimit is never filtered, so the detail that follows is always added.
						rep.UserWarning(Warn.UserLimit, ppVar, "A35_V35_w_VariableXHidesSimilarObject", varident.VisibleName);
						rep.AddDetails(opro2.PPosONameOTypeOUseage, "_seeObjectXSameWithinY", objectident.VisibleName, opro2.SignificantCharacters);
					}
					return false;
				}
			}
			return true;
		}

	}
}
