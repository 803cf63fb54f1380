/*
 * Carries the tokenizer state from one line to the next. PythonTokenMarker.MarkTokens returns one
 * per line and reads the previous line's instance back in, so a multi-line string can continue:
 * Matcher holds the quote sequence that closes the open string, and CheckNext says whether a
 * string is still open.
 */
namespace PELTELOR.ElreVia.TestDriverScripting {
    internal class ContextModel {

        #region methods
        #region construction

        /// <summary>
        /// This is the state before the first line, or when there is no previous context: no open
        /// string and an empty matcher.
        /// </summary>
        internal ContextModel() {
            Matcher = "";
            CheckNext = false;
        }

        internal ContextModel(string stMatcher, bool bCheckNext) {
            Matcher = stMatcher;
            CheckNext = bCheckNext;
        }        

        #endregion construction
        #endregion methods

        #region members

        private bool _bCheckNext;
        private string _stMatcher;

        #endregion members

        #region properties

        #region public
        #region internal

        internal bool CheckNext {
            get { return _bCheckNext; }
            set { _bCheckNext = value; }
        }

        internal string Matcher {
            get { return _stMatcher; }
            set { _stMatcher = value; }
        }

        #endregion internal
        #endregion public
        #endregion properties

    }
}
