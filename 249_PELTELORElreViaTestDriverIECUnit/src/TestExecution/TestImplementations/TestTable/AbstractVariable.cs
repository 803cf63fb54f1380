/*
 * Base for a named test-table variable with an optional, set-once ignore value; subclasses supply
 * the value type and IsConfigValid.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations.TestTable
{
    internal abstract class AbstractVariable
    {
        protected string     _variable;
        protected string     _ignoreValue;
        protected IType      _typeOfValue;

        public abstract bool IsConfigValid( out string stError );


        /// <summary>
        /// Null, empty or whitespace names are rejected, so Variable, ToString and GetHashCode can
        /// rely on a non-null name.
        /// </summary>
        protected AbstractVariable( string stVariable )
        {
            if( String.IsNullOrWhiteSpace( stVariable ) )
            {
                throw new ArgumentException( "Variable name is null or empty!", "stVariable" );
            }
            _variable = stVariable;
        }

        public string Variable
        {
            get { return _variable; }
        }

        public bool HasIgnoreValue
        {
            get { return ( _ignoreValue != null ); }
        }

        public string IgnoreValue
        {
            get { return _ignoreValue; }
            // The first non-null assignment wins. A second one throws TestAttributeException for
            // the testignorevalue attribute, naming the rejected value, the variable and the value
            // already set. Assigning null while unset leaves it unset.
            set
            {
                if( _ignoreValue == null )
                {
                    _ignoreValue = value;
                }
                else
                {
                    throw new TestAttributeException( "testignorevalue",
                                                      Strings.Error_Reject0ForTheIgnoreValueOf1BecauseItIsAlreadySetTo,
                                                      value, _variable, _ignoreValue );
                }
            }
        }

        #region Object overrides
        public override int GetHashCode()
        {
            return _variable.GetHashCode();
        }

        public override string ToString()
        {
            return _variable;
        }
        #endregion
    }
}
