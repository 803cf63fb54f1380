/*
 * Rewrites the text of a parsed alarm expression while walking its tree: each variable, index
 * access or component access is rendered with ToString and looked up in the function block behind
 * the given declaration. Found names get the instance path prefixed when an instance is given.
 * Names that evaluate as constants are replaced by their literal text, and anything else records
 * an error. After the visit, the caller reads PreparedExpression together with IsPreparationOK and
 * ErrorText from the base class.
 */
using System;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationComposer.Helpers;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
	public class AlarmExpressionPreparer : AlarmStandardVisitor
	{
		private int								m_nProj;
		/// <summary>
		/// When null, found variables keep their plain name and only constants are substituted.
		/// </summary>
		private IModuleInstance					m_Inst;
		private IMDecl							m_MDecl;
		private string							m_stExpr;
		
		public AlarmExpressionPreparer(int nProj, IModuleInstance inst, IMDecl mdecl, string stExpr)
		{
			m_bOK			=	true;
			m_stError		=	"";
			m_MDecl			=	mdecl;
			m_stExpr		=	stExpr;
			m_Inst			=	inst;
			m_nProj			=	nProj;
		}

		private static string ReplaceName(string text, string name, string replacement)
		{
			// Matches name only where it is not preceded by a word character or dot and not
			// followed by a word character; the evaluator returns replacement verbatim, so '$' in
			// it is not read as a substitution. With text "a + b.a + ab", name "a" and replacement
			// "P.a", the result is "P.a + b.a + ab".
			return Regex.Replace(text, @"(?<![\w.])" + Regex.Escape(name) + @"(?!\w)", m => replacement);
		}

		public string PreparedExpression
		{
			get
			{
				return m_stExpr;
			}
		}
		
		// changes in each and every variable the name according to instance path.
		public override void visit(IVariableExpression variable)
		{
		    ConvertExpression(variable);
		}
		
		public override void visit(IIndexAccessExpression indexaccess)
		{		
		    ConvertExpression(indexaccess);
		}
		
		public override void visit(ICompoAccessExpression compo)
		{
		    ConvertExpression(compo);
		}
		
		/// <summary>
		/// Replace works on the whole text, so every standalone occurrence of the same access string
		/// is rewritten; occurrences inside a longer name or after a dot are left.
		/// </summary>
		public void ConvertExpression(IExpression expr)
		{
		    string pathExpr = expr.ToString();
		    IInstanceAccess instExpr = ParseInstanceAccess(pathExpr);
		    
		    if (ACH.CH.FindVar(EH.GetFB(m_MDecl), instExpr) != null)
		    {
		    	if (m_Inst != null)
		    	{
		    	 	string instName = GeneratorHelpers.GetInstFBPath(ModuleHelpers.GetModuleRepository(), m_Inst, true);
				    // Rewritten occurrences now follow a dot, so a later visit of the same name
				    // matches nothing and no prefix is added twice.
				    m_stExpr = ReplaceName(m_stExpr, expr.ToString(), instName + "." + expr.ToString()); 
			   	}      
		    }
		    else
		    {
		    	// Check if its constant.
		    	string constValue = EvaluateConstantExpression(pathExpr, m_MDecl);
		    	if (constValue == null)
		    	{
		    		// Not a variable or a constant.
		    		m_stError = String.Format(Strings.Err_NotSupportedVariableOrConstant_1, pathExpr);
		    		// Traversal goes on, so a later failure overwrites m_stError and only the last
		    		// error is reported.
		    		m_bOK = false;
		    	}
		    	else
		    	{
		    		m_stExpr = ReplaceName(m_stExpr, expr.ToString(), constValue); 		    		
		    	}
		    }
	    }
	    
		public static IInstanceAccess ParseInstanceAccess(string str)
		{
		    IDefType t = ACH.TF.GetDefTypeInstancePath();
		    IParserArgs args = ACH.SF.CreateParserArgs(str);
		    object val;
		    if (t.Parse(args, out val))
		    {
		        return val as IInstanceAccess;
		    }
		    return null;
		}
		
		/// <summary>
		/// Returns null when the declaration has no function block, when evaluation throws or
		/// yields nothing, or when the literal kind is not one handled below; integers are
		/// formatted as DInt or UDInt and floats as LReal.
		/// </summary>
		public static string EvaluateConstantExpression(string stExpr, IMDecl mdecl) 
		{
			var fb = EH.GetFB(mdecl);
			if (fb == null)
			{
				return null;
			}
			var evaluator = ACH.PCU.CreateConstantEvaluator(ACH.PCU.CreateContext3(fb.Pos.ProjectHandle, fb.Pos.ProjectHandle, fb.Pos.ObjectGuid, ACH.PCU.CreateLibInfo()));
			ILiteralValue val = null;
			try 
			{
				val = evaluator.Evaluate(stExpr);
			}
			catch 
			{
				val = null;
			}
			if (val == null)
			{
				return null;
			}
			var conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal) as IConverterToIEC3;
			switch (val.KindOf)
			{
				case KindOfLiteral.String:
					return val.String;
				case KindOfLiteral.Bool:
					return conv.GetBoolean(val.Bool);
				case KindOfLiteral.Float:
					return conv.GetReal(val.Float, TypeClass.LReal);
				case KindOfLiteral.SInt:
					return conv.GetInteger(val.SignedLong, TypeClass.DInt);
				case KindOfLiteral.UInt:
					return conv.GetInteger(val.UnsignedLong, TypeClass.UDInt);
				default:
					return null;
			}
		}
	}
}
