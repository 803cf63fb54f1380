// Stand-in of the host (IDE core) type OnlineExpressionException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>A failure to parse, monitor or evaluate an online expression.</summary>
    [Serializable]
    public class OnlineExpressionException : Exception
    {
        readonly string _stExpression;
        readonly OnlineExpressionExceptionType _type;

        public OnlineExpressionException(string stExpression, string stMessage)
            : this(stExpression, stMessage, OnlineExpressionExceptionType.General)
        {
        }

        public OnlineExpressionException(string stExpression, string stMessage, OnlineExpressionExceptionType type)
            : base(stMessage)
        {
            _stExpression = stExpression;
            _type = type;
        }

        /// <summary>The text of the expression that failed.</summary>
        public string Expression
        {
            get { return _stExpression; }
        }

        public OnlineExpressionExceptionType ExceptionType
        {
            get { return _type; }
        }
    }
}
