using System;
using JetBrains.Annotations;

namespace NetExtensions
{
    /// <summary>
    /// Programming by contract.
    /// </summary>
    /// <remarks>
    /// See <see href="http://docs.spring.io/spring-framework/docs/3.2.x/javadoc-api/org/springframework/util/Assert.html"/>
    /// </remarks>
    [JetBrains.Annotations.PublicAPI]
    public static class Contracts
    {
        /// <summary>
        /// Argument is bound by <paramref name="minorValue"/> and <paramref name="majorValor"/>.
        /// </summary>
        [ContractAnnotation("=> halt")]
        public static int RequireBoundedArg(int minorValue, int majorValor, int arg, string paramName)
        {
            // Both bounds are inclusive: with bounds 1 and 10, the values 1 and 10 pass and 0 and
            // 11 throw.
            if (arg < minorValue || majorValor < arg)
                throw new ArgumentOutOfRangeException(paramName, arg,
                  $"The argument must be between {minorValue} and {majorValor}.");
            return arg;
        }

        /// <summary>
        /// Argument is a positive value.
        /// </summary>
        [ContractAnnotation("=> halt")]
        public static int RequireArgPositive(int arg, string paramName)
        {
            // Zero is rejected here; use RequireArgPositiveOrZero when zero is allowed.
            if (arg <= 0)
                throw new ArgumentOutOfRangeException(paramName, arg,"The argument must be positive.");
            return arg;
        }

        /// <summary>
        /// Argument is positive or zero.
        /// </summary>
        [ContractAnnotation("=> halt")]
        public static int RequireArgPositiveOrZero(int arg, string paramName)
        {
            if (arg < 0)
                throw new ArgumentOutOfRangeException(paramName, arg,"The argument must be positive or zero.");
            return arg;
        }

        /// <summary>
        /// Argument is positive or zero.
        /// </summary>
        [ContractAnnotation("=> halt")]
        public static long RequireArgPositiveOrZero(long arg, string paramName)
        {
            if (arg < 0)
                throw new ArgumentOutOfRangeException(paramName, arg,"The argument must be positive or zero.");
            return arg;
        }

        /// <summary>
        /// Argument is not a not-a-number value.
        /// </summary>
        [ContractAnnotation("=> halt")]
        public static float RequireArgNotNan(float arg, string paramName)
        {
            if (float.IsNaN(arg))
                throw new ArgumentException("The argument must not be a not a number.", paramName);
            return arg;
        }

        /// <summary>
        /// Argument is not an infinity value.
        /// </summary>
        [ContractAnnotation("=> halt")]
        public static float RequireArgNotInfinity(float arg, string paramName)
        {
            if (float.IsInfinity(arg))
                throw new ArgumentException("The argument must not be an infinity number.", paramName);
            return arg;
        }

        /// <summary>
        /// Argument is not a-not-a-number value nor an infinity value.
        /// </summary>
        [ContractAnnotation("=> halt")]
        public static float RequireArgNotNanOrNotInfinity(float arg, string paramName)
        {
            // NaN is checked first, so a NaN argument reports the not-a-number message and not the
            // infinity one.
            RequireArgNotNan(arg, paramName);
            RequireArgNotInfinity(arg, paramName);

            return arg;
        }

        /// <summary>
        /// Argument is not null.
        /// </summary>
        [ContractAnnotation("=> halt")]
        public static TObject RequireArgNotNull<TObject>(TObject arg, string paramName)
          where TObject : class
        {
            // The class constraint keeps value types out, so this comparison is a real null check
            // and never a boxing comparison.
            if (arg == null)
                throw new ArgumentNullException(paramName);
            return arg;
        }

        /// <summary>
        /// Argument is not null nor is a white space.
        /// </summary>
        [ContractAnnotation("=> halt")]
        public static string RequireArgNotNullOrWhiteSpace(string arg, string paramName)
        {
            // The null check comes first so that null raises ArgumentNullException; empty or
            // whitespace-only text raises ArgumentException.
            RequireArgNotNull(arg, paramName);
            if (string.IsNullOrWhiteSpace(arg))
                throw new ArgumentException("Argument cannot be empty or with white space.", paramName);
            return arg;
        }

        /// <summary>
        /// Argument is not empty.
        /// </summary>
        [ContractAnnotation("=> halt")]
        public static Guid RequireArgNotEmpty(Guid arg, string paramName)
        {
            // The throw sits in a helper so this method stays small; the helper never returns.
            if (arg == Guid.Empty) ThrowArgumentCannotBeEmpty(paramName);
            return arg;
        }

        /// <summary>
        /// Generic requirement.
        /// </summary>
        /// <remarks>
        /// The correct use of this method is:
        /// <example>
        /// <code>
        /// Contracts.Require(value != null, nameof(value), "Value is required.");
        /// </code>
        /// </example>
        /// </remarks>
        [ContractAnnotation("condition:false=>halt")]
        public static void Require(bool condition, string paramName, string message) 
        {
            if (!condition)
                throw new ArgumentException(message, paramName);
        }

        /// <summary>
        /// Marked as halting so analysis knows code after a call to it is unreachable.
        /// </summary>
        [ContractAnnotation("=> halt")]
        private static void ThrowArgumentCannotBeEmpty(string paramName)
        {
            throw new ArgumentException("Argument cannot be empty.", paramName);
        }
    }
}
