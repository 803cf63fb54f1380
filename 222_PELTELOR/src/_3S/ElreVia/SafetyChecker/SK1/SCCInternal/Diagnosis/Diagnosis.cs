using System;
using PELTELOR.ElreVia.CmdRouting;

using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis
{
	/// <summary>
	/// The helper class for checking and reporting.
	/// </summary>
	[ConditionalActivateMessagesAttribute("AP.Safety")]
	internal static class Helper
	{
		/// <summary>
		/// Separator for splitting qualified names into components.
		/// </summary>
		private const char CH_DOT = '.';

		/// <summary>
		/// Order of search entities: Find FB-types not instantiated, check for inappropriate global variables with given name.
		/// Caller reports a suitable error independent on FB-type and having got the instance-name
		/// Use for errors on operands of <code>CAL,CALC</code>.
		/// </summary>
		internal static AbstractObjectProvider ErrorFBRefButNoFBTypeBackward( SafetyObjectType cobtype
			, string stX, IAppContextProvider appcontext, Reporter rep, IPositionProvider pos )
		{
			if (null == stX)
			{
				throw new ArgumentNullException("stX");
			}
			if (null == appcontext)
			{
				throw new ArgumentNullException("appcontext");
			}
			if (null == rep)
			{
				throw new ArgumentNullException("rep");
			}
			if (null == pos)
			{
				throw new ArgumentNullException("pos");
			}

			// In a task an unknown call target is reported as an unknown program, and no further
			// lookup is done.
			if (SafetyObjectType.Task == cobtype)
			{
				rep.UserError(pos,"A44_UnknownProgXInTask",stX);
				return null;
			}

			AbstractObjectProvider opro;
			// The first lookup excludes global variables: a found object means the FB type exists
			// but is referenced before its definition.
			opro = appcontext.FindFirstObjectExact(stX, false);
			if (null != opro)
			{
				rep.UserError(pos,"L22c_ForwardFbTypeX",stX);
				rep.AddDetails(opro.PPosONameOTypeOUseage,"_seeReferredFbtype");
				return opro;
			}

			// The second lookup includes global variables; only a miss there is reported as an
			// unknown type. A global-variable hit is left for the caller to report.
			opro = appcontext.FindFirstObjectExact(stX, true);
			if (null == opro)
			{
				// not even a global variable
				rep.UserError(pos,"L22b_UnknownFbTypeX",stX);
			}
			// Null also covers the global-variable case, where no error has been reported here.
			return null;	// no suitable replacement
		}

		internal static void ErrorNoVarForExternal( IAppContextProvider appcontext, Reporter rep, IPositionProvider pos
			, XIdentifier identVar )
		{
			if (null == identVar)
			{
				throw new ArgumentNullException("identVar");
			}
			if (null == appcontext)
			{
				throw new ArgumentNullException("appcontext");
			}
			if (null == rep)
			{
				throw new ArgumentNullException("rep");
			}
			if (null == pos)
			{
				throw new ArgumentNullException("pos");
			}

			IPositionProvider pp1stObjSameName;
			IPositionProvider pp1stGlobalvar;
			IPositionProvider pp1stGlobalvarOutcommented;
			MyFindGlobal(appcontext,identVar,out pp1stObjSameName,out pp1stGlobalvar,out pp1stGlobalvarOutcommented);

			// The error is always reported; the detail is added only when a commented-out global
			// definition exists.
			rep.UserError(pos,"V14_LMMNoVarForExternalX",identVar.VisibleName);

			if (null != pp1stGlobalvarOutcommented)
			{
				rep.AddDetails(pp1stGlobalvarOutcommented,"_seeDefinitionOfXIsCommented"
					,identVar.VisibleName);
			}
			else
			{
				// no global, no comment, no details
			}
		}

		internal static void ErrorInstructionOnUnknownNonblankVar( DeclarationCursor dcurLocal
			, IAppContextProvider appcontext, int nVarRef, XIdentifier identRef, Reporter rep, IPositionProvider pos )
		{
			if (null == dcurLocal)
			{
				throw new ArgumentNullException("dcurLocal");
			}
			if (null == appcontext)
			{
				throw new ArgumentNullException("appcontext");
			}
			if (null == identRef)
			{
				throw new ArgumentNullException("stVar");
			}
			if (null == rep)
			{
				throw new ArgumentNullException("rep");
			}
			if (null == pos)
			{
				throw new ArgumentNullException("pos");
			}

			string stLiteral1stRef = identRef.VisibleName;
			// Every dotted component must be a valid identifier; the first invalid one is already
			// reported, so the method stops.
			string[] astIdent = stLiteral1stRef.Split(new char[]{CH_DOT});
			foreach (string stIdent in astIdent)
			{
				if (!Checker.CheckVarOrLabelIdentifier(stIdent,rep,pos,"L01aef_I35_I41_LMMIdentifierExpectedX"))
				{
					return;
				}
			}
 
			IPositionProvider ppLocalvar = null;
			// A fresh cursor is used so the caller's cursor position stays untouched; passing true
			// also finds commented-out local declarations.
			DeclarationCursor dcurA = dcurLocal.GetNew();
			if (dcurA.MoveToVarnameID(nVarRef, true))
			{
				ppLocalvar = dcurA;
			}
			else
			{
				// no var, not found in scope
			}

			IPositionProvider pp1stObjSameName;
			IPositionProvider pp1stGlobalvar;
			IPositionProvider pp1stGlobalvarOutcommented;
			MyFindGlobal(appcontext,identRef,out pp1stObjSameName,out pp1stGlobalvar,out pp1stGlobalvarOutcommented);

			// Precedence: an object of the same name beats an active global, which beats an
			// undefined name.
			if (null != pp1stObjSameName)
			{
				rep.UserError(pos,"L51b_ObjectXUsedLikeVariable",stLiteral1stRef);
				rep.AddDetails(pp1stObjSameName,"_seeDefinitionOfX",stLiteral1stRef);
			}
			else if (null != pp1stGlobalvar)
			{
				rep.UserError(pos,"L52_AccessGlobalXWithoutExternal",stLiteral1stRef);
				rep.AddDetails(pp1stGlobalvar,"_seeLMMSeeDeclarationX",stLiteral1stRef);
			}
			else
			{
				rep.UserError(pos,"L51a_LMMIdentXNotDefined",stLiteral1stRef);
				// A commented-out local is preferred over a commented-out global as the
				// explanatory detail.
				if (null != ppLocalvar)
				{
					rep.AddDetails(ppLocalvar,"_seeDefinitionOfXIsCommented",stLiteral1stRef);
				}
				else if (null != pp1stGlobalvarOutcommented)
				{
					rep.AddDetails(pp1stGlobalvarOutcommented,"_seeDefinitionOfXIsCommented"
						,stLiteral1stRef);
				}
				else
				{
					// no details
				}
			}
		}	// ErrorInstructionOnUnknownNonblankVar

		internal static void ErrorMissingForwardLabel( int nLabelID, string stLabel
			, InstructionCursor icurAll //< all instructions
			, Reporter rep, IPositionProvider pos )
		{
			if (null == icurAll)
			{
				throw new ArgumentNullException("icurAll");
			}
			if (null == stLabel)
			{
				throw new ArgumentNullException("stLabel");
			}
			if (null == rep)
			{
				throw new ArgumentNullException("rep");
			}
			if (null == pos)
			{
				throw new ArgumentNullException("pos");
			}
			if (!Checker.CheckVarOrLabelIdentifier(stLabel,rep,pos,"L01aef_I35_I41_LMMIdentifierExpectedX"))
			{
				// blanks or other symbols are already reported
				return;
			}

			IPositionProvider pp1stBackwardLabel = null;
			IPositionProvider pp1stLabelOutcommented = null;
			// Scans all instructions, including commented-out ones, because only a commented-out
			// label explains a missing forward label.
			icurAll.MoveNext(true);
			while (icurAll.Valid)
			{
				Instruction infoOpc = icurAll.PInstruction;
				if (SafetyOpCodes.Label == infoOpc.UncommentedOpcode
					&& nLabelID == infoOpc.OpArg)
				{
					if (infoOpc.OutCommented)
					{
						pp1stLabelOutcommented = new PositionProvider(icurAll);
					}
					else
					{
						// An active label with this ID inside the sequence must lie behind the
						// jump, because the forward label was not found; the last match found
						// wins.
						pp1stBackwardLabel = new PositionProvider(icurAll);
					}
				}
				else
				{
					// another instruction or label
				}
				icurAll.MoveNext(true);
			}
			// A backward label is reported as a forbidden jump, which takes priority over a
			// commented-out definition.
			if (null != pp1stBackwardLabel)
			{
				rep.UserError(pos,"I76_plcopen_BackwardJumpToXForbidden", stLabel);
				rep.AddDetails(pp1stBackwardLabel, "_seeDefinitionOfX", stLabel);
			}
			else if (null != pp1stLabelOutcommented)
			{
				rep.UserError(pos,"I75_LMMNoSuchLabelX", stLabel);
				rep.AddDetails(pp1stLabelOutcommented, "_seeDefinitionOfXIsCommented", stLabel);
			}
			else
			{
				rep.UserError(pos,"I75_LMMNoSuchLabelX", stLabel);
			}
		}	// ErrorMissingForwardLabel

		private static void MyFindGlobal( IAppContextProvider appcontext, XIdentifier identPath
			, out IPositionProvider ppObjectSameName
			, out IPositionProvider ppGlobalVar
			, out IPositionProvider ppGlobalVarOutcommented
			)
		{
			ppObjectSameName = null;
			ppGlobalVar = null;
			ppGlobalVarOutcommented = null;
			ObjectCursor ocur = appcontext.AllObjects;
			// All objects are scanned without stopping early, so each out value holds the last
			// match found, not the first.
			for (ocur.MoveNext(true); ocur.Valid; ocur.MoveNext(true))
			{
				ICodeObject cobj = ocur.PObject;
				if (ocur.PIdentifier.IsMatchingIec(identPath))
				{
					ppObjectSameName = new PositionProvider(ocur.PPosONameOTypeOUseage);
				}
				else
				{
					// no object with the same name
				}
				// The name check above still runs for malformed objects; only their declarations
				// are skipped.
				if (ocur.PObject.FormatReport.ReportedMalformat
					|| ocur.PObject.FormatReport.EncounteredIncompatFwdNewCodes)
				{
					// this is a malformed object so there is no iteration over its declarations
					continue;
				}

				DeclarationCursor dcur = new DeclarationCursor(ocur);
				if (dcur.MoveToFirstMatchingIec(identPath, true))
				{
					DeclarationEntry entry = dcur.PEntry;
					// A matching local declaration hides nothing here and sets no out value.
					if (!Declarations.Rules.IecIsExportedGlobal(entry.Scope))
					{
						// there is a corresponding local declaration with same name, no more tests here
					}
					else
					{
						if (entry.OutCommented)
						{
							ppGlobalVarOutcommented = new PositionProvider(dcur);
						}
						else
						{
							ppGlobalVar = new PositionProvider(dcur);
						}
					}
				}
				else
				{
					// not a single successful match
				}
			}
		}
	}		// class Helper


	/// <summary>
	/// Private exception for reportable, but not specifiable errors.
	/// </summary>
	[ConditionalActivateMessagesAttribute("AP.Safety")]
	internal class ReportedAbortException : ApplicationException
	{
		internal ReportedAbortException()
			: base()
		{}
	}

	[ConditionalActivateMessagesAttribute("AP.Safety")]
	internal abstract class AbstractMessageException : ApplicationException
	{
		/// <summary>
		/// Construct a message exception containing a message key and a list of arguments.
		/// </summary>
		internal AbstractMessageException( string stKey, params object[] astArgs )
		{
			_stKey = stKey;
			_astArgs = astArgs;
		}

		internal string Key   {get{return _stKey;}}
		internal object[] GetArgs()   {return _astArgs;}
		private string _stKey;
		private Object[] _astArgs;
	}

	/// <summary>
	/// This exception is caught by caller who then can report library version error.
	/// </summary>
	[ConditionalActivateMessagesAttribute("AP.Safety")]
	internal class ReportAndAbortException : AbstractMessageException
	{
		internal ReportAndAbortException( string stKey, params object[] astArgs )
			: base(stKey, astArgs)
		{}
	}

	/// <summary>
	/// Signals an internal logic failure.
	/// </summary>
	[ConditionalActivateMessagesAttribute("AP.Safety")]
	internal class InternalLogicErrorException : ApplicationException
	{
		internal InternalLogicErrorException()
			: base()
		{ }

		internal int ErroneousCodesClass  {get{return _nCodeClass;}}

		internal InternalLogicErrorException( CodesClass cc )
		{
			// The code class is kept as an integer; -1 means the parameterless constructor was
			// used.
			_nCodeClass = (int)cc;
		}

		private int _nCodeClass = -1;

	}

	/// <summary>
	/// May be thrown by Build(OrUpdate) whenever an error of the definition format is prohibitive for continuing. 
	/// Keeps information for display in the message window.
	/// </summary>
	[ConditionalActivateMessagesAttribute("AP.Safety")]
	internal class ObjectEncodingException : AbstractMessageException
	{
		/// <summary>
		/// Scope and modifier are packed into one argument, as base scope times 100 plus modifier;
		/// for example, base 3 with modifier 2 gives 302. This assumes every modifier value is
		/// below 100.
		/// </summary>
		private const int OBJENCEXC_EXTSCOPE_FACTOR = 100;
		#region "Constructors"
		/// <summary>
		/// Constructor without position.
		/// </summary>
		internal ObjectEncodingException( Encode encErr, object infoToString )
			: base("PSERR2_ObjectEncodingXY", (int)encErr, infoToString)
		{
		}

		/// <summary>
		/// Constructor for error somewhere within an object, but with no more information.
		/// </summary>
		internal ObjectEncodingException( IPositionProvider pp, Encode encErr, object infoToString )
			: base("PSERR2_ObjectEncodingXY", (int)encErr, infoToString)
		{
		}

		/// <summary>
		/// Constructor with position.
		/// </summary>
		internal ObjectEncodingException( IPositionProvider pp, Encode encErr, FullScope scope )
			: base("PSERR2_ObjectEncodingXY", (int)encErr
				, (int)scope.BaseScope*OBJENCEXC_EXTSCOPE_FACTOR + (int)scope.Modifier)
		{
		}
		#endregion
	}	// class ObjectEncodingException
}	// namespace
