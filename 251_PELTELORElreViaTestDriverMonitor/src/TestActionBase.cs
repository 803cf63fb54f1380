/*
 * Resolves a dotted variable expression to a variable reference, opens an online watch on it,
 * waits until the watch reports a valid value, and checks that value against an expected literal.
 * The compare action calls CheckVariable, then CreateWatch, then ReadVariable with a deadline, and
 * finally CompareVariable, in that order. CompareVariable picks a branch by the runtime type of
 * the watched value and hands the converted numbers or strings to the generic CompareValue.
 * Failures are reported as TestFailedException naming the expression. No state is kept between
 * calls; the members only reach the shared managers in SystemInstances.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;

using System.Linq;
using System;
using PELTELOR.ElreVia.PInvoke;
using System.Windows.Forms;
using System.Timers;




namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    /// <summary>
    /// Static helpers shared by the test actions of this monitor; the only fields are configuration
    /// key names.
    /// </summary>
    static class TestActionBase
    {
        /// <summary>
        /// Configuration key names read from a test action's parameters; CFG_COMPARE_TIMEOUT holds
        /// the milliseconds that the compare action turns into its deadline.
        /// </summary>
        public const string CFG_COMPARE_TIMEOUT = "CompareTimeout";
        public const string CFG_SREADDELAY = "SReadDelay";
        public const string CFG_SREADVARIABLE = "SReadVariable";
        public const string CFG_SCOUNTLOOPS = "SCountLoops";



        /// <summary>
        /// Validates an expression before any online access. It must split into at least three
        /// dot-separated parts, and the first two parts must name an application that exists and is
        /// logged in. The whole text must then resolve to a reference with address information. For
        /// "A.B.C" the application name looked up is "A.B". Each failed step throws a
        /// TestFailedException with its own message instead of returning null.
        /// </summary>
        internal static IVarRef CheckVariable(string stExpression)
        {
            var parts = stExpression.Split('.');            
            if (parts.Length < 3)
            {
                // it has to contain at least the designator + one object name + signal is optional for array elements 
                throw new TestFailedException(Strings.Error_TheExpression0DoesNotHaveTheRequiredFormatResourcename, stExpression);
            }
 
            string stAppName = parts[0] + "." + parts[1];
            var appGuid = SystemInstances.LanguageModelMgr.GetApplicationGuidByName(stAppName);
            // Guid.Empty is treated as "application not found".
            if (appGuid == Guid.Empty)
            {
                throw new TestFailedException(Strings.Error_TheApplication0HasNotBeenFound, stAppName);
            }

            var app = SystemInstances.OnlineMgr.GetApplication(appGuid);
            if (app == null)
            {
                throw new TestFailedException(Strings.Error_FailedToGetTheOnlineWrapperForTheApplication0, stAppName);
            }

            // Resolution needs an online, logged-in application; checking here gives a specific
            // message before GetVarReference is tried.
            if (app.IsLoggedIn == false)
            {
                throw new TestFailedException(Strings.Error_TheApplication0MustBeLoggedIn, stAppName);
            }

            // check if variable can be resolved and onlined
            IVarRef varref = null;
            // An ArgumentException is reported as an invalid expression and any other exception as
            // a resolution failure; both keep the original as inner exception.
            try
            {
                varref = SystemInstances.LanguageModelMgr.GetVarReference(stExpression);
            }
            catch (System.ArgumentException e)
            {
                throw new TestFailedException(Strings.Error_TheExpression0ForTheMonitoringOfAVariableIsInvalid1, e, stExpression, e.Message);
            }
            catch (Exception e)
            {
                throw new TestFailedException(Strings.Error_FailedToGetTheVariableReferenceFor01, e, stExpression, e.Message);
            }

            // A reference without AddressInfo is rejected just like a missing one.
            if (varref == null || varref.AddressInfo == null)
            {
                throw new TestFailedException(Strings.Error_InvalidExpression + stExpression);
            }

            return varref;
        }

        /// <summary>
        /// Checks a watched value against stCompareValue, and also against stEndRange for Range. It
        /// throws TestFailedException on any mismatch and returns normally on success. The watch
        /// must be in state Ok and its timestamp must not be older than dtStartTestCase, so a value
        /// read before the test step began can never pass. The branch is chosen from the runtime
        /// type of ovr.Value: bool, signed integers up to long, ulong, float, double or string; any
        /// other type throws.
        /// </summary>
        internal static void CompareVariable(IOnlineVarRef ovr, string stCompareType, string stCompareValue, string stEndRange,
            DateTime dtStartTestCase)
        {
            // Parsed up front and used by the numeric and string branches; the bool branch
            // switches on the raw text instead and only accepts "=" and "<>".
            CompareType compareType = CompareType.ParseFrom(stCompareType);

            if (ovr.State != VarRefState.Ok)
            {
                // abort because read error probably be check on online state before                
                throw new TestFailedException(Strings.Error_StateMismatchForVariable_Pattern,
                    ovr.Expression, VarRefState.Ok.ToString(), ovr.State.ToString());
            }

            if (ovr.Timestamp < dtStartTestCase)
            {
                // value older than test case start
                throw new TestFailedException(Strings.Error_MonitoredValueNotUpdated, ovr.Expression);
            }

            // compare ------------

            // bool 
            if (ovr.Value is bool)
            {
                bool lExpectedValue = false;
                try
                {
                    // Convert.ToBoolean on a string accepts only "true" or "false" in any letter
                    // case; texts such as "1" or "0" raise FormatException and end here.
                    lExpectedValue = Convert.ToBoolean(stCompareValue);
                }
                catch (FormatException e)
                {
                    throw new TestFailedException(Strings.Error_ValueIsTypeBoolButConvertFailed_Pattern,
                        ovr.Expression, e.Message);
                }
                switch (stCompareType)
                {
                    case "=":
                        if (Convert.ToBoolean(ovr.Value) != lExpectedValue)
                        {
                            // error is thrown including the details
                            throw new TestFailedException(Strings.Error_ValuesAreNotEqual_Pattern,
                                ovr.Expression, lExpectedValue.ToString(), ovr.Value.ToString());
                        }
                        break;

                    case "<>":
                        if (Convert.ToBoolean(ovr.Value) == lExpectedValue)
                        {
                            throw new TestFailedException(Strings.Error_ValuesAreNotDifferent_Pattern,
                                ovr.Expression, ovr.Value.ToString());
                        }
                        break;

                    // Any other compare text, "Range" included, is rejected for bool values;
                    // compareType only feeds the message.
                    default:
                        throw new TestFailedException(Strings.Error_ValueIsBool_AllowedCompareTypes_Pattern, ovr.Expression, compareType);
                }
                return;
            }


            // integer
            if (ovr.Value is byte || ovr.Value is sbyte || ovr.Value is short || ovr.Value is ushort || ovr.Value is int
                 || ovr.Value is uint || ovr.Value is long)
            {
                // The signed types and the unsigned types up to uint all fit into Int64, so they
                // share one comparison on long values. ulong is handled in its own branch, because
                // values above long.MaxValue would not fit.
                Int64 lCurrentValue = 0;
                Int64 lExpectedValue = 0;
                Int64 lEndRange = 0;

                try
                {
                    lCurrentValue = Convert.ToInt64(ovr.Value);
                }
                catch (FormatException)
                {
                    throw new TestFailedException(Strings.Error_TheCurrentValueOf0CanTBeConvertedToTypeInt64TheCurrent,
                        ovr.Expression, ovr.Value.ToString());
                }

                // enum
                var lType = ovr.Expression.Type as IType;
                // Enum, alias and subrange variables get their expected literals through the IEC
                // converter, which returns both a value and its type class. That type class must
                // equal the variable's, so a literal of another type class is refused even if its
                // value converts.
                if (lType.Class == TypeClass.Enum
                    || lType.Class == TypeClass.Alias
                    || lType.Class == TypeClass.Subrange
                    || lType.Class == TypeClass.SubrangeSigned
                    || lType.Class == TypeClass.SubrangeUnsigned)
                {
                    // Fetched only for these enum-like types; plain integers never need the
                    // converter.
                    IConverterFromIEC converter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                    if (converter == null)
                    {
                        // abort because phase is an internal error in test manager
                        throw new TestFailedException(Strings.Error_ConversionOfReferenceValueFor0NotPossibleNoConverter,
                            ovr.Expression);
                    }

                    object lValue;
                    PELTELOR.ElreVia.Core.LanguageModel.TypeClass type;

                    // convert expected value from literal to internal value
                    try
                    {
                        converter.GetLiteralValue(stCompareValue, out lValue, out type);
                        lExpectedValue = Convert.ToInt64(lValue);

                        // This TestFailedException is thrown inside the try but is not a
                        // FormatException, so it passes the catch below unchanged.
                        if (type != lType.Class)
                        {
                            throw new TestFailedException(Strings.Error_ExpectedReferenceValueFor0WasOfType1ButTheCurrentValue,
                                ovr.Expression, type, lType.Class);
                        }
                    }
                    catch (FormatException)
                    {
                        throw new TestFailedException(Strings.Error_TheExpectedValueFor0CanTBeConvertedToTypeInt64TheExpected,
                        ovr.Expression, stCompareValue);
                    }

                    // convert end value from literal to internal value
                    if (stCompareType.Equals("Range"))
                    {
                        try
                        {
                            converter.GetLiteralValue(stEndRange, out lValue, out type);
                            lEndRange = Convert.ToInt64(lValue);

                            if (type != lType.Class)
                            {
                                throw new TestFailedException(Strings.Error_ExpectedEndRangeValueFor0WasOfType1ButTheCurrentValue,
                                    ovr.Expression, type, lType.Class);
                            }
                        }
                        catch (FormatException)
                        {
                            throw new TestFailedException(Strings.Error_TheEndValueFor0CanTBeConvertedToTypeInt64TheExpected,
                            ovr.Expression, stEndRange);
                        }
                    }
                }
                else
                {
                    // convert expected value integer 
                    try
                    {
                        // Plain integer variables take the expected text as a decimal number, so
                        // "42" works while an IEC-style literal such as 16#2A raises
                        // FormatException.
                        lExpectedValue = Convert.ToInt64(stCompareValue);
                    }
                    catch (FormatException)
                    {
                        throw new TestFailedException(Strings.Error_TheExpectedValueFor0CanTBeConvertedToTypeInt64TheExpected,
                        ovr.Expression, stCompareValue);
                    }


                    // convert end value integer 
                    if (stCompareType.Equals("Range"))
                    {
                        try
                        {
                            lEndRange = Convert.ToInt64(stEndRange);
                        }
                        catch (FormatException)
                        {
                            throw new TestFailedException(Strings.Error_TheEndRangeValueFor0CanTBeConvertedToTypeInt64TheExpected,
                            ovr.Expression, stEndRange.ToString());
                        }
                    }
                }
                // run compare
                CompareValue(ovr, compareType, lCurrentValue, lExpectedValue, lEndRange, stCompareValue, stEndRange);

                return;
            }

            // unsigned integer
            if (ovr.Value is ulong)
            {
                // ulong values keep their full unsigned range here; the expected and end texts are
                // parsed as plain decimal numbers, as in the integer branch.
                var lCurrentValue = (ulong)0;
                var lExpectedValue = (ulong)0;
                var lEndRange = (ulong)0;

                try
                {
                    lCurrentValue = Convert.ToUInt64(ovr.Value);
                }
                catch (FormatException)
                {
                    throw new TestFailedException(Strings.Error_TheCurrentValueOf0CanTBeConvertedToTypeUint64TheCurrent,
                        ovr.Expression, ovr.Value);
                }
                try
                {
                    lExpectedValue = Convert.ToUInt64(stCompareValue);
                }
                catch (FormatException)
                {
                    throw new TestFailedException(Strings.Error_TheExpectedOf0ValueCanTBeConvertedToTypeUint64TheExpected,
                        ovr.Expression, stCompareValue);
                }

                if (stCompareType.Equals("Range"))
                {
                    try
                    {
                        lEndRange = Convert.ToUInt64(stEndRange);
                    }
                    catch (FormatException)
                    {
                        throw new TestFailedException(Strings.Error_TheEndRangeValueOf0CanTBeConvertedToTypeUint64TheEnd,
                            ovr.Expression, stEndRange);
                    }
                }

                // run compare
                CompareValue(ovr, compareType, lCurrentValue, lExpectedValue, lEndRange, stCompareValue, stEndRange);
                return;
            }


            // floating points
            if (ovr.Value is float)
            {
                // Unlike the integer branches, float takes the expected and end texts through the
                // IEC converter, so both are read as IEC literals, and the returned type class is
                // not checked. The converter is fetched before the current value is converted, so
                // a missing converter fails even when the value itself is fine.
                var lCurrentValue = 0f;
                var lExpectedValue = 0f;
                var lEndRange = 0f;
                IConverterFromIEC converter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                if (converter == null)
                {
                    // abort because phase is an internal error in test manager
                    throw new TestFailedException(Strings.Error_ConversionOfReferenceValueFor0NotPossibleNoConverter,
                        ovr.Expression);
                }
                try
                {
                    lCurrentValue = Convert.ToSingle(ovr.Value);
                }
                catch (FormatException)
                {
                    throw new TestFailedException(Strings.Error_TheCurrentValueOf0CanTBeConvertedToTypeFloatTheCurrent,
                        ovr.Expression, ovr.Value);
                }
                try
                {
                    object value;
                    TypeClass type;
                    converter.GetLiteralValue(stCompareValue, out value, out type);
                    lExpectedValue = Convert.ToSingle(value);
                }
                catch (FormatException)
                {
                    throw new TestFailedException(Strings.Error_TheExpectedOf0ValueCanTBeConvertedToTypeFloatTheExpected,
                        ovr.Expression, stCompareValue);
                }

                if (stCompareType.Equals("Range"))
                {
                    try
                    {
                        object value;
                        TypeClass type;
                        converter.GetLiteralValue(stEndRange, out value, out type);
                        lEndRange = Convert.ToSingle(value);
                    }
                    catch (FormatException)
                    {
                        throw new TestFailedException(Strings.Error_TheEndRangeValueOf0CanTBeConvertedToTypeFloatTheEnd,
                            ovr.Expression, stEndRange);
                    }
                }
                // run compare
                CompareValue(ovr, compareType, lCurrentValue, lExpectedValue, lEndRange, stCompareValue, stEndRange);
                return;
            }

            // double
            if (ovr.Value is double)
            {
                // Same steps as the float branch on double values; only the end value is converted
                // with the invariant culture.
                var lCurrentValue = 0d;
                var lExpectedValue = 0d;
                var lEndRange = 0d;
                IConverterFromIEC converter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                if (converter == null)
                {
                    // abort because phase is an internal error in test manager
                    throw new TestFailedException(Strings.Error_ConversionOfReferenceValueFor0NotPossibleNoConverter,
                        ovr.Expression);
                }
                try
                {
                    lCurrentValue = Convert.ToDouble(ovr.Value);
                }
                catch (FormatException)
                {
                    throw new TestFailedException(Strings.Error_TheCurrentValueOf0CanTBeConvertedToTypeDoubleTheCurrent,
                        ovr.Expression, ovr.Value);
                }
                try
                {
                    object value;
                    TypeClass type;
                    converter.GetLiteralValue(stCompareValue, out value, out type);
                    lExpectedValue = Convert.ToDouble(value);
                }
                catch (FormatException)
                {
                    throw new TestFailedException(Strings.Error_TheExpectedOf0ValueCanTBeConvertedToTypeDoubleTheExpected,
                        ovr.Expression, stCompareValue);
                }

                if (stCompareType.Equals("Range"))
                {
                    try
                    {
                        object value;
                        TypeClass type;
                        converter.GetLiteralValue(stEndRange, out value, out type);
                        lEndRange = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        throw new TestFailedException(Strings.Error_TheEndRangeValueOf0CanTBeConvertedToTypeDoubleTheEnd,
                            ovr.Expression, stEndRange);
                    }
                }

                // run compare
                CompareValue(ovr, compareType, lCurrentValue, lExpectedValue, lEndRange, stCompareValue, stEndRange);
                return;
            }

            // string
            if (ovr.Value is string)
            {
                // Strings are compared as given: the expected and end texts go in unconverted, and
                // ordering uses String.CompareTo, which compares by the current culture rather
                // than ordinally.
                CompareValue(ovr, compareType, ovr.Value as string, stCompareValue, stEndRange, stCompareValue, stEndRange);
                return;
            }

            // compare for type not implemented
            throw new TestFailedException(Strings.Error_CompareCurrentlyNotImplementedForVariable0OfType1,
                    ovr.Expression, ovr.Expression.Type.ToString());
        }

        /// <summary>
        /// Comparison shared by all branches except bool. res is the sign of current versus
        /// expected, and each compare type throws when that sign falls outside its accepted set;
        /// for example, LowerEqual fails only for res &gt; 0. Expected and end values appear in
        /// messages as the caller's original text, not as the converted numbers.
        /// </summary>
        private static void CompareValue<T>(IOnlineVarRef ovr, CompareType compareType, T lCurrentValue, T lExpectedValue, T lEndRange,
            string stExpectedValue, string stEndRange) where T : IComparable<T>
        {
            var res = lCurrentValue.CompareTo(lExpectedValue);
            if (compareType == CompareType.Equal)
            {
                if (res != 0)
                {
                    // Floating-point values are printed with the round-trip format "R" in the
                    // invariant culture, so two values that look equal in default formatting still
                    // show their differing digits.
                    if (lCurrentValue is float || lCurrentValue is double)
                    {
                        throw new TestFailedException(Strings.Error_TheExpectedValueOf0IsNotEqualToTheCurrentValueTheCurrent,
                        ovr.Expression, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:R}", lCurrentValue), stExpectedValue);
                    }
                    throw new TestFailedException(Strings.Error_TheExpectedValueOf0IsNotEqualToTheCurrentValueTheCurrent,
                        ovr.Expression, lCurrentValue, stExpectedValue);
                }
            }
            else if (compareType == CompareType.Lower)
            {
                if (res >= 0)
                {
                    throw new TestFailedException(Strings.Error_TheCurrentValueOf0IsNotSmallerThanTheCompareValueThe,
                        ovr.Expression, lCurrentValue, stExpectedValue);
                }
            }
            else if (compareType == CompareType.Greater)
            {
                if (res <= 0)
                {
                    throw new TestFailedException(Strings.Error_TheCurrentValueOf0IsNotLargerThanTheCompareValueThe,
                        ovr.Expression, lCurrentValue, stExpectedValue);
                }
            }
            else if (compareType == CompareType.Unequal)
            {
                if (res == 0)
                {
                    throw new TestFailedException(Strings.Error_TheCurrentValueOf0IsEqualToTheCompareValueTheCurrent,
                        ovr.Expression, lCurrentValue);
                }
            }
            else if (compareType == CompareType.LowerEqual)
            {
                if (res > 0)
                {
                    throw new TestFailedException(Strings.Error_TheCurrentValueOf0IsNotSmallerThanOrEqualToTheCompare,
                        ovr.Expression, lCurrentValue, stExpectedValue);
                }
            }
            else if (compareType == CompareType.HigherEqual)
            {
                if (res < 0)
                {
                    throw new TestFailedException(Strings.Error_TheCurrentValueOf0IsNotGreaterThanOrEqualToTheCompare,
                        ovr.Expression, lCurrentValue, stExpectedValue);
                }
            }
            else if (compareType == CompareType.Range)
            {
                // Range accepts its bounds in either order, and both bounds are inclusive.
                // resLowerBound says whether expected is below, above or equal to the end value,
                // and the matching clause then tests the current value against that interval. With
                // expected 10, end 5 and current 7, resLowerBound > 0, res < 0 and resUpperBound >
                // 0, so 7 passes; current 12 gives res > 0 and fails. Equal bounds accept only
                // that exact value.
                var resLowerBound = lExpectedValue.CompareTo(lEndRange);
                var resUpperBound = lCurrentValue.CompareTo(lEndRange);
                if (((resLowerBound < 0) && ((res < 0) || resUpperBound > 0)) ||
                    ((resLowerBound > 0) && (res > 0 || resUpperBound < 0)) ||
                    (resLowerBound == 0 && (res != 0 || resUpperBound != 0)))
                {
                    throw new TestFailedException(Strings.Error_TheCurrentValueOf0IsNotInTheSpecifedRangeTheCurrent,
                        ovr.Expression, lCurrentValue, stExpectedValue, stEndRange);
                }
            }
            else
            {
                throw new TestFailedException(Strings.Error_UnkownCompareTypeValidCompareTypesAreAndRangeButThe, compareType);
            }

        }


        /// <summary>
        /// Combines CheckVariable and CreateWatch and also reports the application's monitoring
        /// interval through iMonitoringInterval. A null watch is turned into a TestFailedException
        /// inside the try. The catch-all below wraps that exception again, so the caller gets the
        /// detailed message with the first exception as inner exception.
        /// </summary>
        internal static IOnlineVarRef CreateOnlineVarRef(string stExpression, out int iMonitoringInterval)
        {
            var varref = CheckVariable(stExpression);
            var app = SystemInstances.OnlineMgr.GetApplication(varref.ApplicationGuid);
            iMonitoringInterval = Utilities.GetMonitoringInterval(app);
            // try to get the online var ref
            IOnlineVarRef ovr = null;
            try
            {
                ovr = SystemInstances.OnlineMgr.CreateWatch(varref);

                if (ovr == null)
                {
                    throw new TestFailedException(Strings.Error_FailedToGetOnlineAccessToTheVariable0, stExpression);
                }
            }
            catch (Exception e)
            {
                throw new TestFailedException(Strings.Error_FailedToGetOnlineAccessToTheVariable01, e, stExpression, e.Message);
            }
            return ovr;
        }

        /// <summary>
        /// Same converter lookup the compare branches perform inline, but with a general
        /// internal-error message instead of one naming a variable.
        /// </summary>
        internal static IConverterFromIEC GetConverterFromIEC()
        {
            IConverterFromIEC converter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            if (converter == null)
            {
                // abort because phase is an internal error in test manager
                throw new TestFailedException(Strings.Error_InternalErrorFailedToGetAnIECConverter);
            }
            return converter;
        }


        /// <summary>
        /// Only rewrites exceptions from creating the watch into a TestFailedException. The message
        /// names stOriginalExpression and carries the original exception's message text.
        /// </summary>
        internal static IOnlineVarRef CreateWatch(IVarRef varref, string stOriginalExpression)
        {
            try
            {
                return SystemInstances.OnlineMgr.CreateWatch(varref);
            }
            catch (Exception e)
            {
                throw new TestFailedException(Strings.Error_CreateOnlineVarRef_Pattern, stOriginalExpression, e.Message);
            }
        }


        /// <summary>
        /// Blocks the calling thread until the watch reaches VarRefState.Ok or endTime passes, and
        /// throws if the state is still not Ok. While waiting it pumps Windows messages, so queued
        /// events, including those of the watch, keep being handled. A watch that is already Ok
        /// returns after a single DoEvents. Because it waits with WaitMessage and a Windows Forms
        /// timer, it has to run on a thread with a message queue.
        /// </summary>
        internal static void ReadVariable(IOnlineVarRef ovr, DateTime endTime)
        {
            try
            {
                // Handles pending messages first, which may already move the watch to Ok.
                Application.DoEvents();

                // attach events to check if value of variable is updated.
                if (DateTime.Now <= endTime && ovr.State != VarRefState.Ok)
                {
                    /// Use a timer as a watch dog to trigger the event processing every x milliseconds even if
                    /// no other messages are received.<br/>
                    /// Otherwise the OnlineVarRefEventHandler might not be executed while waiting because events
                    /// are not processed while we are waiting for the next event.                        
                    using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
                    {
                        // The handler is empty; the timer's WM_TIMER on this thread wakes WaitMessage,
                        // so it does not block indefinitely when no other message arrives.
                        timer.Tick += (object s, EventArgs e) =>
                        {
                        };

                        // checkVariable will be executed on next Message/ Event
                        OnlineVarRefEventHandler checkVariable = (IOnlineVarRef v) =>
                        {
                        };
                        // Attached only for the wait and detached in finally, so the watch keeps
                        // no handler from this call once it returns or throws.
                        ovr.Changed += checkVariable;
                        try
                        {
                            timer.Start();
                            // Each pass sleeps in WaitMessage until any message arrives, at the
                            // latest the 50 ms timer tick, then handles the queued messages and
                            // re-checks the deadline and state. The deadline is only checked after
                            // a wake-up, so the wait can run past endTime by up to about one tick.
                            while (DateTime.Now <= endTime && ovr.State != VarRefState.Ok)
                            {
                                User32.WaitMessage();

                                Application.DoEvents();
                            }
                        }
                        finally
                        {
                            ovr.Changed -= checkVariable;
                        }
                    }
                }

                // Reached after a timeout, or when endTime had already passed on entry; the
                // message names both the expected and the current state.
                if (ovr.State != VarRefState.Ok)
                {
                    throw new TestFailedException(string.Format(Strings.Error_StateMismatchExpected0ButCurrentIs1, VarRefState.Ok.ToString(), ovr.State.ToString()));
                }
            }
            catch (TestFailedException)
            {
                // Rethrow to avoid replacing the internal exception
                throw;
            }
            catch (Exception e)
            {
                // Other exceptions are wrapped with their full ToString text, stack trace
                // included.
                throw new TestFailedException(Strings.Error_ReadVariable0Failed1, ovr.Expression, e.ToString());
            }
        }


    }
}
