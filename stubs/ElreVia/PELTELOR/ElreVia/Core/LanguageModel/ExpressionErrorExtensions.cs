// Stand-in of the host (IDE core) member IExpression.AddError, as an extension so the parts' expression classes need no change.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public static class ExpressionErrorExtensions
    {
        static readonly ConditionalWeakTable<IExpression, List<string>> s_errors = new ConditionalWeakTable<IExpression, List<string>>();

        /// <summary>Attaches a compile error to the expression (273 calls it); it is also written to the console.</summary>
        public static void AddError(this IExpression expression, string stMessage)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");
            s_errors.GetOrCreateValue(expression).Add(stMessage);
            Console.Error.WriteLine("error: " + stMessage);
        }
    }
}
