/*
 * Static helpers around online variable references of a running application, addressed as drive
 * instance path, a dot and the variable name. CreateWatches returns watches kept for monitoring,
 * while WriteValue uses a short-lived watch to write one value. The other helpers release, suspend
 * or resume groups of watches and format watched values for display.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Sdk.Online
{
    internal static class OnlineVarWatcher
    {
        /// <summary>
        /// Create OnlineVarRefs to given variables of the application gdApp.
        /// </summary>
        /// <param name="vars">List of variables names and their subscriber functions.</param>
        /// <param name="appGuid">Application Guid.</param>
        /// <param name="stDriveInstPath">Path to Drive instance.</param>
        /// <remarks>The values will be regularly updated if the application is in monitoring mode (MessageService is signalling the reader)</remarks>
        public static IList<IOnlineVarRef> CreateWatches(IEnumerable<Tuple<string, OnlineVarRefEventHandler>> vars, Guid appGuid, string stDriveInstPath)
        {
            var watches = new List<IOnlineVarRef>();
            // An empty application Guid yields an empty list without touching vars.
            if (appGuid == Guid.Empty) return watches;

            // Create OnlineVarRefs
            foreach (var var in vars)
            {
                // Any exception, including one thrown by the subscriber's initial call, is
                // swallowed and the loop moves on. If the initial call throws, the watch is
                // already subscribed and in the list.
                try
                {
                    var varRef = SystemInstances.LanguageModelMgr.GetVarReference(appGuid, stDriveInstPath + "." + var.Item1);
                    IOnlineVarRef watch = SystemInstances.OnlineMgr.CreateWatch(varRef);
                    watch.Changed += var.Item2;
                    watches.Add(watch);
                    // The subscriber is called once directly with the new watch, giving it an
                    // initial update independent of Changed events.
                    var.Item2(watch);       // Initial update
                }
                catch
                { }
            }
            return watches;
        }

        public static bool WriteValue(string var, Guid gdApp, string stDriveInstPath, object o)
        {
            IOnlineVarRef watch = null;
            // Any exception in these steps makes the method return false. The finally block runs
            // after either outcome, including the return true, and releases the temporary watch.
            try
            {
                var varRef = SystemInstances.LanguageModelMgr.GetVarReference(gdApp, stDriveInstPath + "." + var);
                watch = SystemInstances.OnlineMgr.CreateWatch(varRef);
                watch.PreparedValue = o;
                IOnlineApplication app = SystemInstances.OnlineMgr.GetApplication(gdApp);
                var ovrs = new IOnlineVarRef[] { watch };
                app.WriteVariables(ovrs);
                return true;
            }
            catch { }
            finally
            {
                if (watch != null)
                {
                    try { watch.Release(); }
                    catch { }
                }
            }
            return false;
        }

        /// <summary>
        /// Free resources used by the given variable references.
        /// </summary>
        public static void ReleaseWatches(IEnumerable<IOnlineVarRef> ovrs)
        {
            // There is no exception handling here: a throw from one Release stops the loop and
            // leaves the later references untouched. The same holds for the suspend and resume
            // helpers.
            foreach (var ovr in ovrs)
                ovr.Release();
        }

        /// <summary>
        /// Suspend monitoring given variables.
        /// </summary>
        public static void SuspendWatches(IEnumerable<IOnlineVarRef> ovrs)
        {
            foreach (var ovr in ovrs)
                ovr.SuspendMonitoring();
        }

        /// <summary>
        /// Resume monitoring given variables.
        /// </summary>
        public static void ResumeWatches(IEnumerable<IOnlineVarRef> ovrs)
        {
            foreach (var ovr in ovrs)
                ovr.ResumeMonitoring();
        }

        public static string TranslateCommunicationState(IOnlineVarRef varRef)
        {
            // Any value that is not a boxed ushort, null included, gives an empty string.
            if (!(varRef.Value is ushort))
                return "";

            var sb = new System.Text.StringBuilder();
            ushort val = (ushort)varRef.Value;
            // 65535 is checked first because the later val >= 1000 test would also match it. For
            // example, 85 gives wait for synchronization (85). Values 89, 30 to 79 and 101 to 199
            // fall to the unknown text.
            if (val == 65535)
                sb.Append("not started");
            else if (val >= 0 && val < 10)
                sb.Append("variable initialization");
            else if (val >= 10 && val < 20)
                sb.Append("initialization of base communication");
            else if (val >= 20 && val < 30)
                sb.Append("drive initialization");
            else if (val >= 80 && val < 89)
                sb.Append("wait for synchronization");
            else if (val >= 90 && val < 100)
                sb.Append("initialization done");
            else if (val == 100)
                sb.Append("operational");
            else if (val >= 200 && val <= 210)
                sb.Append("reinitialization of axis");
            else if (val >= 1000)
                sb.Append("error");
            else
                sb.Append("unknown communication state of axis");
            sb.AppendFormat(CultureInfo.InvariantCulture, " ({0})", val);
            return sb.ToString();
        }

        public static string TranslateAxisState(IOnlineVarRef varRef)
        {
            // Type patterns never match null, so a null value falls to <invalid type>. So does any
            // boxed type other than short or string, such as int.
            switch (varRef.Value)
            {
                case short val:
                    switch (val)
                    {
                        case 0: return "power off";
                        case 1: return "errorstop";
                        case 2: return "stopping";
                        case 3: return "standstill";
                        case 4: return "discrete motion";
                        case 5: return "continuous motion";
                        case 6: return "synchronized motion";
                        case 7: return "homing";
                        default:
                            return "<invalid>";

                    }
                case string val:
                    return val;
                default:
                    return "<invalid type>";
            }
        }

        public static string VarRefValToStr(IOnlineVarRef varRef)
        {
            return varRef.Value.ToString();
        }

        public static byte VarRefValToByte(IOnlineVarRef varRef)
        {
            byte v = 0;
            // Returns 0 unless the state is Ok and the text parses as a byte. For example, 300
            // fails the parse and gives 0.
            if (varRef.State == VarRefState.Ok)
                byte.TryParse(varRef.Value.ToString(), out v);

            return v;
        }

        public static double VarRefValToDouble(IOnlineVarRef varRef)
        {
            double v = 0;
            if (varRef.State == VarRefState.Ok)
                double.TryParse(varRef.Value.ToString(), out v);

            return v;
        }

        public static string VarRefValToStrAndHex(IOnlineVarRef varRef)
        {
            // The unboxing cast needs Value to be a boxed uint exactly; any other type throws
            // InvalidCastException. For 255 the result is 255 [16#000000FF].
            return string.Format(CultureInfo.InvariantCulture, "{0} [16#{0:X8}]", (uint)varRef.Value);
        }

        public static Func<IOnlineVarRef, string> StateFilter(Func<IOnlineVarRef, string> h)
        {
            // Wraps a formatter so that any state other than Ok is shown as the state name in
            // angle brackets. h is called only for Ok references.
            return varRef => varRef.State != VarRefState.Ok ? string.Format(CultureInfo.InvariantCulture, "<{0}>", varRef.State) : h(varRef);
        }
    }
}
