/*
 * Provides static helpers for the online expression code. They turn epoch-based counts into UTC
 * DateTime values and map type classes to the type names used in conversion functions. When a
 * conversion expression moves between a seconds-based and a milliseconds-based date/time type,
 * they rescale the value. They also build a monitoring path from the object tree. None of these
 * helpers keeps state beyond the epoch tick count computed once in the static constructor.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    internal static class Utilities
    {
        /// <summary>
        /// Groups date/time type classes by the unit their raw value counts in; NotAvailable stands
        /// for every other type class.
        /// </summary>
        private enum DateTimeBase
        {
            NotAvailable = 0,
            Seconds = 1,
            Milliseconds = 2
        }

        /// <summary>
        /// Tick count of the Unix epoch in UTC, added to converted offsets so results are absolute
        /// DateTime ticks.
        /// </summary>
        private static readonly long TICKS_1_1_1970;

        static Utilities()
        {
            DateTime dateTimeStart = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
            TICKS_1_1_1970 = dateTimeStart.Ticks;
        }

        internal static DateTime ConvertFromMillisecondsSince1_1_1970(object value)
        {
            // Example: 1500 ms becomes 15,000,000 ticks (1 ms is 10,000 ticks of 100 ns), plus the
            // epoch ticks, giving 1.5 s after the epoch in UTC.
            long nValue = Convert.ToInt64(value);

            // DateTime ticks are based on 100 nanosecond intervals
            nValue *= 10000;
            nValue += TICKS_1_1_1970;
            return new DateTime(nValue, DateTimeKind.Utc);
        }

        internal static DateTime ConvertFromSecondsSince1_1_1970(object value)
        {
            long nValue = Convert.ToInt64(value);
            // Seconds are scaled to milliseconds and passed on, so 2 s becomes 2000 ms before the
            // tick conversion.
            return ConvertFromMillisecondsSince1_1_1970(nValue * 1000);
        }

        /// <summary>
        /// TimeOfDay and DateAndTime map to their short forms TOD and DT; every other class yields
        /// its enum member name unchanged.
        /// </summary>
        internal static string GetTypeNameForConversionFunction(TypeClass typeClass)
        {
            string stType = null;
            switch (typeClass)
            {
                case TypeClass.TimeOfDay:
                    stType = "TOD";
                    break;
                case TypeClass.DateAndTime:
                    stType = "DT";
                    break;
                default:
                    stType = typeClass.ToString();
                    break;
            }
            return stType;
        }

        /// <summary>
        /// Applies a conversion factor to the given value
        /// </summary>
        /// <param name="expression">
        /// A <see cref="IExpression"/> expression. If the expression is a conversion expression
        /// a value conversion factor may be applied. Otherwise the unchanged value is returned.
        /// </param>
        /// <param name="value">
        /// A <see cref="Object"/> object containing a numeric value.
        /// </param>
        /// <returns>
        /// A <see cref="Object"/> object containing the numeric value of the conversion.
        /// </returns>
        internal static object ApplyConversionFactor(IExpression expression, object value)
        {
            Operator nOperator = Operator.Invalid;
            long nConversionFactor = 1;

            if (expression is IConversionExpression)
            {
                IConversionExpression convExpression = (IConversionExpression) expression;
                DateTimeBase eBaseFrom = GetDateTimeBase(convExpression.From);
                DateTimeBase eBaseTo = GetDateTimeBase(convExpression.To);

                // Scaling applies only when both sides are date/time types with different bases,
                // for example DATE to TIME (seconds to milliseconds).
                if (DateTimeBase.NotAvailable != eBaseFrom 
                    && DateTimeBase.NotAvailable != eBaseTo 
                    && eBaseFrom != eBaseTo)
                {
                    if (DateTimeBase.Seconds == eBaseFrom &&
                        DateTimeBase.Milliseconds == eBaseTo)
                    {
                        nOperator = Operator.Times;
                        nConversionFactor = 1000;
                    }
                    else
                    {
                        // Because the bases differ and neither is NotAvailable, this branch covers
                        // only milliseconds to seconds; integer division truncates, so 1999 ms
                        // gives 1 s.
                        nOperator = Operator.Divide;
                        nConversionFactor = 1000;
                    }
                }
            
                if (nOperator != Operator.Invalid)
                {
                    long ticks = Convert.ToInt64(value);
                    switch(nOperator)
                    {
                        case Operator.Times:
                        {
                            ticks *= nConversionFactor;
                            break;
                        }

                        case Operator.Divide:
                        {
                            ticks /= nConversionFactor;
                            break;
                        }
                    }
                    
                    // The scaled result is returned as a boxed long, whatever numeric type came
                    // in.
                    return ticks;
                }
            }

            // Non-conversion expressions and conversions that need no scaling return the original
            // object unchanged.
            return value;
        }

        private static DateTimeBase GetDateTimeBase(TypeClass typeClass)
        {
            DateTimeBase eBase = DateTimeBase.NotAvailable;
            switch(typeClass)
            {
                case TypeClass.DateAndTime:
                case TypeClass.Date:
                {
                    eBase = DateTimeBase.Seconds;
                    break;
                }

                case TypeClass.Time:
                case TypeClass.TimeOfDay:
                {
                    eBase = DateTimeBase.Milliseconds;
                    break;
                }
            }

            return eBase;
        }

        /// <summary>
        /// Walks parent links from the given object up to the root, whose parent GUID is empty. It
        /// then joins the root name, the object's own name and the expression, for example root
        /// Trend1, object Conn and expression a.b give Trend1.Conn.a.b. If any lookup throws, the
        /// plain expression is returned.
        /// </summary>
        internal static string GetCombinedMonitoringPath(int nProjectHandle, Guid guidObject, string stExpression)
        {
            string stCombinedPath = stExpression;
            try
            {
                IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
                // get name of preConfiguredConnector configuration
                string stPreConfiguredConnectorName = moStub.Name;
                // get name of current trend configuration
                for (; moStub.ParentObjectGuid != Guid.Empty; moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, moStub.ParentObjectGuid))
                    ;
                string stTrendName = moStub.Name;
                stCombinedPath = string.Format("{0}.{1}.{2}", stTrendName, stPreConfiguredConnectorName, stExpression);
            }
            catch
            {
            }

            return stCombinedPath;
        }
    }
}
