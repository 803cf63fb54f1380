/*
 * Two refactoring add-ons for CNC objects. CNCRefactoring takes part only in rename operations on
 * CNCObject. For each variable or signature rename aimed at another object, it rewrites every
 * distinct cross-reference inside this CNC object's source, plus matching offline values in its
 * CNC property. ProvideCNCVariableNameRefactoring runs while dependent operations are collected.
 * For each renamed CNC object that has no signature rename yet, it adds a signature rename to the
 * derived GVL name and a variable rename from the old name to the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.CNCEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
	#region CNCRefactoring class

	/// <summary>
	/// When performing a rename refactoring for an external variable,
	/// this class ensures that the language model is updated.
	/// It is an IEC refactoring 'add-on'.
	/// </summary>
	[TypeGuid("{FF638BA4-5ADD-48D9-9727-BDA2F9ACB719}")]
    internal class CNCRefactoring : ISupportExternalRefactoring
	{
		#region ISupportExternalRefactoring members

		/// <summary>
		/// Accepts only CNCObject together with one of the three rename operation kinds.
		/// </summary>
		public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
		{
			return objectType == typeof(CNCObject) &&
				   (typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation) ||
				    typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) ||
					typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation));
		}

		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
		{
			// Find all the rename operations.
			foreach (IRefactoringRenameOperation op in refactoringEvent.Operation.OfType<IRefactoringRenameOperation>())
			{
				if (op is IRefactoringRenameVariableOperation || op is IRefactoringRenameSignatureOperation)
				{
					// A rename aimed at this very object is left to the CNC object's own
					// refactoring.
					if (op.Signature.ObjectGuid == mo.ObjectGuid)
					{
						continue;	// When op renames obj that this CNCRefactoring was invoked on,
					}				//	then don't look for cross-ref'd vars to rename, b/c above part of CNCObject.PerformRefactoring will handle it

					foreach (ICrossReferenceNode crn in MakeUnique(crossReferences))
					{
						string stOldName = crn.NameText;
						string stNewName = op.NewName;
						
						// A conflict-renamed reference uses its shadowed old and new texts when
						// the richer interface is available. Any other reference whose name
						// already equals the new name is skipped.
						if (CrossReferenceMatchType.GetConflictRenamed == crn.MatchType)
						{
							var crn2 = crn as ICrossReferenceNode2;
							if (crn2 != null)
							{
								stOldName = crn2.ShadowedOldText;
								stNewName = crn2.ShadowedNewText;
							}
						}
						else if (crn.Name == op.NewName)
						{
							continue;
						}

						// The reference must be at least as long as the old name. A 3-character
						// reference is not rewritten for old name "Speed".
						if (crn.Length >= stOldName.Length)
						{
							RenameIECVarRef(mo, crn, stOldName, stNewName);
						}
					}
				}
			}

			return true;
		}

		private static IEnumerable<ICrossReferenceNode> MakeUnique(IEnumerable<ICrossReferenceNode> crns)
		{
			// Groups the references with IsSameTarget and keeps the first of each group, so a
			// position is never renamed twice.
			return Fun.Map<IList<ICrossReferenceNode>, ICrossReferenceNode>(refs => refs[0], Fun.Partition<ICrossReferenceNode>(IsSameTarget, crns));
		}

		private static bool IsSameTarget(ICrossReferenceNode crn1, ICrossReferenceNode crn2)
		{
			return crn1.Position == crn2.Position && crn1.Name == crn2.Name;
		}

		private static void RenameIECVarRef(IMetaObject mo, ICrossReferenceNode crn, string stOldName, string stNewName)
		{
			CNCProperty p = CNCProperty.GetCNCPropertyToModify(mo);
			// Do offline simulation and conditional support values as well
			List<OfflineVarVal> ovvs = new List<OfflineVarVal>(ReplaceOfflineVarName(p.OfflineValues, stOldName, stNewName));
			// The list is filled before assignment, so the iterator over the old values has
			// finished before OfflineValues is replaced.
			p.OfflineValues = ovvs;

            CNCObject cnc = (CNCObject)mo.Object;
			// The source is edited at the exact position recorded in the cross-reference.
			cnc.SourceObject.RenameIECVarOrSigRef(crn.AccessInfo.Position, stOldName, stNewName);
		}

		private static IEnumerable<OfflineVarVal> ReplaceOfflineVarName(IEnumerable<OfflineVarVal> ovvs, string stOldName, string stNewName)
		{
			string stOldNameUI = stOldName.ToUpperInvariant();

			foreach (OfflineVarVal ovv in ovvs)
			{
				// Matching ignores case, and only the first whole-token occurrence in each name is
				// replaced.
				int nTokenStart = FindToken(ovv.Name.ToUpperInvariant(), stOldNameUI, IsDelim);
				OfflineVarVal ovvNew;
				if (nTokenStart >= 0)
				{
					// For name "Axis.Pos", old name "axis" and new name "Drive", the token starts
					// at 0, giving "Drive.Pos".
					ovvNew = new OfflineVarVal(Replace(ovv.Name, nTokenStart, stOldName.Length, stNewName), ovv.Value);
				}
				else
				{
					ovvNew = ovv;
				}

				yield return ovvNew;
			}
		}

		/// <summary>
		/// Letters, digits and underscore are not delimiters, so "AXIS_2" does not match token
		/// "AXIS".
		/// </summary>
		private static bool IsDelim(char c)
		{
			return '\x9' == c ||
				   ' ' == c ||
				   '!' == c ||
				   '$' == c ||
				   '%' == c ||
				   '(' == c ||
				   ')' == c ||
				   '*' == c ||
				   '+' == c ||
				   ',' == c ||
				   '-' == c ||
				   '.' == c ||
				   '/' == c ||
				   ':' == c ||
				   ';' == c ||
				   '<' == c ||
				   '>' == c ||
				   '?' == c ||
				   '[' == c ||
				   ']' == c ||
				   '^' == c ||
				   '|' == c;
		}

		/// <summary>
		/// iToken counts the matched characters of the current word. A value of -1 marks a
		/// non-matching word until a delimiter resets it to 0. The loop stops once the whole token
		/// has matched. With "AXIS.POS" and "AXIS" it exits at i=4, and '.' is a delimiter, so 0 is
		/// returned. With "MYAXIS.X", "M" sets -1, "AXIS" is never matched from the start of a
		/// word, and -1 is returned.
		/// </summary>
		private static int FindToken(string stText, string stToken, Func<char, bool> isDelim)
		{
			int i;
			int iToken = 0;
			for (i = 0; i < stText.Length && iToken < stToken.Length; i++)
			{
				char c = stText[i];
				if (iToken >= 0 && stToken[iToken] == c)
				{
					iToken++;
				}
				else if (isDelim(c))
				{
					iToken = 0;
				}
				else
				{
					iToken = -1;
				}
			}

			if (iToken == stToken.Length)
			{
				if (i < stText.Length)
				{
					if (!isDelim(stText[i]))
					{
						return -1;
					}

					return i - stToken.Length;
				}

				// The token ends exactly at the end of the text.
				return stText.Length - stToken.Length;
			}

			return -1;
		}

		private static string Replace(string st, int nOffset, int nLength, string stR)
		{
			// Replace("Axis.Pos", 0, 4, "Drive") gives "" + "Drive" + ".Pos".
			return st.Substring(0, nOffset) + stR + st.Substring(nOffset + nLength, st.Length - (nOffset + nLength));
		}
		#endregion
	}
	#endregion

	#region CNCRefactoring class -- providing dependent refactorings

	/// <summary>
	/// When renaming the CNCObject project object for the coressponding object in a CNC-application project object an signature
	/// refactoring has to be performed. Additionally a variabel refactoring has also to be performed for the _CNC... variable
	/// which is not part of the POU-signature.
	/// </summary>
	[TypeGuid("{2EEC3E6F-42EB-4224-BE60-D0670AD261A4}")]
	public class ProvideCNCVariableNameRefactoring : IProvideDependentRefactorings
	{
		#region IProvideDependentRefactorings Members

		public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
		{
			Dictionary<Guid, IRefactoringRenameLanguageModelProvidingObjectOperation> Guid2Operation = new Dictionary<Guid, IRefactoringRenameLanguageModelProvidingObjectOperation>();
			foreach (IRefactoringRenameLanguageModelProvidingObjectOperation op in args.Operation.OfType<IRefactoringRenameLanguageModelProvidingObjectOperation>())
			{
				if (IsCNCObject(op.ObjectGuid))
				{
					// Dictionary.Add throws if two such operations share one object guid.
					Guid2Operation.Add(op.ObjectGuid, op);
				}
			}

			foreach (IRefactoringRenameSignatureOperation op in args.Operation.OfType<IRefactoringRenameSignatureOperation>())
			{
				if (IsCNCObject(op.Signature.ObjectGuid))
				{
					// Objects that already have a signature rename are dropped, so no duplicate is
					// added for them.
					Guid2Operation.Remove(op.Signature.ObjectGuid);
				}
			}

			foreach (IRefactoringRenameLanguageModelProvidingObjectOperation op in Guid2Operation.Values)
			{
				IRefactoringFactories2 fac = (IRefactoringFactories2)APEnvironment.RefactoringService.Factories;
				// The new signature name is derived from the new object name by
				// CNCObject.GetGVLName.
				IRefactoringRenameSignatureOperation renameSigOp = fac.CreateRenameSignatureOperation(op.ObjectGuid, op.Reason, CNCObject.GetGVLName(op.NewName));
				args.AddOperation(renameSigOp);

				IRefactoringRenameVariableOperation renameVarOp = fac.CreateRenameVariableOperation(op.ObjectGuid, op.OldName, op.Reason, op.NewName);
				args.AddOperation(renameVarOp);
			}
		}

		private static bool IsCNCObject(Guid gdObj)
		{
			// Looks only in the primary project. It returns false for guids that do not exist
			// there.
			int nProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if (APEnvironment.ObjectMgr.ExistsObject(nProject, gdObj))
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, gdObj);
				return typeof(ICNCObject).IsAssignableFrom(stub.ObjectType);
			}

			return false;
		}
		#endregion
	}
	#endregion
}
