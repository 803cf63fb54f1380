using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.TaskConfig;
using CodeBase.Extensions;
using CodeBase.Helper;
using CodeBase.Messages;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Evsatro.Devices.Configurations.Helpers;
using Evsatro.Utilities;

namespace Hadron
{
    /// <summary>
    /// Provides methods for verifying the sizes of memory allocation in the project.
    /// </summary>
    public static partial class RedundantMemoryUtils
    {
        /// <summary>
        /// IEC address input regular expression.
        /// </summary>
        private const string IecAdressInputRegex = "^%IB[0-9]+$";

        /// <summary>
        /// IEC address output regular expression.
        /// </summary>
        private const string IecAdressOutputRegex = "^%QB[0-9]+$";

        /// <summary>
        /// Range input format.
        /// </summary>
        private const string RangeInputFormat = "%I: %IB{0}..%IB{1} - {2}";

        /// <summary>
        /// Range input zero format.
        /// </summary>
        private const string RangeInputZeroFormat = "%I: {0}";

        /// <summary>
        /// Range output format.
        /// </summary>
        private const string RangeOutputFormat = "%Q: %QB{0}..%QB{1} - {2}";

        /// <summary>
        /// Range output zero format.
        /// </summary>
        private const string RangeOutputZeroFormat = "%Q: {0}";

        /// <summary>
        /// Verifies the sizes of memory allocation in the Hadron project.
        /// </summary>
        /// <param name="project">The current project.</param>
        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        public static void VerifyRedundantMemory(PELTELOR.ElreVia.Core.IProject project)
        {
            // The project handle is read once and reused for every lookup, so all queries refer to
            // the same project.
            var projectHandle = project.Handle;
            var redundancyObject = ObjectMgrHelper.FindObject<IRedundancyObject>(projectHandle, red => red != null);
            var secondaryCpuDO = RedundancyHelper.GetSecondaryCpuDeviceObject(projectHandle);

            // Checks if a redundant link and a secondary CPU are configured in the project.
            if (redundancyObject == null || secondaryCpuDO == null)
            {
                // Without both a redundancy object and a secondary CPU there is nothing to
                // synchronize, so no messages are produced at all.
                return;
            }

            // Gets the total memory that was allocated in the redundancy manager for symbolic variables.
            var symbolsSize = GetRedundantMemorySymbolVarsSize(project, redundancyObject);

            // These stay zero when no matching area exists, which produces the "%I: 0" or "%Q: 0"
            // zero-format messages further down.
            long inputSize = 0, inputStart = 0, outputSize = 0, outputStart = 0;
            var regexInput = new Regex(IecAdressInputRegex, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            var regexOutput = new Regex(IecAdressOutputRegex, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Pulls the first run of digits from a start address, so "%IB12" yields 12.
            var regexNumber = new Regex("[0-9]+", RegexOptions.Compiled);
            // If several areas match the same pattern, the last one wins, because each match
            // overwrites the earlier size and start.
            foreach (var redundantArea in redundancyObject.RedundantAreas)
            {
                if (regexInput.IsMatch(redundantArea.Start))
                {
                    inputSize = redundantArea.Size;
                    // The regex match has already guaranteed a digit run, so Parse only fails on
                    // numbers beyond the long range.
                    inputStart = long.Parse(regexNumber.Match(redundantArea.Start).Value, CultureInfo.InvariantCulture);
                }

                if (regexOutput.IsMatch(redundantArea.Start))
                {
                    outputSize = redundantArea.Size;
                    outputStart = long.Parse(regexNumber.Match(redundantArea.Start).Value, CultureInfo.InvariantCulture);
                }
            }

            // Gets the configured size of the events queue in the secondary CPU.
            var memoryQueueEventsSize = GetRedundantMemoryEventsQueueAreaSize(projectHandle);

            // Example: 1000 symbol bytes + 16 input + 8 output + 256 queue gives 1280 bytes kept
            // in sync.
            var totalRedundantMemoryAreaBytes = symbolsSize + inputSize + outputSize + memoryQueueEventsSize;
            // The refresh time is computed from the same total that is checked against the maximum
            // size, so both checks agree on what is counted.
            var refreshTime = GetRedundancyOverheadTime(secondaryCpuDO, totalRedundantMemoryAreaBytes);

            // For each error or warning generates a message. The ELREVIA message API does not support warnings.
            var messages = new List<string>();
            // Informational lines and errors are collected separately so that all information is
            // emitted before any error.
            var errorMessages = new List<string>();

            // Checks if the requested refresh time of the Redundancy Manager is compatible with the watchdog.
            var timeToCompare = GetWatchDog(projectHandle) / 1000;
            // The watchdog is in microseconds, so dividing by 1000 gives milliseconds. The check
            // is strict, so a watchdog exactly equal to the refresh time reports an error. An
            // invalid watchdog of -1 becomes 0 and also reports an error.
            if (timeToCompare > refreshTime)
            {
                messages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_MaximumOverhead, refreshTime.ToString(CultureInfo.InvariantCulture)));
            }
            else
            {
                // The task name is hard-coded to match the only task that GetWatchDog inspects.
                errorMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_MaximumOverheadError, "MainTask"));
            }

