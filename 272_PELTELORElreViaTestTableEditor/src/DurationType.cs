/*
 * Lists four duration kinds: single, repeat count, timespan and condition.
 */
using System;

namespace PELTELOR.ElreVia.TestTableEditor
{
    internal enum DurationType
    {
        Single,
        RepeatCount,
        Timespan,
        Condition
    }
}
