using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Extensibility;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.LanguageModelManager;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.ImplementationObject;



namespace PELTELOR.ElreVia.CloneDetection
{
	/// <summary>
	/// class identifies the POUs in the project that are relevant in the scan
	/// </summary>
	internal abstract class RelevantPOUSelector
	{
		public static void FillRelevantPOUList(LList<_ICompiledPOU> poulist)
		{
			foreach (IPreCompileContext context0 in APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false))
			{

				// The cast gives access to AllCompiledPOUs and to the indexer that looks up a
				// signature by object guid.
				_IPreCompileContext context = (_IPreCompileContext)context0;
				
				foreach (_ICompiledPOU cpou in context.AllCompiledPOUs)
				{
					// The signature lookup may return null; IsRelevant rejects that case.
					if (IsRelevant(context[cpou.ObjectGuid], cpou))
					{
						poulist.Add(cpou);
					}
				}
			}
		}

		internal static bool IsSTImplementationPragma(_IStatement state)
		{
			return state is _IPragmaStatement && (state as _IPragmaStatement).Text == "ST_IMPLEMENTATION";
		}


		/// <summary>
		/// identify if a signature objects represents a pou that is relevant to the clone scan
		/// </summary>
		private static bool IsRelevant(_ISignature sign, ICompiledPOU cpou)
		{
			if (sign == null)
			{
				return false;
			}

			if (sign.GetFlag(SignatureFlag.XSIGNATUREFLAGTEMPLATEINST))
			{
				return false;
			}

			if (sign.GetFlag(SignatureFlag.XSIGNATUREFLAGINTERNAL))
			{
				return false;
			}
			

			if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE))
			{
				return false;
			}

			if (!String.IsNullOrEmpty(sign.LibraryPath))
			{
				return false;
			}

			// Any name containing two underscores in a row is skipped.
			if (sign.OrgName.Contains("__"))
			{
				return false;
			}

			
			_ISequenceStatement seq = cpou.ParseTree as _ISequenceStatement;
			if (seq == null)
			{
				return false;
			}
			// An empty statement list gives false for both checks, so the POU is rejected.
			bool stpragma = seq._StatementList.Count() > 0 && IsSTImplementationPragma(seq._StatementList[0]);
			bool stpragmaAfterAttributes = seq._StatementList.Count() > 1 && IsSTImplementationPragma(seq._StatementList[1]);

			return stpragma | stpragmaAfterAttributes;
		}
	}
}