            // Checks if the redundant data object is compatible with the configured Redundancy Variable Maximum Size.
            if (totalRedundantMemoryAreaBytes < GetRedundancyVariableMaximumSize(secondaryCpuDO))
            {
                messages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_TotalUsed, totalRedundantMemoryAreaBytes));
                messages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_SymbolicVariables, symbolsSize));

                // The range is inclusive: a start of 10 with size 4 prints %IB10..%IB13 - 4.
                var input = (inputSize > 0) ? string.Format(CultureInfo.InvariantCulture, RangeInputFormat, inputStart, inputStart + inputSize - 1, inputSize) : string.Format(CultureInfo.InvariantCulture, RangeInputZeroFormat, inputSize);
                messages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_InputOutputVariables, input));

                var output = (outputSize > 0) ? string.Format(CultureInfo.InvariantCulture, RangeOutputFormat, outputStart, outputStart + outputSize - 1, outputSize) : string.Format(CultureInfo.InvariantCulture, RangeOutputZeroFormat, outputSize);
                messages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_InputOutputVariables, output));
                messages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_EventsQueue, memoryQueueEventsSize));
            }
            else
            {
                // The limit is read again here instead of being cached, so the message shows the
                // same value the comparison used.
                errorMessages.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_ExceededError, GetRedundancyVariableMaximumSize(secondaryCpuDO)));
            }

            foreach (var message in messages)
            {
                // Guid.Empty and -1 attach the message to the project rather than to a particular
                // object or position.
                CompilationMessageStore.AddMessage(new CodeBase.Messages.Message(projectHandle, Guid.Empty, message, Severity.Information, false, -1, 0, 0));
            }

            foreach (var message in errorMessages)
            {
                CompilationMessageStore.AddMessage(new CodeBase.Messages.Message(projectHandle, Guid.Empty, message, Severity.Error, false, -1, 0, 0));
            }
        }

        /// <summary>
        /// Gets the total size in bytes of the primary CPU redundant events queue.
        /// </summary>
        /// <param name="projectHandle">The current project.</param>
        /// <returns>The total size of the redundant events queue.</returns>
        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static long GetRedundantMemoryEventsQueueAreaSize(int projectHandle)
        {
            var primaryCpuDO = RedundancyHelper.GetPrimaryCpuDeviceObject(projectHandle);
            if (primaryCpuDO == null)
            {
                // Without a primary CPU no queue is counted, so the total covers only symbols and
                // I/O.
                return 0;
            }

            var connector = primaryCpuDO.Connectors.GetConnector("Nexto.HX3040");
            // The connector parameter id is taken as it stands. If the connector or parameter is
            // missing, the queue size is 0.
            var connParam = ParameterHelper.GetConnectorParameter(2147483675, connector);
            if (connParam != null && connParam.HasSubElements)
            {
                var de = connParam;
                // Both sub-elements must be present; if only one is configured, nothing is added.
                if (de.SubElements.Contains("EventsQueueCount") && de.SubElements.Contains("EventsQueueSize"))
                {
                    var queueSize = 0;
                    var queueCount = 0;

                    // Reads the queue count and queue size configuration parameters.
                    if (int.TryParse(de.SubElements["EventsQueueSize"].Value, out queueSize) &&
                        int.TryParse(de.SubElements["EventsQueueCount"].Value, out queueCount))
                    {
                        // Example: 64 entries of 32 bytes gives 2048. The multiplication is in
                        // int, so very large settings can overflow before widening to long.
                        return queueSize * queueCount;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Gets the time required for the redundancy to perform refresh of its variables. The value is the division of the computed
        /// time and the configured MS/Byte redundancy overhead value. This return the maximum time that the system can take
        /// to update the redundant variables.
        /// </summary>
        /// <param name="secondaryCpuDeviceObject">The secondary CPU device object.</param>
        /// <param name="totalRedundantMemoryAreaBytes">The total size of the redundant data.</param>
        /// <returns>Time required for the redundancy to perform refresh of its variables.</returns>
        private static decimal GetRedundancyOverheadTime(IDeviceObject secondaryCpuDeviceObject, long totalRedundantMemoryAreaBytes)
        {
            var offsetMaximumRedundancyOverhead = GetOffsetMaximumRedundancyOverhead(secondaryCpuDeviceObject);
            var timePerByteMaximumRedundancyOverhead = GetTimePerByteMaximumRedundancyOverhead(secondaryCpuDeviceObject);
            // The result is offset + bytes × per-byte time, rounded with banker's rounding.
            // Example: with defaults, 14 + 100000 × 0.00006327 = 20.327, which rounds to 20 ms.
            return Math.Round(offsetMaximumRedundancyOverhead + (totalRedundantMemoryAreaBytes * timePerByteMaximumRedundancyOverhead));
        }

        /// <summary>
        /// Gets the MS Offset of the Maximum allowed Redundancy Overhead.
        /// </summary>
        /// <param name="deviceObject">The configured redundancy CPU device object</param>
        /// <returns>The MS Offset of the Maximum allowed Redundancy Overhead.</returns>
        private static int GetOffsetMaximumRedundancyOverhead(IDeviceObject deviceObject)
        {
            var parameter = ParameterHelper.GetParameter(14L, deviceObject, 49168);
            if (parameter != null)
            {
                // The offset uses the parameter's default value, so user edits to this parameter
                // are not seen here.
                return Convert.ToInt32(parameter.DefaultValue, CultureInfo.InvariantCulture);
            }

            // This fallback applies when the device does not expose the parameter.
            return 14;
        }

        /// <summary>
        /// Gets the MS/Byte of the Maximum allowed Redundancy Overhead.
        /// </summary>
        /// <param name="deviceObject">The configured redundancy CPU device object</param>
        /// <returns>MS/Byte of the Maximum allowed Redundancy Overhead.</returns>
        private static decimal GetTimePerByteMaximumRedundancyOverhead(IDeviceObject deviceObject)
        {
            var parameter = ParameterHelper.GetParameter(15L, deviceObject, 49168);
            if (parameter != null)
            {
                // The per-byte time is also taken from the default value, not from the configured
                // value.
                return Convert.ToDecimal(parameter.DefaultValue, CultureInfo.InvariantCulture);
            }

            return 0.00006327m;
        }

        /// <summary>
        /// Gets the total size of bytes of the configured redundancy maximum variable size.
        /// </summary>
        /// <param name="deviceObject">The configured redundancy CPU device object</param>
        /// <returns>Redundancy maximum variable size.</returns>
        private static int GetRedundancyVariableMaximumSize(IDeviceObject deviceObject)
        {
            var parameter = ParameterHelper.GetParameter(16L, deviceObject, 49168);
            if (parameter != null)
            {
                // Unlike the overhead parameters, the limit uses the configured value, so user
                // changes are honoured.
                return Convert.ToInt32(parameter.Value, CultureInfo.InvariantCulture);
            }

            return 786432;
        }

        /// <summary>
        /// Gets the maximum allowed to configure watch dog time in a Watch Time device.
        /// </summary>
        /// <returns>The watch dog value.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static long GetWatchDog(int projectHandle)
        {
            // This returns 0 when no task is named MainTask. If several tasks carry that name, the
            // last one found wins.
            long wathcDog = 0;
            var guids = SystemInstances.ObjectMgr.GetAllObjects(projectHandle);
            foreach (var guid in guids)
            {
                var obj = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guid).Object as ITaskObject;
                // The name comparison is ordinal and case-sensitive.
                if (obj != null && obj.Name.Equals("MainTask"))
                {
                    wathcDog = GetWatchDog(obj);
                }
            }

            return wathcDog;
        }

        /// <summary>
        /// Gets the maximum allowed to configure watch dog time in the task object.
        /// </summary>
        /// <param name="task">The task object.</param>
        /// <returns>The watch dog value.</returns>
        private static long GetWatchDog(ITaskObject task)
        {
            const long invalidValue = -1L;
            var appGuid = SystemInstances.Engine.Projects.GetProjectByHandle(((IObject)task).MetaObject.ProjectHandle).ActiveApplication;
            var expressionInfo = SystemInstances.LanguageModelMgr.GetPrecompileContext(appGuid).GetExpressionInfo(appGuid, task.Watchdog.Time);
            // Only literal watchdog expressions can be evaluated here; constants or other
            // expressions give -1.
            if (expressionInfo == null || !(expressionInfo.Expression is PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression))
            {
                return invalidValue;
            }

            var typeClass = expressionInfo.Type.Class;

            bool isInteger = typeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DINT || typeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.SINT ||
                             typeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.INT || typeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LINT;
            bool isUnsignedInteger = typeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT || typeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USINT || typeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UINT || typeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.ULINT;
            bool isAnyInteger = (isInteger || isUnsignedInteger);

            bool isFloating = typeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LTIME || typeClass == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.TIME;

            // Check if the type of the watch dog is a integer or float or a unsigned integer.
            if (!(expressionInfo.Expression is PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression) || !(isAnyInteger || isFloating))
            {
                return invalidValue;
            }

            // The result is in microseconds. TIME and LTIME literals and values in ms are scaled
            // by 1000; other units are returned as written.
            var watchDoginDobleValue = (expressionInfo.Expression as PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression).LongValue;
            if (isFloating || task.Watchdog.TimeUnit == "ms")
            {
                watchDoginDobleValue *= 1000;
            }

            return watchDoginDobleValue;
        }
    }
}
