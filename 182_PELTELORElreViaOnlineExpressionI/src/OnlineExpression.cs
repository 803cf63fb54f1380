/*
 * Wraps a parsed expression so its value can be read from a running application. The constructor
 * runs ExpressionTreeAnalyzer to fill the reference dictionary, keeps any analysis error, and
 * subscribes one handler to every reference so that a change of any of them raises this object's
 * Changed event. Reading Value creates the evaluator on first use and, only when a watched value
 * has changed, turns the current values into constant expression text, parses and folds it to a
 * literal, and converts date and time results; otherwise the cached result is returned. State
 * combines the states of all references, and Release unsubscribes and empties every cache.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;


namespace PELTELOR.ElreVia.OnlineExpressionInterpreter {
	/// <summary>
	/// Class <c>OnlineExpression</c> provides an implementation of the interface <c>IOnlineExpression</c>.
	/// </summary>
	/// <remarks>
	/// This implementation of the interface <c>IOnlineExpression</c> turn out to be useful to get the value 
	/// of an expression, which is monitored online.
	/// </remarks>
	public sealed class OnlineExpression : IOnlineExpression3 {

		#region members
		private IExpression _expression = null;
		/// <summary>
		/// Format string such as "DINT_TO_INT({0})" that wraps the evaluated text; null when no
		/// narrowing conversion was requested.
		/// </summary>
		private string _stConversionFunctionCall = null;
		#endregion

		#region online value
		private Guid _gdOnlineApplication = Guid.Empty;
		private Dictionary<object, IOnlineVarRef> _onlineVarRefs = new Dictionary<object, IOnlineVarRef>();
		/// <summary>
		/// Last value read from each reference, keyed like the reference dictionary; HasChanged
		/// compares against it.
		/// </summary>
		private Dictionary<object, object> _prevValues = new Dictionary<object, object>();
		/// <summary>
		/// Result of the last evaluation, returned while no watched value has changed.
		/// </summary>
		private object _prevValue = null;
		private ExpressionTreeEvaluator _expressionTreeEvaluator;
		private IOnlineVarRefProvider2 _onlineVarRefProvider;
		#endregion
		private IScope _scope;
		private OnlineExpressionException _onlineExpressionException = null;

		/// <summary>
		/// Maps a type to the next wider type of the same family, e.g. INT to DINT; filled once by
		/// the static constructor.
		/// </summary>
		private static Dictionary<TypeClass, TypeClass> _htGreaterType;
		private TypeClass _resultingType = TypeClass.UNKNOWN; 

		#region Constructors
		/// <summary>
		/// The constructor to generate a new <c>IOnlineExpression</c>
		/// </summary>
		/// <param name="expression">The parse tree <c>IExpression</c></param>
		/// <param name="onlineVarRefMap">A HashTable with key: VarRefPath value: <c>IOnlineVarRef</c></param>
		internal OnlineExpression(Guid gdOnlineApplication, IExpression expression, 
			TypeClass resultType, IOnlineVarRefProvider2 onlineVarRefProvider) {
			if (expression == null) {
				throw new ArgumentNullException("expression", "expression necessary for creating an OnlineExpression");

			}
			// An untyped expression is accepted only when a provider is given.
			if (expression.Type == null && onlineVarRefProvider == null) {
				throw new ArgumentException("expression", "expression with a valid type necessary for creating an OnlineExpression");
			}
			this._gdOnlineApplication = gdOnlineApplication;
			this._expression = expression;
			this._resultingType = TypeClass.UNKNOWN;
			this._onlineVarRefProvider = onlineVarRefProvider;

            TypeClass origType;
			// A requested result type found in the widening table builds a narrowing call from its
			// wider type: for INT the table gives DINT, so the text becomes "DINT_TO_INT({0})".
			// Types not in the table, such as LREAL or BOOL, get no conversion and leave the
			// resulting type UNKNOWN.
			if (TypeClass.UNKNOWN != resultType && _htGreaterType.ContainsKey(resultType))
            {
                origType = _htGreaterType[resultType];
                _stConversionFunctionCall = origType + "_TO_" + resultType;
                _stConversionFunctionCall += "({0})";
                _resultingType = resultType;
            }
			// The analyzer writes into this object's own dictionary, so after this call every
			// reference the expression needs is present.
			ExpressionTreeAnalyzer analzyer = new ExpressionTreeAnalyzer(_gdOnlineApplication, _onlineVarRefs, _onlineVarRefProvider);
			this._expression.AcceptVisitor(analzyer);
			// Analysis errors are not thrown here; State reports them as Error.
			this._onlineExpressionException = analzyer.Exception;
			_ehOnline = new OnlineVarRefEventHandler(OnOnlineVarRefChanged);

			// Subscribing happens after analysis, so the loop covers every reference the analyzer
			// created; references exchanged later through SetOnlineVarRef subscribe themselves.
			foreach (IOnlineVarRef onlineVarRef in this._onlineVarRefs.Values) {
				onlineVarRef.Changed += this._ehOnline;
			}
		}
		#endregion

		#region internal access
		internal OnlineExpressionException Exception {
			get {
				return this._onlineExpressionException;
			}
		}
        #endregion

        static OnlineExpression()
        {
            _htGreaterType = new Dictionary<TypeClass, TypeClass>();

            _htGreaterType.Add(TypeClass.BYTE, TypeClass.WORD);
            _htGreaterType.Add(TypeClass.WORD, TypeClass.DWORD);
            _htGreaterType.Add(TypeClass.DWORD, TypeClass.LWORD);
            _htGreaterType.Add(TypeClass.SINT, TypeClass.INT);
            _htGreaterType.Add(TypeClass.USINT, TypeClass.UINT);
            _htGreaterType.Add(TypeClass.INT, TypeClass.DINT);
            _htGreaterType.Add(TypeClass.DINT, TypeClass.LINT);
            _htGreaterType.Add(TypeClass.UINT, TypeClass.UDINT);
            _htGreaterType.Add(TypeClass.UDINT, TypeClass.ULINT);
            _htGreaterType.Add(TypeClass.REAL, TypeClass.LREAL);
        }


        /// <summary>
        /// check if there is new values
        /// </summary>
        /// <returns></returns>
        private bool HasChanged()
        {
            IOnlineVarRef spoke;
            object objValue;
            object cachedValue;
            bool changed = false;

            // An empty cache means nothing has been read yet, so all current values are stored and
            // a change is reported. With no references at all the cache stays empty and every read
            // evaluates again.
            if (_prevValues.Count == 0)
            { // determine all Online values 
                changed = true;
                foreach (object key in _onlineVarRefs.Keys)
                {
                    spoke = (IOnlineVarRef)_onlineVarRefs[key];
                    objValue = spoke.Value;
                    _prevValues.Add(key, objValue);
                }
            }
            else
            {
                cachedValue = null;
                foreach (object key in _onlineVarRefs.Keys)
                {
                    cachedValue = _prevValues[key];
                    spoke = (IOnlineVarRef)_onlineVarRefs[key];
                    objValue = spoke.Value;
                    // A null value never counts as a change and keeps the previous cached value; a
                    // non-null value that differs from the cache, or replaces a cached null, does.
                    if (objValue != null && (cachedValue == null || cachedValue.Equals(objValue) == false))
                    {
                        changed = true;
                        _prevValues.Remove(key);
                        _prevValues.Add(key, objValue);
                    }
                }
            }
            return changed;
        }

        #region Monitoring
        /// <summary>
        /// Method for blocking all Monitoring
        /// </summary>
        public void SuspendMonitoring()
        {
            foreach (IOnlineVarRef onlineVarRef in this._onlineVarRefs.Values)
            {
                onlineVarRef.SuspendMonitoring();
            }
        }

        /// <summary>
        /// Method for restart blocking Monitoring
        /// </summary>
        public void ResumeMonitoring()
        {
            foreach (IOnlineVarRef spoke in this._onlineVarRefs.Values)
            {
                spoke.ResumeMonitoring();
            }
        }

        #endregion

        #region IOnlineExpression Members

        public VarRefState State
        {
            get
            {
                // Counts references that are not monitored and references still being monitored;
                // the first reference in any other state is remembered in result.
                int noMoinitoring = 0;
                int pending = 0;
                VarRefState result = VarRefState.Normal;

                foreach (IOnlineVarRef spoke in this._onlineVarRefs.Values)
                {
                    switch (spoke.State)
                    {
                        case VarRefState.NoMonitoring:
                            noMoinitoring++;
                            break;
                        case VarRefState.Monitoring:
                            pending++;
                            break;
                        default:
                            if (result == VarRefState.Normal)
                            {
                                result = spoke.State;
                            }
                            break;
                    }
                }
                VarRefState currentState = VarRefState.Normal;

                // The checks go in priority order: analysis error, then all references
                // unmonitored, then some still pending, then the first special state. For example,
                // one Monitoring and one Error reference give Error, because result is no longer
                // Normal.
                if (_onlineExpressionException != null)
                    currentState = VarRefState.Error;

                else if ((0 < noMoinitoring && 0 == pending) && result == VarRefState.Normal)
                {
                    // no monitoring
                    currentState = VarRefState.NoMonitoring;
                    try
                    {
                        // Reading Value here evaluates the expression and updates the caches; a
                        // null result or an exception turns the unmonitored state into Error.
                        if (this.Value == null)
                        {
                            currentState = VarRefState.Error;
                        }
                    }
                    catch
                    {
                        currentState = VarRefState.Error;
                    }
                }
                else if (0 < pending && result == VarRefState.Normal)
                {
                    // pending
                    currentState = VarRefState.Monitoring;
                }
                else if (result != VarRefState.Normal)
                {
                    currentState = result;
                }

                return currentState;
            }
        }

        /// <summary>
        /// Method for getting the result value of the expression.
        /// </summary>
        /// <value>The result value of the expression</value>
        /// <remarks>
        /// The method evaluates the literal for this expression. The evaluation is based on constant expressions
        /// which are created during gatering values from the online application.
        /// </remarks>
        public Object Value
        {
            get
            {
                // Created lazily and dropped by Release, so the first read after Release builds it
                // again.
                if (_expressionTreeEvaluator == null)
                {
                    _expressionTreeEvaluator = new ExpressionTreeEvaluator(_gdOnlineApplication,
                        _expression, _onlineVarRefs, _onlineVarRefProvider);
                }
                Object objValue = null;
                if (HasChanged())
                {
                    // The evaluator supplies the expression as constant text, which is then
                    // wrapped in the narrowing conversion if one was set up.
                    string stExp = _expressionTreeEvaluator.ConstantExpression;

                    if (_stConversionFunctionCall != null)
                        stExp = string.Format(_stConversionFunctionCall, stExp);

                    IExpression parsedExpression = OnlineExpressionInterpreter.ParseExpression(stExp);
                    // The parsed text is typified against the online application before it is
                    // folded to a literal.
                    IExpressionTypifier2 typifier = (IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(
                        _gdOnlineApplication, -1, false , false );
                    typifier.TypifyExpression(parsedExpression);

                    // The global scope is created once and reused for every later evaluation.
                    if (_scope == null)
                    {
                        ICompileContext ctx = APEnvironment.LanguageModelMgr.GetCompileContext(_gdOnlineApplication);
                        _scope = ctx.CreateGlobalIScope();
                    }

                    ILiteralValue literalvalue = parsedExpression.Literal(_scope);
                    if (literalvalue == null)
                    {
                        // A text that cannot be folded to a literal throws from Value; the State
                        // getter catches this and reports Error.
                        throw new OnlineExpressionException(_expression.ToString(), string.Format(Strings.EvaluateLiteral_Error, stExp));
                    }


                    switch (literalvalue.KindOf)
                    {
                        case KindOfLiteral.LT_BOOL:
                            objValue = literalvalue.Bool;
                            break;
                        case KindOfLiteral.LT_FLOAT:
                            objValue = literalvalue.Float;
                            break;
                        case KindOfLiteral.LT_SIGNED_INT:
                            objValue = literalvalue.SignedLong;
                            break;
                        case KindOfLiteral.LT_STRING:
                            objValue = literalvalue.String;
                            break;
                        case KindOfLiteral.LT_UNSIGNED_INT:
                            objValue = literalvalue.UnsignedLong;
                            break;
                        default:
                            throw new OnlineExpressionException(_expression.ToString(), 
                                string.Format( Strings.UnexpectedLiteralType_Error, literalvalue.ToString( ) ));
                    }
                    // Date and time results are converted from the raw number; TIME values are
                    // returned unchanged.
                    if (_expression != null && _expression.Type != null)
                    {
                        switch(_expression.Type.Class)
                        {
                            case TypeClass.TIME:
                            {
                                break;
                            }
                            case TypeClass.DATE:
                            case TypeClass.DT:
                            {
                                objValue = Utilities.ApplyConversionFactor(_expression, objValue);
                                objValue = Utilities.ConvertFromSecondsSince1_1_1970(objValue);
                                break;
                            }
                            case TypeClass.TOD:
                            {
                                objValue = Utilities.ApplyConversionFactor(_expression, objValue);
                                long lVal = Convert.ToInt64(objValue);
                                // Keeping the remainder of a day in milliseconds drops the date
                                // part: 90000000 becomes 3600000, one hour after midnight.
                                lVal = lVal % 86400000L;
                                objValue = Utilities.ConvertFromMillisecondsSince1_1_1970(lVal);
                                break;
                            }
                        }
                    }
                    _prevValue = objValue;
                }
                else
                {
                    // No watched value changed, so the result of the last evaluation is reused
                    // without parsing again.
                    objValue = _prevValue;
                }
                return objValue;
            }
        }

        /// <summary>
        /// Releases all <see cref="IOnlineVarRef"/> objects
        /// </summary>
        public void Release()
        {
            // Each reference is released and unsubscribed, then the dictionary and both caches are
            // cleared, so Reached and FlowControl return false afterwards.
            foreach (IOnlineVarRef onlineVarRef in this._onlineVarRefs.Values)
            {
                onlineVarRef.Release();
                onlineVarRef.Changed -= this._ehOnline;
            }
            _onlineVarRefs.Clear();
            _prevValues.Clear();
            _prevValue = null;
            _expressionTreeEvaluator = null;
        }

        /// <summary>
        /// Returns the base expression
        /// </summary>
        public IExpression Expression
        {
            get
            {
                return this._expression;
            }
        }

        /// <summary>
        /// Returns the resulting data type 
        /// </summary>
        public TypeClass ResultingType
        {
            get
            {
				if( _resultingType != TypeClass.UNKNOWN )
					return _resultingType;
				// Without a typed expression the type is UNKNOWN. The constructor allows an untyped one when there
				// is a provider.
				return _expression.Type != null ? _expression.Type.Class : TypeClass.UNKNOWN;
            }
        }

        /// <summary>
        /// Add / remove a event handler to fire in case of change of value
        /// </summary>
        public event OnlineExpressionEventHandler Changed;

		///<summary>
		/// Attribute <c>ResultingCompiledType</c> returns the resulting <c>ICompiledType</c>.
		///</summary>
		///<value>The resulting <c>ICompiledType</c>.</value>
		public ICompiledType ResultingCompiledType {
			get{
				if( _expression == null )
					return null;
				return _expression.Type;
			}
		}
		#endregion

		#region events
		private OnlineVarRefEventHandler _ehOnline;

		/// <summary>
		/// The changed reference is ignored; subscribers receive this expression and can read Value
		/// to get the new result.
		/// </summary>
		private void OnOnlineVarRefChanged(IOnlineVarRef varRef) {
			if (this.Changed != null) {
				this.Changed(this);
			}
		}

		public bool Reached
		{
			get 
			{
				// References that do not implement IOnlineVarRef5 are skipped; any one that is not
				// reached makes the result false.
				foreach( IOnlineVarRef onlinieVarRef in this._onlineVarRefs.Values )
				{
                    if( (onlinieVarRef is IOnlineVarRef5) && !(onlinieVarRef as IOnlineVarRef5).Reached)
					{
						return false;
					}
				}
				// With no references at all the expression does not count as reached.
				return _onlineVarRefs.Values.Count > 0;
			}
		}

		public bool FlowControl
		{
			get 
			{
				foreach( IOnlineVarRef onlinieVarRef in this._onlineVarRefs.Values )
				{
                    if( (onlinieVarRef is IOnlineVarRef5) && !(onlinieVarRef as IOnlineVarRef5).FlowControl)
					{
						return false;
					}
				}
				// With no references at all there is no flow control.
				return _onlineVarRefs.Values.Count > 0;
			}
		}

        /// <summary>
        /// Keys are compared with upper-cased text, so this only matches keys that are strings
        /// built the default way. Only an existing key is replaced. The new reference gets the
        /// Changed handler, and the old one is unsubscribed and released.
        /// </summary>
        public void SetOnlineVarRef(string stVariable, IOnlineVarRef onlineVar)
        {
            foreach (string key in _onlineVarRefs.Keys)
            {
                if (key == stVariable.ToUpper())
                {
                    IOnlineVarRef oldVar = _onlineVarRefs[key];
                    if (oldVar != onlineVar)
                    {
                        oldVar.Changed -= this._ehOnline;
                        oldVar.Release();
                        onlineVar.Changed += this._ehOnline;
                    }
                    // The dictionary is changed during enumeration, so the loop must stop at once,
                    // before the enumerator moves on.
                    _onlineVarRefs[key] = onlineVar;
                    break;
                }
            }
        }

        #endregion
    }
}
