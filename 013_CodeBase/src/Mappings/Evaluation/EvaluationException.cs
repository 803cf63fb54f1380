using System.Globalization;
using System;

namespace CodeBase.Mappings.Evaluation
{
    /// <summary>
    /// Represents errors that occurs during evaluation.
    /// </summary>
    internal class EvaluationException : Exception
    {
        /// <summary>Initializes a new instance of the <see cref="EvaluationException"/> class with a specified error message.</summary>
        /// <param name="message">The message that describes the error.</param>
        public EvaluationException(string message)
            : base(message)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="EvaluationException"/> class with a specified error message.</summary>
        /// <param name="format">The format that describes the error.</param>
        /// <param name="args">Formating arguments.</param>
        public EvaluationException(string format, params object[] args)
            : this(string.Format(CultureInfo.CurrentCulture, format, args))
        {
        }
    }
}
