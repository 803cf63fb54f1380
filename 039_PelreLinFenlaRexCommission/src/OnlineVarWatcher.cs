/*
 * Writes and watches online variables of a running application through the online manager,
 * addressing each variable by an application GUID plus the dotted path "instance path.variable
 * name". GetInstance hands out one shared instance to every caller. The write methods create
 * temporary watches, set their prepared values, send them with the application's WriteVariables,
 * and release them in a finally block; they return true only when the write call completes.
 * CreateWatches instead returns long-lived watches, which the caller ends with ReleaseWatches or
 * pauses with SuspendWatches and ResumeWatches. WriteValuesWithConfirmation pairs a write with a
 * watch on another variable and waits in the background until a predicate on that variable holds.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.FenlaRex.Commission
{
    internal class OnlineVarWatcher
    {
        /// <summary>
        /// Created on the first GetInstance call and never reset; the private constructor leaves
        /// GetInstance as the only way to get an instance.
        /// </summary>
        private static OnlineVarWatcher _instance;
        private ILogWrapper _logger;
        /// <summary>
        /// Milliseconds added to the caller's timeout in WaitForCompleteAsync, so a timeout of 5000
        /// waits up to 5060 ms for the confirming change.
        /// </summary>
        private const int ADDITIONAL_TIME_TO_WAIT = 60;

        private OnlineVarWatcher() { }

        public static OnlineVarWatcher GetInstance()
        {
            if (_instance == null)
            {
                _instance = new OnlineVarWatcher();
            }

            return _instance;
        }
        /// <summary>
        /// Read from APEnvironment.LogWrapper on first use and cached in _logger after that.
        /// </summary>
        private ILogWrapper Logger
        {
            get
            {
                if (_logger == null)
                {
                    _logger = APEnvironment.LogWrapper;
                }

                return _logger;
            }
        }

        /// <summary>
        /// Builds one watch per entry at the path "stDriveInstPath.key", so "Drive1" and "Speed"
        /// give "Drive1.Speed". A non-null handler is subscribed to Changed and also called once
        /// right away, so the caller loads the current value. An entry whose lookup or watch
        /// creation throws is logged and left out, so the result can be shorter than vars. An empty
        /// appGuid returns an empty list at once. The returned watches stay active until passed to
        /// ReleaseWatches.
        /// </summary>
        public IList<IOnlineVarRef> CreateWatches(IDictionary<string, OnlineVarRefEventHandler> vars,Guid appGuid, string stDriveInstPath)
        {
            List<IOnlineVarRef> newOvrs = new List<IOnlineVarRef>();

            if (appGuid == Guid.Empty)
            {
                return newOvrs;
            }
            
            foreach (var item in vars)
            {
                try {
                    // Creating variable reference
                    IVarRef varReference = SystemInstances.LanguageModelMgr.GetVarReference(appGuid, $"{stDriveInstPath}.{item.Key}");
                    // Create Online watch for variable changes
                    IOnlineVarRef ovr = SystemInstances.OnlineMgr.CreateWatch(varReference);
                    // For the drive instance use event handler loading the paramet
                    if (item.Value != null)
                    {
                        ovr.Changed += item.Value;
                    }
                    // Added before the initial handler call, so if that handler throws, the watch
                    // is still returned and only the exception is logged.
                    newOvrs.Add(ovr);

                    // Load the initial variable value
                    item.Value?.Invoke(ovr);
                }
                catch (Exception e)
                {
                    Logger.Error("CreateWatches", e.Message);
                }
            }
            
            return newOvrs;
        }

        /// <summary>
        /// Any exception, a lost device connection included, is logged and turned into false. This
        /// differs from the other write methods, which rethrow DeviceNotConnectedException.
        /// </summary>
        public bool WriteValue(IOnlineVarParameter var)
        {
            IOnlineVarRef ovr = null;
            try
            {
                // Sending prepared values in a driveset update motion
                IVarRef varReference = SystemInstances.LanguageModelMgr.GetVarReference(var.AppGuid, $"{var.InstancePath}.{var.VarName}");
                ovr = SystemInstances.OnlineMgr.CreateWatch(varReference);
                ovr.PreparedValue = var.Value;

                // Get the app
                IOnlineApplication app = SystemInstances.OnlineMgr.GetApplication(var.AppGuid);

                // Write the variant values
                IOnlineVarRef[] ovrs = new IOnlineVarRef[] { ovr };
                app.WriteVariables(ovrs);
                return true;
            }
            catch (Exception e)
            {

                Logger.Error(this.ToTypeFullName(), e.Message);
            }
            finally
            {
                // The watch exists only to carry the prepared value, so it is released whether the
                // write succeeded or threw; ovr is still null if the lookup or CreateWatch failed.
                ovr?.Release();
            }
            return false;
        }

        /// <summary>
        /// Performs the same single write, addressed by a separate GUID, instance path and name. A
        /// DeviceNotConnectedException is logged and rethrown, and the finally block still releases
        /// the watch before the exception leaves.
        /// </summary>
        public bool WriteValue(string var,Guid appGuid, string stDriveInstPath,object o)
        {
            IOnlineVarRef ovr = null;
            try
            {
                // Sending prepared values in a driveset update motion
                IVarRef varReference = SystemInstances.LanguageModelMgr.GetVarReference(appGuid, $"{stDriveInstPath}.{var}");
                ovr = SystemInstances.OnlineMgr.CreateWatch(varReference);
                ovr.PreparedValue = o;

                // Get the app
                IOnlineApplication app = SystemInstances.OnlineMgr.GetApplication(appGuid);

                // Write the variant values
                IOnlineVarRef[] ovrs = new IOnlineVarRef[] { ovr };
                app.WriteVariables(ovrs);
                return true;
            }
            catch (DeviceNotConnectedException dcne)
            {
                Logger.Error(this.ToTypeFullName(), dcne.Message);
                throw;
            }
            catch (Exception e)
            {
                
                Logger.Error(this.ToTypeFullName(), e.Message);
            }
            finally
            {
                ovr?.Release();
            }
            return false;
        }

        /// <summary>
        /// Groups the parameters by the application object returned for their AppGuid, so each
        /// application gets one WriteVariables call. For example, two parameters for app A and one
        /// for app B lead to two calls, carrying two refs and one ref. All values are prepared
        /// before any write, so a failure while preparing sends nothing. A failure in a later
        /// application's write leaves the earlier applications already written.
        /// </summary>
        public bool WriteValues(IList<IOnlineVarParameter> vars)
        {
            Dictionary<IOnlineApplication, IList<IOnlineVarRef>> ovrs = new Dictionary<IOnlineApplication, IList<IOnlineVarRef>>();
            try
            {
                foreach (var var in vars)
                {
                    IList<IOnlineVarRef> apps = null;

                    // Get the app
                    IOnlineApplication app = SystemInstances.OnlineMgr.GetApplication(var.AppGuid);
                    if (ovrs.ContainsKey(app))
                    {
                        // Get all of the prepare values for a given app
                        apps = ovrs[app];
                    }
                    else
                    {
                        // Create a list if watches if this is the first watch for an app
                        apps = new List<IOnlineVarRef>();
                        ovrs[app] = apps;
                    }
                    // Sending prepared values in a driveset update motion
                    IVarRef varReference = SystemInstances.LanguageModelMgr.GetVarReference(var.AppGuid, $"{var.InstancePath}.{var.VarName}");
                    IOnlineVarRef ovr = SystemInstances.OnlineMgr.CreateWatch(varReference);
                    ovr.PreparedValue = var.Value;
                    apps.Add(ovr);
                }

                // Write all the variables for each app
                foreach (var item in ovrs)
                {
                    item.Key.WriteVariables(item.Value.ToArray());
                }
                return true;
            }
            catch (DeviceNotConnectedException dce)
            {
                Logger.Error(this.ToTypeFullName(), dce.Message);
                throw;
            }
            catch (Exception e)
            {
                Logger.Error(this.ToTypeFullName(), e.Message);
            }
            finally
            {
                foreach (var item in ovrs)
                {
                    // Releases every watch gathered so far, including those of a group whose write
                    // never ran.
                    ReleaseWatches(item.Value);
                }
            }
            return false;
        }

        /// <summary>
        /// Writes several variables of one instance in a single WriteVariables call. An empty vars
        /// dictionary still sends an empty array and returns true.
        /// </summary>
        public bool WriteValues(Guid appGuid, string stDriveInstPath, IDictionary<string, object> vars)
        {
            List<IOnlineVarRef> ovrs = new List<IOnlineVarRef>();
            try
            {
                // Get the app
                IOnlineApplication app = SystemInstances.OnlineMgr.GetApplication(appGuid);
                
                foreach (var var in vars)
                {
                    // Sending prepared values in a driveset update motion
                    IVarRef varReference = SystemInstances.LanguageModelMgr.GetVarReference(appGuid, $"{stDriveInstPath}.{var.Key}");
                    IOnlineVarRef ovr = SystemInstances.OnlineMgr.CreateWatch(varReference);
                    ovr.PreparedValue = var.Value;
                    ovrs.Add(ovr);
                }
                
                app.WriteVariables(ovrs.ToArray());
                return true;
            }
            catch (DeviceNotConnectedException dce)
            {
                Logger.Error(this.ToTypeFullName(), dce.Message);
                throw;
            }
            catch (Exception e)
            {
                Logger.Error(this.ToTypeFullName(), e.Message);
            }
            finally
            {
                ReleaseWatches(ovrs);
            }
            return false;
        }

        /// <summary>
        /// Starts watching monitorVar before writing vars, so the change caused by the write
        /// reaches the watch's handler. The background wait starts only when both steps succeed.
        /// Null is returned if monitoring could not be set up. If WriteValues returns false, or
        /// throws a DeviceNotConnectedException that is caught here and logged at Info level, the
        /// tuple is still returned but no wait is started.
        /// </summary>
        public Tuple<ManualResetEvent, IOnlineVarRef> WriteValuesWithConfirmation(
            IList<IOnlineVarParameter> vars,
            IOnlineVarParameter monitorVar,
            Func<IOnlineVarRef, bool> valPredictor,
            Action<IOnlineVarRef> acceptAction,
            int timeout)
        {
            Tuple<ManualResetEvent, IOnlineVarRef> valChangeEventRefTuple = null;
            try
            {
                valChangeEventRefTuple = InitMonitorVarChange(monitorVar.AppGuid, monitorVar.InstancePath, monitorVar.VarName, valPredictor);

                if(valChangeEventRefTuple != null  && WriteValues(vars))
                {
                    // Not awaited: this method returns while the task is still waiting.
                    WaitForCompleteAsync(valChangeEventRefTuple.Item1, valChangeEventRefTuple.Item2, acceptAction, timeout);
                }
            }
            catch (Exception e)
            {
                string variables = $"{monitorVar.AppGuid}.{monitorVar.InstancePath}.{monitorVar.VarName}\n";
                Logger.Info(this.ToTypeFullName(), string.Format(CultureInfo.InvariantCulture,
                        "Exception while waiting for variable value change: {0}\n{1}", e.Message, variables));
            }

            return valChangeEventRefTuple;
        }

        /// <summary>
        /// Runs the blocking wait on a thread-pool thread. On success, acceptAction receives the
        /// monitored watch and the event is disposed. On timeout, acceptAction is skipped and the
        /// event is left open. In both cases the watch handed to the caller is released here once
        /// the wait ends.
        /// </summary>
        private async Task WaitForCompleteAsync(WaitHandle valChangeEvent, IOnlineVarRef onlineVarRef,
            Action<IOnlineVarRef> acceptAction, int timeout)
        {
            await Task.Run(() =>
            {
                // A closed handle means the event has already been disposed, so there is nothing
                // to wait on.
                if (valChangeEvent == null || valChangeEvent.SafeWaitHandle.IsClosed)
                {
                    return;
                }
                // Waiting for the timeout plus additional time for variable change response
                if (WaitHandle.WaitAll(new WaitHandle[] { valChangeEvent }, timeout + ADDITIONAL_TIME_TO_WAIT))
                {
                    acceptAction?.Invoke(onlineVarRef);
                    // manual reset event is no more needed
                    valChangeEvent.Dispose();
                }
                onlineVarRef.Release();
            })
            .ConfigureAwait (false);
        }

        /// <summary>
        /// Subscribes a handler that sets the event once predict returns true for a value in Ok
        /// state. Because it is a manual-reset event, it stays set, so a waiter that starts later
        /// still sees it. On failure the event and watch are cleaned up, the error is logged, and
        /// null is returned.
        /// </summary>
        private Tuple<ManualResetEvent, IOnlineVarRef> InitMonitorVarChange(Guid appGuid, string stDriveInstPath, string var, Func<IOnlineVarRef, bool> predict)
        {
            ManualResetEvent valChangedEvent = new ManualResetEvent(false);
            IOnlineVarRef ovr = null;
            StringBuilder sb = new StringBuilder();
            try
            {
                // Create a watch for this variable.
                IVarRef varReference = SystemInstances.LanguageModelMgr.GetVarReference(appGuid, $"{stDriveInstPath }.{var}");
                ovr = SystemInstances.OnlineMgr.CreateWatch(varReference);

                Action<IOnlineVarRef> myEventHandlerAfterSetPoint = (IOnlineVarRef varRef) =>
                {
                    // Compares by reference against the captured watch, ignoring changes raised
                    // for other refs; ovr is assigned before the subscription, so the closure sees
                    // that watch.
                    if (varRef == ovr)
                    {
                        if (varRef.State == VarRefState.Ok) // the stand-in's spelling of the state (Accessible: the value is current)
                        {
                            var res = predict(varRef);
                            if (res)
                            {
                                valChangedEvent.Set();
                            }
                        }
                    }
                };
                ovr.Changed += new OnlineVarRefEventHandler(myEventHandlerAfterSetPoint);

                return new Tuple<ManualResetEvent, IOnlineVarRef>(valChangedEvent, ovr);
            }
            catch (Exception e)
            {
                valChangedEvent?.Dispose();
                ovr?.Release();
                Logger.Error(this.ToTypeFullName(), string.Format(CultureInfo.InvariantCulture,
                        "Exception while preparing for monitor on-line var: {0}\n{1}", e.Message, sb));
            }
            return null;
        }

        /// <summary>
        /// Ends watches obtained from CreateWatches; a null sequence throws from the foreach.
        /// </summary>
        public void ReleaseWatches(IEnumerable<IOnlineVarRef> ovrs)
        {
            foreach (var ovr in ovrs)
            {
                ovr.Release();
            }
        }

        /// <summary>
        /// Pauses monitoring on each watch without releasing it; ResumeWatches restarts monitoring
        /// on the same refs.
        /// </summary>
        public void SuspendWatches(IEnumerable<IOnlineVarRef> ovrs)
        {
            foreach (var ovr in ovrs)
            {
                ovr.SuspendMonitoring();
            }
        }

        public void ResumeWatches(IEnumerable<IOnlineVarRef> ovrs)
        {
            foreach (var ovr in ovrs)
            {
                ovr.ResumeMonitoring();
            }
        }
    }
}
