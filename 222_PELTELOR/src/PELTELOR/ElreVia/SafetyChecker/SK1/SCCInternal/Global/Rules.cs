/*
 * Type-specific policy for the global checks: each method maps a SafetyObjectType to a yes/no
 * decision plus the message key or ProjStruct code that goes with it. Every switch lists the same
 * seven types and throws an internal error on any other value. Out parameters get a default before
 * the switch, so they are defined on every return. MyHasIOImage and IsInitialValue0 look into a
 * Mapping's declarations and value table to decide some Mapping cases.
 */
using System;

using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.Core.Services;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Global {
	[ConditionalActivateMessages("AP.Safety")]
	internal static class Rules {

		/// <summary>
		/// Task and Config names are exempt from the identifier check; encErr is the same code for
		/// every type.
		/// </summary>
		internal static bool ObjectNameMustBeIdentifier(IObjectMetaInfo omi, out Encode encErr) {
			encErr = Encode.InputFilterObjectNameL01bc;
			switch (omi.Type) {
				case SafetyObjectType.GVL:
				case SafetyObjectType.Program:
				case SafetyObjectType.FunctionBlock:
				case SafetyObjectType.App:
				case SafetyObjectType.Mapping:
					return true;
				case SafetyObjectType.Task:
					return false;
				case SafetyObjectType.Config:
					return false;
				default:
					throw new InternalLogicErrorException(CodesClass.ObjectTypes);
			}
		}

		internal static bool LibraryObtypeOk(SafetyObjectType otype, out ProjStruct psErr) {
			psErr = ProjStruct.NonFBInLibA03;
			switch (otype) {
				case SafetyObjectType.FunctionBlock:
					return true;
				case SafetyObjectType.Task:
				case SafetyObjectType.GVL:
				case SafetyObjectType.Program:
				case SafetyObjectType.App:
				case SafetyObjectType.Mapping:
				case SafetyObjectType.Config:
					return false;
				default:
					throw new InternalLogicErrorException(CodesClass.ObjectTypes);
			}
		}

		/// <summary>
		/// Only App and Task must be unique: (Task, Task) returns false with TwoTaskInBuildA02b,
		/// (App, App) false with TwoAppObjInBuildA00b, while (Task, App) returns true; other first
		/// types always pass.
		/// </summary>
		internal static bool ObtypeUniquenessOk(SafetyObjectType otype, SafetyObjectType otype2, out ProjStruct psErr) {
			psErr = ProjStruct.NoAppObjA00a;
			switch (otype) {
				case SafetyObjectType.GVL:
				case SafetyObjectType.Program:
				case SafetyObjectType.FunctionBlock:
				case SafetyObjectType.Mapping:
				case SafetyObjectType.Config:
					return true;
				case SafetyObjectType.App:
					psErr = ProjStruct.TwoAppObjInBuildA00b;
					return otype2 != otype;
				case SafetyObjectType.Task:
					psErr = ProjStruct.TwoTaskInBuildA02b;
					return otype2 != otype;
				default:
					throw new InternalLogicErrorException(CodesClass.ObjectTypes);
			}
		}

		/// <summary>
		/// For a Mapping the unused warning applies only when MyHasIOImage returns true; Task and
		/// App are never flagged and leave stWhat null.
		/// </summary>
		internal static bool WarnIfObjectUnused(AbstractObjectProvider opro, out string stWhat) {
			stWhat = null;
			switch (opro.PObject.ObjectMetaInfo.Type) {
				case SafetyObjectType.Config:
					stWhat = Phrases._protocolConfig_;
					return true;
				case SafetyObjectType.Mapping:
					stWhat = Phrases._logicalDevice_;
					return MyHasIOImage(opro);
				case SafetyObjectType.GVL:
					stWhat = Phrases._GVL_;
					return true;
				case SafetyObjectType.FunctionBlock:
					stWhat = Phrases._functionblock_;
					return true;
				case SafetyObjectType.Program:
					stWhat = Phrases._program_;
					return true;
				case SafetyObjectType.Task:
				case SafetyObjectType.App:
					return false;
				default:
					throw new InternalLogicErrorException(CodesClass.ObjectTypes);
			}
		}

		internal static bool WarnMissingObjectCommentOrVersion(SafetyObjectType otype, out string errkey) {
			errkey = null;
			switch (otype) {
				case SafetyObjectType.Program:
				case SafetyObjectType.FunctionBlock:
				case SafetyObjectType.App:
					errkey = "A06wC_ThisObjRequiresComment";
					return true;
				case SafetyObjectType.Task:
				case SafetyObjectType.GVL:
				case SafetyObjectType.Mapping:
				case SafetyObjectType.Config:
					return false;
				default:
					throw new InternalLogicErrorException(CodesClass.ObjectTypes);
			}
		}

		/// <summary>
		/// Task, GVL and Mapping are expected to have user declarations, a Mapping only when
		/// MyHasIOImage returns true.
		/// </summary>
		internal static bool WarnNoUserDeclarationsAtAll(AbstractObjectProvider opro, out string errkeyNone) {
			errkeyNone = null;
			switch (opro.PObject.ObjectMetaInfo.Type) {
				case SafetyObjectType.Task:
					errkeyNone = "A42wE_TaskNoEntry";
					return true;
				case SafetyObjectType.GVL:
					errkeyNone = "A05wEa_GvlNoDeclarations";
					return true;
				case SafetyObjectType.Mapping:
					errkeyNone = "A05wEb_LogicalDeviceNoMappings";
					return MyHasIOImage(opro);
				case SafetyObjectType.Program:
				case SafetyObjectType.FunctionBlock:
				case SafetyObjectType.App:
				case SafetyObjectType.Config:
					return false;
				default:
					throw new InternalLogicErrorException(CodesClass.ObjectTypes);
			}
		}

		/// <summary>
		/// Task uses its own key for commented-out entries; App and Config get no warning.
		/// </summary>
		internal static bool WarnOutcommentedDeclarations(SafetyObjectType otype, out string errkeyNDecl) {
			errkeyNDecl = null;
			switch (otype) {
				case SafetyObjectType.GVL:
				case SafetyObjectType.Program:
				case SafetyObjectType.FunctionBlock:
				case SafetyObjectType.Mapping:
					errkeyNDecl = "V01wO_NOutcommentedDeclarations";
					return true;
				case SafetyObjectType.Task:
					errkeyNDecl = "A42wO_TaskNOutcommentedEntries";
					return true;
				case SafetyObjectType.App:
				case SafetyObjectType.Config:
					return false;
				default:
					throw new InternalLogicErrorException(CodesClass.ObjectTypes);
			}
		}

		/// <summary>
		/// True for objects that are neither implicit-level nor library elements; Checker uses it
		/// to decide whether similar-name checks apply.
		/// </summary>
		internal static bool WarnObjectLimits(SafetyCodeLevel olevel, bool bIsLibraryElement) {
			return (olevel != SafetyCodeLevel.Implicit && !bIsLibraryElement);
		}

		/// <summary>
		/// Walks the mapping's declarations: the first IOAPI-scoped entry gives the base key, and
		/// entries named key + ".insize" and key + ".outsize" found after it are tested. Returns
		/// false only when both were found and IsInitialValue0 held for both; a missing .outsize
		/// entry, or an .insize with a nonzero value, yields true.
		/// </summary>
		static bool MyHasIOImage(AbstractObjectProvider oproMapping) {
			string stinsizeUCase = null;
			string stoutsizeUCase = null;
			bool bInSet = false;
			bool bOutSet = false;
			DeclarationCursor decur = new DeclarationCursor(oproMapping);
			decur.MoveNext(false);
			while (decur.Valid) {
				FullScope fs = decur.PDecl;
				// Only the first IOAPI entry sets the keys, because later ones fail the null test
				// and fall through to the name comparisons.
				if (fs.Modifier == ScopeModifier.IOAPI && stinsizeUCase == null) {
					string astKey = decur.PVarnameKey;
					stinsizeUCase = astKey + ".insize";
					stoutsizeUCase = astKey + ".outsize";
				}
				else if (stinsizeUCase != null && decur.PVarnameKey == stinsizeUCase) {
					bInSet = IsInitialValue0(oproMapping, decur);
				}
				else if (stoutsizeUCase != null && decur.PVarnameKey == stoutsizeUCase) {
					bOutSet = IsInitialValue0(oproMapping, decur);
				}
				else {
					// not significant
				}
				decur.MoveNext(false);
			}
			return !bInSet || !bOutSet;
		}

		/// <summary>
		/// False when the entry has no value reference; otherwise the binary value at the entry's
		/// TypenameOrInitvalID index in the object's value table is compared with 0.
		/// </summary>
		internal static bool IsInitialValue0(AbstractObjectProvider opro, AbstractDeclarationProvider dpro) {
			if (!dpro.PEntry.HasValueRef) {
				return false;
			}
			int iStlindex = dpro.PEntry.TypenameOrInitvalID;
			return (0 == opro.PObject.ValueTable.GetValueBinary(iStlindex));
		}

	}
}
