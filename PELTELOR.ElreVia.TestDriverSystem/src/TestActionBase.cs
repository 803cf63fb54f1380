using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    /// <summary>
    /// Shared base of the system driver's actions: each supplies its entry descriptions, run logic,
    /// validation and settings pages. Also converts times to the formats the timer actions offer.
    /// </summary>
    internal abstract class TestActionBase
    {
        // Entry names the actions share (the pages store the same names).
        public const string CFG_IDENTIFIER = "Identifier";
        public const string CFG_MESSAGES = "Messages";
        public const string CFG_OTHERMESSAGES = "OtherMessages";
        public const string CFG_TIMER_NAME = "TimerName";
        public const string CFG_OUTPUT_VARIABLE = "OutputVariable";
        public const string CFG_TIME_FORMAT = "TimeFormat";
        public const string CFG_OWN_TIME_FORMAT = "OwnTimeFormat";

        /// <summary>The severity or category value that selects every message.</summary>
        public const string CONFIG_VALUE_ALL = "All";

        /// <summary>The message handlers InstallMessageHandler installed, the latest on top.</summary>
        protected static readonly Stack<InstallMessageHandlerHelper> s_installedMessageHandlers = new Stack<InstallMessageHandlerHelper>();

        public abstract ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions { get; }

        public abstract ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action);

        public abstract void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context);

        public abstract ICollection<IMessage> ValidateConfiguration(ITestAction action);

        /// <summary>
        /// The time as the format asks: the DateTime itself, an IEC DT/TOD literal, or text in the own .NET format.
        /// </summary>
        public static object ConvertDateTime(IConverterToIEC2 converter, DateTime time, DateTimeFormat format, string stOwnFormat)
        {
            switch (format)
            {
                case DateTimeFormat.dotNetDateTime:
                    return time;
                case DateTimeFormat.IECDateAndTime:
                    return converter.GetLiteralText(time, TypeClass.DateAndTime);
                case DateTimeFormat.IECTimeOfDay:
                    return converter.GetLiteralText(time.TimeOfDay, TypeClass.TimeOfDay);
                default:
                    return time.ToString(stOwnFormat, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The duration as the format asks: the TimeSpan itself, an IEC TIME/LTIME literal, or text in the own .NET format.
        /// </summary>
        public static object ConvertTimeSpan(IConverterToIEC2 converter, TimeSpan span, TimeSpanFormat format, string stOwnFormat)
        {
            switch (format)
            {
                case TimeSpanFormat.dotNetTimeSpan:
                    return span;
                case TimeSpanFormat.IECTime:
                    return converter.GetLiteralText(span, TypeClass.Time);
                case TimeSpanFormat.IECLTime:
                    return converter.GetLiteralText(span, TypeClass.LTime);
                default:
                    return span.ToString(stOwnFormat, CultureInfo.InvariantCulture);
            }
        }
    }
}
