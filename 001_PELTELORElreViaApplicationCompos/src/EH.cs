/*
 * Provides static entry points for preparing alarm expressions: text is parsed into an expression
 * tree, and an AlarmExpressionPreparer is run over that tree. The preparer works on the tree's own
 * ToString rendering, so the substrings it searches for match the text it rewrites. One path
 * checks against a plain declaration without instance prefixes. The other resolves a module
 * instance and prefixes its variables with the instance path.
 */
using System;
using PELTELOR.ElreVia.Core.LibManObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PouObject;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationComposer.Helpers;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.ApplicationObject;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
	public static class EH
	{
		/// <summary>
		/// Returns null for null input, and the access unchanged when no path is found; with path
		/// "App.M1", the access "Alarm.Active" becomes "App.M1.Alarm.Active".
		/// </summary>
		public static string AddInstancePath(string stInstAcc, IModuleInstance mi)
		{
			if (stInstAcc == null)
			{
				return null;
			}
			else {
				var stInstPath	=	GeneratorHelpers.GetInstFBPath(ModuleHelpers.GetModuleRepository(), mi, true);
			
				if (stInstPath == null)
				{
					return stInstAcc;
				}
				else 
				{
					return stInstPath + "." + stInstAcc;
				}
			}
		}
		
		public static bool PrepareAlarmExpression(int nProj, string stExpr, IMDecl mdcl, out string stPreparedExpression, out string stError)
		{
			stPreparedExpression	=	null;
			stError					=	null;
			
			IExpression ex	=	EH.ParseExpression(stExpr);
			if (ex == null)
			{
				stError	=	String.Format(Strings.Err_UnableToParseExpression_1, stExpr);
				return false;
			}
			
			// No instance is passed, so variables stay unprefixed; only constants are substituted
			// and unknown names are rejected.
			var preparer = new AlarmExpressionPreparer(nProj, null, mdcl, ex.ToString());
			ex.AcceptVisitor(preparer) ;
			if (preparer.IsPreparationOK)
			{
				stPreparedExpression = preparer.PreparedExpression;
				return true;
			}
			else
			{
				stError = preparer.ErrorText;
				return false;
			}
		}
		
		public static bool	PrepareAlarmInstanceExpression(int nProj, string stExpr, IModuleInstance mi, out string stPreparedExpression, out string stError)
		{
			stPreparedExpression	=	null;
			stError					=	null;
			
			IModuleInstanceObject moInst = GH.Resolve<IModuleInstanceObject>(nProj, mi.InstanceGuid);
			if (moInst.MetaData == null)
			{
				stError =	Strings.Err_MetaDataMissing;
				return false;
			}
			
			IExpression ex	=	EH.ParseExpression(stExpr);
			if (ex == null)
			{
				stError	=	String.Format(Strings.Err_UnableToParseExpression_1, stExpr);
				return false;
			}
			
			var preparer = new AlarmExpressionPreparer(nProj, mi, moInst.MetaData.Declaration, ex.ToString());
			ex.AcceptVisitor(preparer) ;
			if (preparer.IsPreparationOK)
			{
				stPreparedExpression = preparer.PreparedExpression;
				return true;
			}
			else
			{
				stError = preparer.ErrorText;
				return false;
			}
		}
		
		/// <summary>
		/// Returns null when no scanner or no IParser2 is available, otherwise whatever
		/// ParseExpression yields.
		/// </summary>
		public static IExpression ParseExpression(string stExpr)
		{
			IScanner scanner	=	APEnvironment.LanguageModelMgr.CreateScanner(stExpr, false, false, false, false);
			
			if (scanner == null)
			{
				return null;
			}
			
			IParser2 parser		=	(APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2);
			if (parser == null)
			{
				return null;
			}
			
			IExpression expr	=	parser.ParseExpression();
			return expr;
		}
		
		/// <summary>
		/// Follows the Imports chain until a declaration with ImplementedBy is found, and returns
		/// null if the chain ends first.
		/// </summary>
		internal static IDecl GetFB(IMDecl mdecl)
		{
			if (mdecl.ImplementedBy != null)
			{
				return mdecl.ImplementedBy;
			}
			else if (mdecl.Imports != null)
			{
				return GetFB(mdecl.Imports);
			}
			else
			{
				return null;
			}
		}
	}
}
