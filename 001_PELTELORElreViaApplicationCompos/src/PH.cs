/*
 * Provides recursive-descent helpers for parsers working on IParserArgs. Each Parse method peeks
 * at the next token and consumes it only when it matches; otherwise it adds an error with the
 * token's source position to args.Messages and returns false with a default result. Peek and Is
 * methods inspect without consuming. Larger productions, such as dotted names and flag lists, are
 * built from ParseToken by recursing on what follows a separator. End of input means either no
 * tokens left or an explicit EOI token.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Composer;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationComposer.Helpers;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
  public static class PH
  {
    	/// <summary>
    	/// Succeeds when input is exhausted or the next token is EOI, consuming that EOI token if
    	/// present; any other token is reported as unexpected input.
    	/// </summary>
    	public static bool ParseEOI(IParserArgs args)
    	{
    		if (!IsEOI(args)) 
    		{
    			IMToken tNext = args.Tokens.Peek();
    			string stError = String.Format(Strings.Err_Prs_UnexpectedInput_1, tNext);
    			Error(args, stError, tNext);
    			return false;
    		}
    
    		// Consume EOI token.
    		if (args.Tokens.HasToken)
    		{
    			args.Tokens.Consume();
    		}
    
    		return true;
    	}
    
    	/// <summary>
    	/// The grammar is flag ('|' flag)*, parsed right-recursively and OR-combined: with A=1 and
    	/// B=4, "A | B" gives 5 and "A | A" gives 1. A trailing '|' fails in the next ParseFlag,
    	/// and on any failure the result is 0.
    	/// </summary>
    	public static bool ParseFlags(IParserArgs args, IDictionary<string, ulong> flags, out ulong ulResult)
    	{
    		ulong ulFirstFlagValue = 0;
    		ulong ulSecondFlagValues = 0;
    
    		// Parse first flag.
    		if (! ParseFlag(args, flags, out ulFirstFlagValue))
    		{
    			ulResult = 0;
    			return false;
    		}
    
    		// If the next token is OP '|' additional flags must follow.
    		if (PeekOP(args, "|"))
    		{
    			// Consume token '|' from input list.
    			args.Tokens.Consume();
    				
    			// Parse the following flags.
    			if (! ParseFlags(args, flags, out ulSecondFlagValues) )
    			{
    				ulResult = 0;
    				return false;
    			}
    		}	
    
    		// Produce combination of first struct, and all following structs.
    		ulResult = ulFirstFlagValue | ulSecondFlagValues;
    		return true;
    	}
    
    	public static bool PeekOP(IParserArgs args, string stOp)
    	{
    		return PH.PeekToken(args, delegate(IMToken t) {
    			return t.TokenType == EMTokenType.Op && ((IMTokenOp)t).Operator == stOp;
    		});
    	}
    
    	/// <summary>
    	/// Never consumes; returns false on empty input without calling pred.
    	/// </summary>
    	public static bool PeekToken(IParserArgs args, Fun1<IMToken, bool> pred)
    	{
    		return args.Tokens.HasToken && pred(args.Tokens.Peek());
    	}
    
    	/// <summary>
    	/// The identifier must be a key of flags, so the dictionary's comparer decides how case is
    	/// matched.
    	/// </summary>
    	private static bool ParseFlag(IParserArgs args, IDictionary<string, ulong> flags, out ulong ulFlag)
    	{
    		IMTokenId tFlagName = null;
    		if (!ParseToken<IMTokenId>(args, PH.GetFlagExpectedMsg(flags), delegate(IMToken t)
    		{
    			var tId = t as IMTokenId;
    			return tId != null && flags.ContainsKey(tId.Name);
    		}, out tFlagName))
    		{
    			ulFlag = 0;
    			return false;
    		}
    
    		ulFlag = flags[tFlagName.Name];
    		return true;
    	}
    
    	/// <summary>
    	/// For keys A and B, the message is the prefix followed by " A, B.", in the dictionary's
    	/// key order; with no keys, only "." is appended.
    	/// </summary>
    	public static string GetFlagExpectedMsg(IDictionary<string, ulong> flags)
    	{
    		StringBuilder sb = new StringBuilder(Strings.Err_ExpectedFlags);
    		IList<string> names = new List<string>(flags.Keys);
    		for (int i = 0; i < names.Count; i++)
    		{
    			if (i == 0)
    			{
    				sb.Append(" ");
    			}
    			else
    			{
    				sb.Append(", ");
    			}
    			sb.Append(names[i]);
    		}
    		sb.Append(".");
    		return sb.ToString();
    	}
    
    	// This is a function to exeactly consume a specific token. It may be a terminal or a non-terminal token.
    	public static bool ParseToken<T>(IParserArgs args, string stExpectedText, Fun1<IMToken, bool> pred, out T tOut)
    	{
    		// At end of input there is no token to point at, so the error uses the current line
    		// and column with length zero.
    		if (IsEOI(args))
      		{
      			string stError = String.Format(Strings.Err_Prs_UnexpectedInput_1, stExpectedText);
      			Error(args, stError, args.Tokens.CurrentLine, args.Tokens.CurrentColumn, 0);
      			tOut = default(T);
      			return false;
      		}
      		
      		if (!pred(args.Tokens.Peek()))
      		{
      			IMToken tNext = args.Tokens.Peek();
      			string stError = String.Format(Strings.Err_Prs_UnexpectedTok_2, tNext, stExpectedText);
      			Error(args, stError, tNext);
      			tOut = default(T);
      			return false;
      		}
      
      		// The cast is unchecked, so pred must accept only tokens of type T, or this throws.
      		tOut = (T)args.Tokens.Peek();
      		args.Tokens.Consume();
      		
      		return true;
      	}
      	
      	/// <summary>
      	/// Works like ParseFlag but yields a single value of any type, and lists the accepted names
      	/// in the error.
      	/// </summary>
      	public static bool ParseEnum<T>(IParserArgs args, IDictionary<string, T> vals, out T lResult)
      	{
      		IMTokenId tId;
      		if (!ParseToken<IMTokenId>(args, PH.GetEnumExpectedMsg<T>(vals), delegate (IMToken t)
      		{
      			var i = t as IMTokenId;
      			return i != null && vals.ContainsKey(i.Name);
      		}, out tId))
      		{
      			lResult = default(T);
      			return false;
      		}
      		
      		lResult = vals[tId.Name];
      		return true;
      	}
      	
      	public static bool ParseStringLit(IParserArgs args, out IMTokenLit tLit)
      	{
      		return PH.ParseToken<IMTokenLit>(args, Strings.Prs_Prod_StringLit, IsStringLit, out tLit);
      	}
      	
      	public static bool IsStringLit(IMToken t)
      	{
      		if (t.TokenType == EMTokenType.Lit)
      		{
      			var tLit	=	(IMTokenLit)t;
      			return tLit.Class == TypeClass.String || tLit.Class == TypeClass.WString;
      		}
      		return false;
      	}
      	
      	private static string GetEnumExpectedMsg<T>(IDictionary<string, T> dvals)
      	{
      		return String.Format(Strings.Prs_Prod_EnumValues_1, PH.ToStr(dvals.Keys));
      	}
      
      	
      	/// <summary>
      	/// Produces "[ a, b ]"; an empty sequence gives "[  ]".
      	/// </summary>
      	public static string ToStr<T>(IEnumerable<T> ts)
		{
			var sb = new StringBuilder();
			sb.Append("[ ");
			bool tFirst = true;
			foreach (var t in ts)
			{
				if (tFirst)
				{
					tFirst = false;
				}
				else
				{
					sb.Append(", ");
				}
				
				sb.Append(t.ToString());
			}	
			sb.Append(" ]");
			
			return sb.ToString();
		}
      	
      	public static bool ParseIntLit(IParserArgs args, out IMTokenIntLit tLit)
      	{
      		return PH.ParseToken<IMTokenIntLit>(args, Strings.Prs_Prod_IntLit, IsIntLit, out tLit);
      	}
      	
      	public static bool IsIntLit(IMToken t)
      	{
      		return t.TokenType == EMTokenType.Lit && t is IMTokenIntLit;
      	}
      	
		public static bool ParseQId(IParserArgs args, string stExpectedText, out string stName)
		{
			IMTokenId tIdFirst, tIdLast;
			return ParseQId(args, stExpectedText, out stName, out tIdFirst, out tIdLast);
		}
		
		/// <summary>
		/// Parses id ('.' id)* right-recursively: for "a.b.c", stName is "a.b.c", tIdFirst is a and
		/// tIdLast is c. A dot not followed by an identifier fails the whole name with stName
		/// empty, after the dot has already been consumed.
		/// </summary>
		public static bool ParseQId(IParserArgs args, string stExpectedText, out string stName, out IMTokenId tIdFirst, out IMTokenId tIdLast)
		{
			tIdLast		=	null;
			if (! ParseID(args, stExpectedText, out tIdFirst))
			{
				stName		=	"";
				return false;
			}
			else
			{
				string	stRest	=	"";
				if (PeekOP(args, "."))
				{
					args.Tokens.Consume();	// Consume token '.'
					
					IMTokenId	tIdRestFirst;
					if (! ParseQId(args, stExpectedText, out stRest, out tIdRestFirst, out tIdLast))
					{
						stName		=	"";
						return false;
					}
				}
				else
				{
					tIdLast	=	tIdFirst;
				}
				stName	=	tIdFirst.Name	+	(stRest == "" ? "" : "." + stRest);
				return true;
			}
		}
		
		/// <summary>
		/// On failure stName is empty rather than null.
		/// </summary>
		public static bool ParseID(IParserArgs args, string stExpectedText, out string stName)
		{
			IMTokenId	tId;
			bool bOK	=	PH.ParseID(args, stExpectedText, out tId);
			stName	=	bOK ? tId.Name : "";
			return bOK;
		}
		
		public static bool ParseID(IParserArgs args, string stExpectedText, out IMTokenId tId)
		{
			return PH.ParseTokenWithType<IMTokenId>(args, stExpectedText, EMTokenType.Id, out tId);
		}
		
		/// <summary>
		/// Only the token type is checked, so T must be an interface that every token of that type
		/// implements.
		/// </summary>
		public static bool ParseTokenWithType<T>(IParserArgs args, string stExpectedText, EMTokenType type, out T tOut)
		{
			return PH.ParseToken<T>(args, stExpectedText, 
				delegate (IMToken t) {
					return t.TokenType == type;
				}, out tOut);
		}
		
		public static bool ParseOP(IParserArgs args, string stOp, out IMTokenOp t)
		{
			IMToken tOp;
			// Parsed as IMToken so that the predicate can check the operator text; the token is
			// cast to IMTokenOp only on success.
			bool bOK	=	ParseToken<IMToken>(args, String.Format(Strings.Prs_Prod_Operator_1, stOp),  
				delegate (IMToken t_) {
					return t_.TokenType == EMTokenType.Op && ((IMTokenOp)t_).Operator == stOp;
				}, out tOp);
			
			t	=	bOK ? (IMTokenOp)tOp : null;
			return bOK;
		}
		
		public static bool ParseOP(IParserArgs args, string stOp)
		{
			IMTokenOp	t;
			return ParseOP(args, stOp, out t);
		}
		
		public static bool PeekTokenByType(IParserArgs args, EMTokenType type)
      	{
      		return PH.PeekTokenByTypes(args, new EMTokenType[] { type });
      	}
      
      	/// <summary>
      	/// True only when a token remains and FindFirstEqIdx finds its type in types.
      	/// </summary>
      	public static bool PeekTokenByTypes(IParserArgs args, params EMTokenType[] types)
      	{
      		return args.Tokens.HasToken			&& 
      			! (
      					(Fun.FindFirstEqIdx(args.Tokens.Peek().TokenType, types) == -1)
      			   );
      	}
      
      	public static bool IsEOI(IParserArgs args)
    	{
    		return (! args.Tokens.HasToken) || args.Tokens.Peek().TokenType == EMTokenType.EOI;
    	}
    
    	public static void Error(IParserArgs args, string stMsg, IMToken t)
    	{
    		Error(args, stMsg, t.Pos);
    	}
    
    	public static void Error(IParserArgs args, string stMsg, ITokPos pos)
    	{
    		Error(args, stMsg, pos.Line, pos.Column, pos.Length);
    	}
    
    	/// <summary>
    	/// All Error overloads end here; the message is added as an error-severity CMsg, and
    	/// parsing itself is not stopped.
    	/// </summary>
    	public static void Error(IParserArgs args, string stMsg, int iLine, int iCol, int iLen)
    	{
    		args.Messages.Add(
    	      	new CMsg(ELogSeverity.Error, stMsg, args.CreateSourcePos(iLine, iCol, iLen)));
    	}
  }
}
