/*
 * Wraps the tabular model's ReadText: the prefix detaches the default trace listener for the call,
 * and the finalizer replaces any exception with an error message, then restores the listener.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.Diagnostics;
using TRC = System.Diagnostics.Trace;

namespace PelreLin.FenlaRex.HarmonyExtension.TabularEditorSelectPatch
{
	[DiaAutoHarmonyPatch(/*Guid*/"{6FFE82D6-A0A6-48D7-B1B6-21924BC2CE6E}", /*type*/"PELTELOR.ElreVia.TabularDeclarationEditor.TabularDeclarationModel", /*method*/"ReadText")]

	static class TabularSwitchReadTextPatch
	{
		private static DefaultTraceListener defaultListner = null;

		public static bool Prefix()
		{
			// Remove Debugger Listener wird hier benutzt für alle die nachfolgenden Prefix's
			if (TRC.Listeners.Count == 1)
			{
				// The listener is only removed when it is the sole one; otherwise nothing is
				// stashed and nothing is restored.
				if (TRC.Listeners[0] is DefaultTraceListener d)
				{
					defaultListner = d;
					TRC.Listeners.Remove(d);
				}
			}
			return true;
		}

		[HarmonyFinalizer]
		public static Exception Finalizer(object __instance, PELTELOR.ElreVia.TextDocument.ITextDocument text, ref string stMessage, Exception __exception)
		{
			if (__exception != null)
			{
				stMessage = Resource.ERROR_MESSAGE_UNKNOWN;
				IToken t;

				// The message becomes the type error if any scope operator token appears in the
				// text; otherwise it stays the unknown error.
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(text.Text, true, true, true, true);
				while (scanner.GetNext(out t) != TokenType.EOF)
				{
					if (t.Type == TokenType.Operator && scanner.GetOperator(t) == Operator.Scope)
					{
						stMessage = Resource.ERROR_MESSAGE_TYPE;
					}
				}
			}
			// und der Debugger Listner wird hier wieder geladen (wenn vorher entfernt)
			if (TRC.Listeners.Count == 0 && defaultListner != null)
			{
				TRC.Listeners.Add(defaultListner);
				defaultListner = null;
			}
			// Returning null swallows the exception, so ReadText's caller sees only stMessage.
			return null;
		}

	}
}
