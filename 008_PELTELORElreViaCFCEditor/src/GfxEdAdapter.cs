/*
 * Reacts to an edited box name by resolving it to a signature and updating the box's input pins to
 * match that signature's input and in-out variables. All work runs inside one update bracket and
 * one compound action, which the finally block closes even on an early return. DEBUG is defined so
 * the Debug.Assert checks stay active.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CFCEditor.GfxEd;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Das ist der Adapter, der das Kommando Model an GfxEd und andere Views weiterleitet.
	/// Er liefert auch dei benötigten Informationen für das Routing von Events auf DragObjekte.
	/// </summary>
	partial class GfxEdAdapter :  ICFCViewModel, IDisposable, ICFCRoutedViewModel
	{
		#region private members

		private void HandleInputTextChanged(long boxId)
		{
			try
			{
				BeginUpdate(true);
				Host.BeginCompoundAction();

				ICFCElement box = Host.ImplementationObject.Find(boxId) as ICFCElement;
				Debug.Assert(box != null);

				// The name text follows the input and output pin texts, so a box with 2 inputs and
				// 1 output has its name at index 3.
				string text = ((ICFCText)box.Texts[box.Inputs.Count + box.Outputs.Count]).Text;
				_ = ((ICFCText)box.Texts[box.Inputs.Count + box.Outputs.Count + 1]).Text;

				var scanner = APEnvironment.LanguageModelMgr.CreateScanner(text, false, false, false, false);
				Debug.Assert(scanner != null);
				IToken token;
				// If the first token is end of input, there is no name to resolve.
				if (scanner.Match(TokenType.Eof, true, out token) >= 0)
				{
					//empty line, do nothing
					return;
				}

				IEnumerable<ISignature2> signatures = Common.FindSignaturesByName(Host.ProjectHandle, Host.ObjectGuid, text, true);
				Debug.Assert(signatures != null);

				if (signatures.Any())
				{
					ISignature2 sig = signatures.First();
					ISignature2 actSig = sig;
					// For SFC signatures, the variables come from the parent object's signature.
					if (sig.POUType == Operator.SFC)
					{
						IPreCompileContext actContext;
						actSig = Common.FindSignature(sig.ParentObjectGuid, out actContext, true);
						Debug.Assert(actSig != null);
					}
					// Case-insensitive keys let pin texts match variable names regardless of case.
					LDictionary<string, IVariable> varDict =
					new LDictionary<string, IVariable>(CaseInsensitiveEqualityComparer.Singleton);
					IVariable2[] vars = Common.LMM4_GetAllVariables(actSig, true);
					Debug.Assert(vars != null);
					foreach (IVariable2 var in vars)
					{
						if (var.GetFlag(VarFlag.Input) || var.GetFlag(VarFlag.InOut))
							varDict[var.OrgName] = var;
					}
					// With EN/ENO, index 0 is the EN pin and is skipped.
					for (int i = box.Inputs.Count - 1; i >= (box.EnEno ? 1 : 0); i--) //reverse loop needed for insertion!
					{
						string inputName = ((ICFCText)box.Texts[i]).Text;

						if (varDict.ContainsKey(inputName))
						{
							var variable = varDict[inputName];

							MaybeChangeInputTypeOfComplexElement(
								boxId,
								i,
								variable.GetFlag(VarFlag.InOut),
								true,
								variable.HasFlag(VarFlag.Retain));
						}
					}
				}
			}
			finally
			{
				Host.EndCompoundAction();
				EndUpdate(true);
			}
		}

		#endregion //private Members
	}
}
