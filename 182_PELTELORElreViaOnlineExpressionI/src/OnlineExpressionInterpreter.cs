using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
	/// <summary>
	/// The Parse overloads all funnel into the six-argument variant with an IOnlineVarRefProvider2;
	/// the shorter ones default the instance path to empty, the result type to UserDefined and the
	/// provider to null.
	/// </summary>
	[TypeGuid("{74BD639F-0497-4248-B2B8-132C7ACCB89F}")]
	[SystemInterface("PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpressionInterpreter")]
    public sealed class OnlineExpressionInterpreter : IOnlineExpressionInterpreter3, IOnlineExpressionInterpreter2, IOnlineExpressionInterpreter
    {
        #region IOnlineExpressionInterpreter Member
        /// <summary>
        /// Parses the given expression stExpression in the context of the online application gdOnlineApplication.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// An Online Application
        /// </param>
        /// <param name="stExpression">
        /// A string containing a ST expression
        /// </param>
        /// <returns>
        /// An IOnlineExpression object. You may use this object for further evaluation of the expression.
        /// </returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stExpression)
        {
            // UserDefined acts as "no expected type": the full Parse replaces it with the typified
            // type of the expression.
            return Parse(gdOnlineApplication, stExpression, TypeClass.UserDefined);
        }

        /// <summary>
        /// Parses the given expression stExpression in the context of the online application gdOnlineApplication.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// An Online Application
        /// </param>
        /// <param name="stInstancePath">
        /// A string containing the position in the flow chart
        /// </param>
        /// <param name="stExpression">
        /// A string containing a ST expression
        /// </param>
        /// <returns>
        /// An IOnlineExpression object. You may use this object for further evaluation of the expression.
        /// </returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stInstancePath, string stExpression)
        {
            return Parse(gdOnlineApplication, stInstancePath, stExpression, TypeClass.UserDefined);
        }

        /// <summary>
        /// Parses the given expression stExpression in the context of the online application gdOnlineApplication and
        /// evaluates to a value of type resultType.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// An Online Application
        /// </param>
        /// <param name="stExpression">
        /// A string containing a ST expression
        /// </param>
        /// <param name="resultType">
        /// The result type expected for the expression
        /// </param>
        /// <returns>
        /// An IOnlineExpression object. You may use this object for further evaluation of the expression.
        /// </returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stExpression, TypeClass resultType)
        {
            return Parse(gdOnlineApplication, string.Empty, stExpression, resultType);
        }

        /// <summary>
        /// Parses the given expression stExpression in the context of the online application gdOnlineApplication
        /// and a flow chart instance path and evaluates to a value of type resultType.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// An Online Application
        /// </param>
        /// <param name="stInstancePath">
        /// The path to the flow chart instance containing the expression
        /// </param>
        /// <param name="stExpression">
        /// A string containing a ST expression
        /// </param>
        /// <param name="resultType">
        /// The result type expected for the expression
        /// </param>
        /// <returns>
        /// An IOnlineExpression object. You may use this object for further evaluation of the expression.
        /// </returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, string stInstancePath, string stExpression, TypeClass resultType)
        {
            OnlineExpressionException exception = null;
            // The error-returning variant is reused, and any exception it reports is rethrown
            // here, so this overload either returns a result or throws.
            IOnlineExpression expression =  this.Parse(gdOnlineApplication, stInstancePath, stExpression, resultType, (IOnlineVarRefProvider2)null, out exception);
            if (exception != null)
            {
                throw exception;
            }

            return expression;
        }

        /// <summary>
        /// Parses the given expression stExpression in the context of the online application gdOnlineApplication and
        /// evaluates to a value of type resultType. Returns exceptions instead of throwing them.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// An Online Application
        /// </param>
        /// <param name="stExpression">
        /// A string containing a ST expression
        /// </param>
        /// <param name="resultType">
        /// The result type expected for the expression
        /// </param>
        /// <param name="ex">
        /// Returns an exception which was encoutered during processing
        /// </param>
        /// <returns>
        /// An IOnlineExpression object. You may use this object for further evaluation of the expression.
        /// </returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication,
            string stExpression,
            TypeClass resultType,
            out OnlineExpressionException ex)
        {
            return Parse(gdOnlineApplication, string.Empty, stExpression, resultType, (IOnlineVarRefProvider2)null, out ex);
        }

        /// <summary>
        /// Parses the given expression stExpression in the context of the online application gdOnlineApplication and
        /// evaluates to a value of type resultType. Returns exceptions instead of throwing them.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// An Online Application
        /// </param>
        /// <param name="stInstancePath">
        /// The path to the flow chart instance containing the expression
        /// </param>
        /// <param name="stExpression">
        /// A string containing a ST expression
        /// </param>
        /// <param name="resultType">
        /// The result type expected for the expression
        /// </param>
        /// <param name="ex">
        /// Returns an exception which was encoutered during processing
        /// </param>
        /// <returns>
        /// An IOnlineExpression object. You may use this object for further evaluation of the expression.
        /// </returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication,
            string stInstancePath,
            string stExpression,
            TypeClass resultType,
            out OnlineExpressionException ex)
        {
            return Parse(gdOnlineApplication, stInstancePath, stExpression, resultType, (IOnlineVarRefProvider2)null, out ex);
        }

        /// <summary>
        /// Parses the given expression stExpression in the context of the online application gdOnlineApplication and
        /// evaluates to a value of type resultType. Returns exceptions instead of throwing them.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// An Online Application
        /// </param>
        /// <param name="stExpression">
        /// A string containing a ST expression
        /// </param>
        /// <param name="resultType">
        /// The result type expected for the expression
        /// </param>
        /// <param name="onlineVarRefProvider">
        /// A <see cref="IOnlineVarRefProvider"/> object. Local variables of FBD/LD/CFC POUs/actions are not available
        /// in the online applications and have to be provided via the variable reference provider concept.
        /// </param>
        /// <param name="ex">
        /// Returns an exception which was encoutered during processing
        /// </param>
        /// <returns>
        /// An IOnlineExpression object. You may use this object for further evaluation of the expression.
        /// </returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, 
            string stExpression, 
            TypeClass resultType, 
            IOnlineVarRefProvider onlineVarRefProvider,
            out OnlineExpressionException ex)
        {
            // The "as" cast yields null for a provider that does not also implement
            // IOnlineVarRefProvider2, so such a provider is handled as if no provider were given.
            return Parse(gdOnlineApplication, stExpression, resultType, onlineVarRefProvider as IOnlineVarRefProvider2, out ex);
        }

        /// <summary>
        /// Parses the given expression stExpression in the context of the online application gdOnlineApplication and
        /// evaluates to a value of type resultType. Returns exceptions instead of throwing them.
        /// </summary>
        /// <param name="gdOnlineApplication">An Online Application</param>
        /// <param name="stInstancePath">The path to the flow chart instance containing the expression</param>
        /// <param name="stExpression">A string containing a ST expression</param>
        /// <param name="resultType">The result type expected for the expression</param>
        /// <param name="onlineVarRefProvider">
        /// A <see cref="IOnlineVarRefProvider"/> object. Local variables of FBD/LD/CFC POUs/actions are not available
        /// in the online applications and have to be provided via the variable reference provider concept.
        /// </param>
        /// <param name="ex">Returns an exception which was encoutered during processing</param>
        /// <returns>An IOnlineExpression object. You may use this object for further evaluation of the expression.</returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication, 
            string stInstancePath, 
            string stExpression, 
            TypeClass resultType, 
            IOnlineVarRefProvider onlineVarRefProvider,
            out OnlineExpressionException ex)
        {
            return Parse(gdOnlineApplication, stInstancePath, stExpression, resultType, onlineVarRefProvider as IOnlineVarRefProvider2, out ex);
        }

        /// <summary>
        /// Parses the given expression stExpression in the context of the online application gdOnlineApplication and
        /// evaluates to a value of type resultType. Returns exceptions instead of throwing them.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// An Online Application
        /// </param>
        /// <param name="stExpression">
        /// A string containing a ST expression
        /// </param>
        /// <param name="resultType">
        /// The result type expected for the expression
        /// </param>
        /// <param name="onlineVarRefProvider">
        /// A <see cref="IOnlineVarRefProvider2"/> object. Local variables of FBD/LD/CFC POUs/actions are not available
        /// in the online applications and have to be provided via the variable reference provider concept.
        /// </param>
        /// <param name="ex">
        /// Returns an exception which was encoutered during processing
        /// </param>
        /// <returns>
        /// An IOnlineExpression object. You may use this object for further evaluation of the expression.
        /// </returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication,
            string stExpression,
            TypeClass resultType,
            IOnlineVarRefProvider2 onlineVarRefProvider,
            out OnlineExpressionException ex)
        {
            return Parse(gdOnlineApplication, string.Empty, stExpression, resultType, onlineVarRefProvider, out ex);
        }

        /// <summary>
        /// Constructs a IOnlineExpression2 object to for a given <see cref="IExpression"/>
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// An Online Application
        /// </param>
        /// <param name="expression">
        /// An expression
        /// </param>
        /// <param name="onlineVarRefProvider">
        /// A <see cref="IOnlineVarRefProvider2"/> object. Local variables of FBD/LD/CFC POUs/actions are not available
        /// in the online applications and have to be provided via the variable reference provider concept.
        /// </param>
        /// <param name="ex">
        /// Returns an exception which was encoutered during processing
        /// </param>
        /// <returns>
        /// An IOnlineExpression2 object. You may use this object for further evaluation of the expression.<br/>
        /// Returns null on error and sets an exception.
        /// </returns>
        public IOnlineExpression2 GetFlowOnlineExpression(Guid gdOnlineApplication,
            IExpression expression,
            IOnlineVarRefProvider2 onlineVarRefProvider,
            out OnlineExpressionException ex)
        {
            OnlineExpression onlineExpression = null;
            ex = null;

            // Without a type the online expression cannot be built; null is returned and ex stays
            // null, so callers must check the result, not only ex.
            if (expression != null && expression.Type != null)
            {
                onlineExpression = new OnlineExpression(gdOnlineApplication, expression, expression.Type.Class, onlineVarRefProvider);
            }

            return onlineExpression;
        }


        /// <summary>
        /// Parses the given expression stExpression in the context of the online application gdOnlineApplication and
        /// evaluates to a value of type resultType. Returns exceptions instead of throwing them.
        /// </summary>
        /// <param name="gdOnlineApplication">
        /// An Online Application
        /// </param>
        /// <param name="stInstancePath">
        /// The path to the flow chart instance containing the expression.
        /// If the given instance path is not completely qualified, the path is truncated along
        /// segments and the truncated path is tried to qualify variables of the given expression.
        /// </param>
        /// <param name="stExpression">
        /// A string containing a ST expression
        /// </param>
        /// <param name="resultType">
        /// The result type expected for the expression
        /// </param>
        /// <param name="onlineVarRefProvider">
        /// A <see cref="IOnlineVarRefProvider2"/> object. Local variables of FBD/LD/CFC POUs/actions are not available
        /// in the online applications and have to be provided via the variable reference provider concept.
        /// </param>
        /// <param name="ex">
        /// Returns an exception which was encoutered during processing
        /// </param>
        /// <returns>
        /// An IOnlineExpression object. You may use this object for further evaluation of the expression.
        /// </returns>
        public IOnlineExpression Parse(Guid gdOnlineApplication,
            string stInstancePath,
            string stExpression,
            TypeClass resultType,
            IOnlineVarRefProvider2 onlineVarRefProvider,
            out OnlineExpressionException ex)
        {
            OnlineExpression onlineExpression = null;
            ex = null;
            // Parse errors are returned through ex with a null result; typification is never
            // attempted on an expression that failed to parse.
            IExpression expr = ParseExpression(stExpression, out ex);

            if (ex != null)
            {
                return null;
            }

            if (expr != null)
            {
                // The extended typifier is preferred; when the language model only offers the
                // older interface, the plain TypifyExpression is used without the string function
                // type provider.
                IExpressionTypifier4 typifier = APEnvironment.LanguageModelMgr.CreateTypifier(gdOnlineApplication, -1, false, false) as IExpressionTypifier4;
                IExpressionTypifier2 typifier2 = null;

                if (typifier == null)
                {
                    typifier2 = (IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(gdOnlineApplication, -1, false, false);
                    typifier2.TypifyExpression(expr);
                }
                else
                {
                    typifier2 = typifier;

                    // beginning with CH V3.5 SP14 we may use this typifier to specify function types for library string functions 
                    // depending on the actual compiled string types in the online applications
                    typifier.TypifyExpression(expr, StandardLibStringFunctionTypeProvider.Instance);
                }

                bool bQualifiedAfterTypifyFailure = false;

                // A missing type is only recovered here when no variable reference provider is
                // given; with a provider the expression goes on untyped and any error surfaces
                // through the OnlineExpression exception.
                if (expr == null || expr.Type == null)
                {
                    if (onlineVarRefProvider == null)  // workaround: if we are called from OPC DA component we do not have an online var ref provider
                    {
                        bool bTypifyFailed = true;

                        if (expr != null && !String.IsNullOrEmpty(stInstancePath))
                        {
                            // Qualifying with the instance path gives unqualified variables their
                            // instance prefix, which may let the typifier resolve them.
                            this.QualifyExpression(gdOnlineApplication, stInstancePath, ref expr, typifier2);
                            bTypifyFailed = expr == null || expr.Type == null;
                        }

                        if (bTypifyFailed)
                        {
                            ex = new OnlineExpressionException(stExpression,
                                String.Format(Strings.ExpressionTypifyFailed_Error, stExpression));

                            return null;
                        }

                        // After a successful qualification the conversion qualification below is
                        // skipped because the expression is already qualified.
                        bQualifiedAfterTypifyFailure = true;
                    }
                }

                if (!bQualifiedAfterTypifyFailure)
                {
                    // if we got a type conversion expression first, we have to check whether it should
                    // be qualified, too
                    if(!String.IsNullOrEmpty(stInstancePath) && expr is IConversionExpression)
                    {
                        this.QualifyExpression(gdOnlineApplication, stInstancePath, ref expr, typifier2);
                    }
                }

                // Only a UserDefined request is replaced by the actual type; an explicit
                // result type is passed through unchanged.
                if (TypeClass.UserDefined == resultType && expr.Type != null)
                {
                    resultType = expr.Type.Class;
                }

                // create an online expression object
                onlineExpression = new OnlineExpression(gdOnlineApplication, expr, resultType, onlineVarRefProvider);

                // if we got an exception, we should check whether the given instance path is
                // complete in terms of required nesting.
                // If the given path is not complete, we should truncate it until no further
                // truncation is possible.
                if (onlineExpression.Exception != null && !String.IsNullOrEmpty(stInstancePath))
                {
                    this.QualifyExpression(gdOnlineApplication, stInstancePath, ref expr, typifier2);
                    onlineExpression = new OnlineExpression(gdOnlineApplication, expr, resultType, onlineVarRefProvider);
                }

                // The result is returned even when it carries an exception; ex mirrors that
                // exception.
                ex = onlineExpression.Exception;
            }

            return onlineExpression;
        }

        /// <summary>
        /// Qualifies a given expression according to the instance path information given
        /// </summary>
        /// <param name="gdOnlineApplication"></param>
        /// <param name="stInstancePath"></param>
        /// <param name="expression"></param>
        /// <param name="typifier"></param>
        private void QualifyExpression(Guid gdOnlineApplication,
            string stInstancePath,
            ref IExpression expression,
            IExpressionTypifier2 typifier)
        {
            // first we may have to truncate the given instance path
            stInstancePath = this.GetTruncatedInstancePath(stInstancePath);

            // create a new expression qualifier
            var qualifier = new ExpressionQualifier(gdOnlineApplication, stInstancePath);

            // try to get the qualified expression
            string stQualified = qualifier.GetQualifiedExpression(expression);

            // reparse the expression if necessary
            if (!String.IsNullOrEmpty(stQualified))
            {
                // The qualified text is parsed again and retypified; if it fails to parse,
                // expression becomes null and callers treat that as a typify failure.
                expression = OnlineExpressionInterpreter.ParseExpression(stQualified);
                typifier.TypifyExpression(expression);
            }
        }

        /// <summary>
        /// Helper method to truncate instance path components beginning at the rightmost instance FCAPP to the left.
        /// </summary>
        /// <param name="stInstancePath">
        /// The instance path to truncate
        /// </param>
        /// <returns>
        /// The truncated instance path
        /// </returns>
        private string GetTruncatedInstancePath(string stInstancePath)
        {
            // Example: for "App.Prg.Inst.Sub", "App.Prg.Inst", "App.Prg" and "App" are looked up
            // in turn as application names; if "App" matches, the result is "Prg.Inst.Sub".
            string[] instancePortions = stInstancePath.Split(new[] { '.' });
            Guid gdAssignedApp = Guid.Empty;
            int nInstancePortionIndex = instancePortions.Length - 1;
            StringBuilder sb = null;

            // The loop stops at index 0, so the first segment alone is never dropped; if no prefix
            // names an application, the full path is returned unchanged.
            while (Guid.Empty == gdAssignedApp &&
                nInstancePortionIndex > 0)
            {
                // check whether the current (tail truncated) path is already an application name
                sb = new StringBuilder();

                for (int i = 0; i < nInstancePortionIndex; i++)
                {
                    if (0 < i)
                    {
                        sb.Append(".");
                    }

                    sb.Append(instancePortions[i]);
                }

                string stInstancePathTailTruncated = sb.ToString();
                // check whether we already have an application
                // if we have no application, we have to decrement the
                // instance path index
                gdAssignedApp = APEnvironment.LanguageModelMgr.GetApplicationGuidByName(stInstancePathTailTruncated);

                if (Guid.Empty == gdAssignedApp)
                {
                    nInstancePortionIndex--;
                }
            }

            // determine the tail instance path
            sb = new StringBuilder();
            bool bFirstPortion = true;

            for (int i = nInstancePortionIndex; i < instancePortions.Length; i++)
            {
                if (!bFirstPortion)
                {
                    sb.Append(".");
                }

                bFirstPortion = false;
                sb.Append(instancePortions[i]);
            }

            return sb.ToString();
        }
        #endregion

        #region Private Member
       /// <summary>
       /// Returns null with ex set when no IParser2 is available, when parsing yields nothing, or
       /// when the parsed tree contains error nodes.
       /// </summary>
       internal static IExpression ParseExpression(string stExpression, out OnlineExpressionException ex)
        {
            // additional special treatment for BOOL constants
            if (!string.IsNullOrEmpty(stExpression))
            {
                // Typed BOOL literals are rewritten to plain TRUE and FALSE before scanning.
                stExpression = stExpression.Replace("BOOL#FALSE", "FALSE");
                stExpression = stExpression.Replace("BOOL#TRUE", "TRUE");
            }

			if (!string.IsNullOrEmpty(stExpression))
			{
				stExpression = stExpression.Replace("BitConst_TO_String(LWORD#0)", "ANY_TO_STRING(0)");
				stExpression = stExpression.Replace("BitConst_TO_String(LWORD#1)", "ANY_TO_STRING(1)");
			}

			ex = null;

			// A null expression reaches Contains below and throws, since only the replacements are
			// guarded against null or empty input.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
			// Names with these prefixes contain multiple underscores in a row, which the scanner
			// rejects unless AllowMultipleUnderlines is set.
			if (stExpression.Contains("__targetInfo") || 
				stExpression.Contains("__Alm__GVL.") || 
				stExpression.Contains( "__B") || 
				stExpression.Contains( "__EN") || 
				stExpression.Contains( "__ENENO") || 
				stExpression.Contains( "__ImpVar") || 
				stExpression.Contains( "__RT") || 
				stExpression.Contains( "__FT") || 
				stExpression.Contains( "__P_IN") || 
				stExpression.Contains( "__P_OUT"))
			{
				scanner.AllowMultipleUnderlines = true;
			}
			
			IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;

			if (parser == null)
			{
				ex = new OnlineExpressionException(stExpression,
					Strings.NoParser2Instance_Error);
				return null;
			}

			IExpression expression = parser.ParseExpression();

			if (expression == null)
			{
				ex = new OnlineExpressionException(stExpression,
					string.Format(Strings.SyntaxErrorInExpression_Error, stExpression));
				return null;
			}

			ErrorExpressionChecker checker = new ErrorExpressionChecker();
			if (checker.ContainsError(expression))
			{
				ex = new OnlineExpressionException(stExpression,
					string.Format(Strings.SyntaxErrorInExpression_Error, stExpression));
				return null;
			}

			return expression;
        }

        /// <summary>
        /// Convenience overload for callers that only need a null check; the parse error itself is
        /// discarded.
        /// </summary>
        internal static IExpression ParseExpression(string stExpression)
        {
            OnlineExpressionException ex = null;
            return ParseExpression(stExpression, out ex);
        }

        #endregion
    }
}
