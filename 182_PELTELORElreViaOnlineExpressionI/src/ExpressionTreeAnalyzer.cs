/*
 * Walks a parsed expression and fills a shared dictionary with one online reference per distinct
 * watchable node, keyed by GetKeyOfExpression. Variables, member accesses, index accesses,
 * global-scope names, addresses and dereferences are watched whole, literals become constant
 * references, and operators, conversions and standard library calls are only descended into. A
 * reference is first requested from the provider, and if there is no provider or it returns null,
 * a watch is built through the language model instead. Failures are recorded as an
 * OnlineExpressionException rather than thrown, so the walk goes on after an error.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter {
	/// <summary>
	/// Class <c>ExpressionTreeAnalyzer</c> creates and collects the <c>IOnlineVarRef</c>-Objects 
	/// generated out of the parse tree <c>IExpression</c>
	/// </summary>
	internal sealed class ExpressionTreeAnalyzer : AbstractExprVisitor  {

		/// <summary>
		/// May be null; then every watch comes from the language-model fallback in DoAddWatch, and
		/// keys are plain upper-cased text.
		/// </summary>
		private IOnlineVarRefProvider2 _onlineVarRefProvider;
		private Guid _gdOnlineApplication = Guid.Empty;
		/// <summary>
		/// Replaced in the constructor by the dictionary of the creating OnlineExpression, so every
		/// entry added here is one that object later monitors and subscribes to.
		/// </summary>
		private Dictionary<object, IOnlineVarRef> _onlineVarRefs = new Dictionary<object, IOnlineVarRef>();
		
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="gdOnlineApplication"></param>
		/// <param name="onlineVarRefs"></param>
		/// <param name="onlineVarRefProvider"></param>
		internal ExpressionTreeAnalyzer(Guid gdOnlineApplication, Dictionary<object, IOnlineVarRef> onlineVarRefs, IOnlineVarRefProvider2 onlineVarRefProvider) {
			this._gdOnlineApplication = gdOnlineApplication;
			this._onlineVarRefs = onlineVarRefs;
			this._onlineVarRefProvider = onlineVarRefProvider;
		}

        /// <summary>
        /// A provider that implements IOnlineVarRefProvider3 decides the key; otherwise the key is
        /// the upper-cased expression text, so "a.b" and "A.B" share one entry. The same key must
        /// be used for lookup and insert, which is why every caller goes through here.
        /// </summary>
        internal static object GetKeyOfExpression(IOnlineVarRefProvider2 onvarrefprovider, IExpression exp)
        {
            if (onvarrefprovider is IOnlineVarRefProvider3)
                return (onvarrefprovider as IOnlineVarRefProvider3).GetKeyOfExpression(exp);

            return exp.ToString().ToUpperInvariant();
        }

		/// <summary>
		/// While index expressions are only being checked after a failed index access, nothing is
		/// watched.
		/// </summary>
		private void AddWatch(IExpression exp) {
			if (_bCheckIndexAccessExpression)
				return;

            DoAddWatch(exp);
		}

		private void DoAddWatch(IExpression exp)
        {
			// A key that is already present is skipped, so "x + X" produces only one reference.
			if (!_onlineVarRefs.ContainsKey(GetKeyOfExpression(_onlineVarRefProvider, exp))) {
				bool bError = false;
                if (_onlineVarRefProvider == null)
                {
					bError = true;
				}
                else
                {
					// A factory implementing IOnlineVarRefCreateArgumentsFactory2 receives the
					// parse tree itself; an older factory only gets the expression text.
					IOnlineVarRefCreateArgumentsFactory factory = _onlineVarRefProvider.GetFactory();
					IOnlineVarRefCreateArguments arguments = null;
                    if( factory is IOnlineVarRefCreateArgumentsFactory2 )
                    {
                        arguments = ( factory as IOnlineVarRefCreateArgumentsFactory2 ).CreateInstance( exp );
                    }
                    else
                    {
                        arguments = factory.CreateInstance(exp.ToString( ));
                    }
					IOnlineVarRef varRef = _onlineVarRefProvider.GetVarRef(arguments);
					if (varRef == null) {
						bError = true;
					} else {
						_onlineVarRefs.Add(GetKeyOfExpression( _onlineVarRefProvider, exp ), varRef);
					}
				}
				// Reached when there is no provider or the provider could not resolve the
				// expression; the language model is then asked for the variable directly.
				if (bError) 
                {
                    try
                    {
						IVarRef variable =  APEnvironment.LanguageModelMgr.GetVarReference(_gdOnlineApplication, exp.ToString(), true);
                        // IecVarRef: problems with path indirection like Indirection.Page0.in, try to 
                        // find complete monitoring path explicitly
                        if(variable != null && variable.AddressInfo == null)
                        {
                            try
                            {

								// The combined path is only tried with an application id and an
								// open primary project; any failure here is swallowed and the
								// first reference without address info is kept.
								if (_gdOnlineApplication != Guid.Empty &&
									APEnvironment.Engine.Projects.PrimaryProject != null) {
									string compiledPath = Utilities.GetCombinedMonitoringPath(
										 APEnvironment.Engine.Projects.PrimaryProject.Handle ,
										_gdOnlineApplication , exp.ToString( ) );

									variable = APEnvironment.LanguageModelMgr.GetVarReference(
										_gdOnlineApplication, "", compiledPath, -1 , Guid.Empty );
								}
							}
							catch { }
                        } 
						IOnlineVarRef onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(variable);
                        _onlineVarRefs.Add(GetKeyOfExpression( _onlineVarRefProvider, exp ), onlineVarRef);
					}
                    catch (Exception ex)
                    {
						_onlineExpressionException = new OnlineExpressionException(exp.ToString( ),
							ex.Message );
					}
				}
			}
		}
		#region visit methods
		/// <summary>
		/// Standard library calls are analyzed through their inputs, other calls are watched whole
		/// only when the provider asks for that, and anything else is an unsupported operator.
		/// </summary>
		public override void visit(ICallExpression call) {

			if (_bCheckIndexAccessExpression) {
				// In index-check mode an error already exists, so its expression text is kept and
				// only the error kind is changed.
				_onlineExpressionException = new OnlineExpressionException(_onlineExpressionException.Expression,
					"", OnlineExpressionExceptionType.InvalidOnlineIndexAccessExpression);
			} else if (StandardLibCallFactory.Instance.IsStandardLibCall( call )) {
				// Only the right-hand sides of the input assignments are visited, so each input
				// gets its own reference while the call itself gets none.
				foreach( IAssignmentExpression assign in call.InputAssigns ) {
					assign.RValue.AcceptVisitor( this );
				}
			} else if( _onlineVarRefProvider != null && 
                _onlineVarRefProvider is IOnlineVarRefProvider3 && 
                ( _onlineVarRefProvider as IOnlineVarRefProvider3 ).GenerateVarRefForCall ) {
				AddWatch( call );
			} else {
				_onlineExpressionException = new OnlineExpressionException(call.ToString( ), Strings.CallNotSupported_Error , 
					OnlineExpressionExceptionType.UnsupportedOperator );
			}
		}

		/// <summary>
		/// Operators get no reference of their own; their operands are visited so that each leaf is
		/// watched.
		/// </summary>
		public override void visit( IOperatorExpression op )
        {
			if (_bCheckIndexAccessExpression) {
                // During the index check, only operator codes in the index-access table are
                // accepted; any other operator marks the index expression as invalid.
                if (!_htOperandCountIndexAccess.ContainsKey(op.Code))
                {
					_onlineExpressionException = new OnlineExpressionException(_onlineExpressionException.Expression,
						"",	OnlineExpressionExceptionType.InvalidOnlineIndexAccessExpression);
				}
            }
            else
            {
                if (_htOperandCount.ContainsKey(op.Code))
                {
                    foreach (IExpression operand in op.Operands)
                    {
                        operand.AcceptVisitor(this);
                    }
                }
                else
                {
					// The unsupported operator code is formatted into the message.
					_onlineExpressionException = new OnlineExpressionException(op.ToString( ),
						string.Format( Strings.UnsupportedOperator_Error, op.Code ) );
                }
			}
		}

		public override void visit(IConversionExpression conv) {
			//conversion into type, cast,...
			if (_bCheckIndexAccessExpression) {
				_onlineExpressionException = new OnlineExpressionException(_onlineExpressionException.Expression,
					"",	OnlineExpressionExceptionType.InvalidOnlineIndexAccessExpression);
			} else {
				// Casts are transparent: only the converted expression is watched.
				conv.Exp.AcceptVisitor(this);
			}
		}

		/// <summary>
		/// A literal becomes a constant reference so the evaluator can treat it like any other
		/// watched value; kinds not listed leave a null value with type UNKNOWN.
		/// </summary>
		public override void visit( ILiteralExpression literal ) {
            if (_bCheckIndexAccessExpression)
                return;

            ILiteralValue value = literal.LiteralValue;
            object oValue = null;
            TypeClass type = TypeClass.UNKNOWN;
			switch( value.KindOf ) {
				case KindOfLiteral.LT_BOOL:
                    oValue = value.Bool;
                    type = TypeClass.BOOL;
					break;
                case KindOfLiteral.LT_FLOAT:
                    oValue = value.Float;
                    type = TypeClass.LREAL;
					break;
                case KindOfLiteral.LT_SIGNED_INT:
                    oValue = value.SignedLong;
                    type = TypeClass.DINT;
					break;
				case KindOfLiteral.LT_STRING:
					type = literal.ConstantType;
					// WSTRING text is wrapped in double quotes and other strings in single quotes,
					// so abc of type STRING is stored as 'abc'.
					char c = ( type == TypeClass.WSTRING ) ? '"' : '\'';
					oValue = string.Format("{1}{0}{1}", value.String, c);
					break;
                case KindOfLiteral.LT_UNSIGNED_INT:
                    oValue = value.UnsignedLong;
                    type = TypeClass.UDINT;
					break;
			}

            object varreftype = GetKeyOfExpression(_onlineVarRefProvider, literal);

            if (!_onlineVarRefs.ContainsKey(varreftype))
            {
                _onlineVarRefs.Add(varreftype, new ConstantOnlineVarRef(oValue, type));
            }
		}
        /// <summary>
        /// The whole index access is tried first; only if that leaves an error are the index
        /// expressions visited in check mode, which can only sharpen that error and never adds
        /// watches.
        /// </summary>
        public override void visit(IIndexAccessExpression indexaccess)
        {
            AddWatch(indexaccess);
            if (_onlineExpressionException != null)
            {
                IExpression[] indexaccesses = indexaccess.Accesses;
                _bCheckIndexAccessExpression = true;
                foreach (IExpression exp in indexaccesses)
                {
                    exp.AcceptVisitor(this);
                }
            }
		}
		/// <summary>
		/// Member accesses, global-scope names, variables, addresses and dereferences are each
		/// watched as one whole reference; their inner parts are not visited.
		/// </summary>
		public override void visit(ICompoAccessExpression compo) {
			AddWatch(compo);
		}
		public override void visit(IGlobalScopeExpression globexp) {
			AddWatch(globexp);
		}
		public override void visit(IVariableExpression variable) {
			AddWatch(variable);
		}
        public override void visit(IAddressExpression address)
        {
            AddWatch(address);
        }
        public override void visit(IDeRefAccessExpression deref)
        {
            AddWatch(deref);
        }
		#endregion
		#region StatusCode
		public int GetStatusCode() {
			int iStatus = 0;
			return iStatus;
		}
		#endregion
	}
}
