namespace CodeBase.Extensions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.TaskConfig;

    /// <summary>
    /// Contains the extension methods for the <see cref="ITaskObject"/>.
    /// </summary>
    public static class TaskObjectExtension
    {
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1303:ConstFieldNamesMustBeginWithUpperCaseLetter", Justification = "TODO: Fix and remove this when possible.")]
        private const long ms2µs = 1000;

        /// <summary>
        /// Gets the cycle time of the specified Task Configuration object in µs.
        /// </summary>
        /// <param name="taskObject">The task object (without subtasks).</param>
        /// <returns>The cycle time in µs if the task object is cyclic (null otherwise).</returns>
        /// <exception cref="ArgumentNullException">taskObject, taskObject.Interval or taskObject.IntervalUnit is null.</exception>
        /// <exception cref="ArgumentException">taskObject.Interval and taskObject.IntervalUnit are incorrect.</exception>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "TODO: Fix and remove this when possible.")]
        public static long? GetTaskCycleTime(this ITaskObject taskObject)
        {
            if (taskObject == null)
            {
                throw new ArgumentNullException("taskObject");
            }

            // The null checks run before the cyclic check, so even a non-cyclic task throws when
            // Interval or IntervalUnit is null.
            if (taskObject.Interval == null)
            {
                throw new ArgumentNullException("taskObject", "taskObject.Interval cannot be null!");
            }

            if (taskObject.IntervalUnit == null)
            {
                throw new ArgumentNullException("taskObject", "taskObject.IntervalUnit cannot be null!");
            }

            // Only cyclic tasks have a cycle time; every other kind gives null.
            if (taskObject.KindOf != KindOfTask.Cyclic)
            {
                return null;
            }

            // An IEC time literal such as T#10ms carries its own unit, so IntervalUnit is ignored
            // on this path.
            if (taskObject.Interval.ToLowerInvariant().Trim().StartsWith("t#", StringComparison.OrdinalIgnoreCase))
            {
                var converter = AP.LanguageModelMgr.GetConverterFromIEC();
                // The converter returns milliseconds, so T#10ms gives 10 and the result is 10000
                // µs.
                var durationInMs = converter.GetDuration(taskObject.Interval);
                return (long)durationInMs.TotalMilliseconds * ms2µs;
            }

            // A plain number is read as an integer with invariant culture; text that is not an
            // integer makes int.Parse throw.
            var cycleTime = int.Parse(taskObject.Interval, System.Globalization.CultureInfo.InvariantCulture);
            var unit = GetUnitMultiplier(taskObject.IntervalUnit);

            // The int is widened to long before multiplying, e.g. 20 with unit ms gives 20000 µs.
            return cycleTime * unit;
        }

        /// <summary>
        /// Determines whether the specified task contains POU.
        /// </summary>
        /// <param name="task">The task object.</param>
        /// <param name="pouName">Name of the POU to find.</param>
        /// <returns><c>True</c> if contains; otherwise <c>false</c>.</returns>
        public static bool ContainsPou(this ITaskObject task, string pouName)
        {
            foreach (IPouObject pou in task.POUs)
            {
                // POU names are compared ignoring case.
                if (pou.Name.Equals(pouName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the unit multiplicator to calculate the cycle time in µs.
        /// </summary>
        /// <param name="intervalUnit">The interval unit string (ms or µs).</param>
        /// <returns>The appropriate multiplicator (µs2ms or µs2µs).</returns>
        /// <exception cref="ArgumentException">The given unit is incorrect.</exception>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "TODO: Fix and remove this when possible.")]
        private static long GetUnitMultiplier(string intervalUnit)
        {
            // The unit is lower-cased and trimmed, so " MS " is accepted as ms.
            switch (intervalUnit.ToLowerInvariant().Trim())
            {
                case "ms":
                    return ms2µs;
                case "µs":
                    // Microseconds are already the target unit, so the multiplier is 1.
                    return 1;
                default:
                    throw new ArgumentException("Unexpected value '" + intervalUnit + "' for interval unit.", "intervalUnit");
            }
        }
    }
}
