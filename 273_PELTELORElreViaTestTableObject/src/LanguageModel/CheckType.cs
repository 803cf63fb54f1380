using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
    /// <summary>
    /// Check types.
    /// </summary>
    internal enum CheckType
    {
        None = 0,

        Equal = 1,

        Different = 2,

        Smaller = 3,

        SmallerEqual = 4,

        Bigger = 5,

        BiggerEqual = 6,

        Range = 7,

        Const = 8,

        Falling = 9,

        Increasing = 10,

        Strictly_Increasing = 11,

        Strictly_Falling = 12,

        Linear = 13,

        Edge = 14
    }

    /// <summary>
    /// Controls how a step decides when to move on.
    /// </summary>
    internal enum DurationTyp
    {
        /// <summary>
        /// Clock step count.
        /// </summary>
        Single = 0,
        /// <summary>
        /// After CallCount cycles, go on.
        /// </summary>
        RepeatCount = 1,
        /// <summary>
        /// After AllOperation timespan, go on.
        /// </summary>
        Timespan = 2,
        /// <summary>
        /// After OperationCondition condition 
        /// fulfilled and at least TimeDuration timespan, go on.
        /// </summary>
        Condition = 3,
    }
}
