/*
 * Acknowledges the diagnosis messages of a device or connector named by a path in a test action.
 * It resolves the path to an object and takes the online device of that device, or of the
 * connector's host. It then finds the acknowledge parameter in the object's own parameter set and
 * sets it to true through a watch and the online device's matching prepared variable reference. A
 * missing piece along this path raises TestPreconditionsException, with the path in its message.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Diagnostics;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
	using Util = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util; // this build: the host's namespace PELTELOR.ElreVia.Util hides the type otherwise
    /// <summary>A TestCaseExecutor to acknowledge the diagnosis messages of a device or connector</summary>
    internal class AcknowledgeDiagMessagesExecutor : AbstractTestCaseExecutor
    {
        /// <summary>
        /// The action's stored data is read first; its DeviceName is the path resolved below, and
        /// it is repeated in every error message.
        /// </summary>
        internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs,
            ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            AcknowledgeDiagMessageModel actionData = new AcknowledgeDiagMessageModel();
            actionData.Load(new TestCaseData(action, inputArgs));

            string stModel = actionData.DeviceName;
            IObject deviceOrConn = Util.GetDeviceOrConnectorFromPath(stModel);
            if (deviceOrConn == null)
            {
                throw new TestPreconditionsException(string.Format(
                    "Device or connector '{0}' not found!", stModel));
            }

            // A connector is replaced by its host device here; the online device below is taken from
            // the host, while the parameter set is still taken from the original object.
            IDeviceObject device;
            if (deviceOrConn is DeviceObject.IDeviceObject)
            {
                device = deviceOrConn as DeviceObject.IDeviceObject;
                Debug.Assert(device != null);
            }
            else
            {
                IConnector3 connectorCast = deviceOrConn as DeviceObject.IConnector3;
                if (!(deviceOrConn is DeviceObject.IConnector3))
                {
                    throw new TestPreconditionsException(string.Format(
                        "Connector '{0}' does not implement IConnector3!", stModel));
                }

                device = connectorCast.GetHost();
                if (device ==null)
                {
                    throw new TestPreconditionsException(string.Format(
                        "Could not get host device object for Connector at '{0}'", 
                        stModel));
                }
            }

            // The meta object supplies the GUID used to look up the online device, so a device
            // without one cannot go further.
            if (device.MetaObject == null)
            {
                throw new TestPreconditionsException(string.Format(
                    "Could not get meta object for device host of '{0}'", 
                    stModel));
            }

            // Looked up by the GUID of the host device, so a connector path uses the online
            // device of its host.
            IOnlineDevice2 online = APEnvironment.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid) 
                as IOnlineDevice2;
            if (online == null)
            {
                throw new TestPreconditionsException(string.Format(
                    "Could not get IOnlineDevice2 for object '{0}'", stModel));
            }

            // Inside this block, exceptions of type TestManagerException pass through unchanged.
            // Any other exception, for example one thrown by the online write, becomes a
            // TestFailedException that carries its message and the original exception.
            try
            {
                IParameterSet parameterSet;
                if (deviceOrConn is IDeviceObject)
                {
                    parameterSet = (deviceOrConn as IDeviceObject).DeviceParameterSet;
                }
                else if (deviceOrConn is IConnector)
                {
                    parameterSet = (deviceOrConn as IConnector).HostParameterSet;
                }
                else
                {
                    throw new TestPreconditionsException(string.Format(
                        "Object at '{0}' is neither IDeviceObject nor IConnector!", stModel));
                }

                // A device supplies its own parameter set and a connector supplies its host
                // parameter set. In either case an object without a set cannot be acknowledged.
                if (parameterSet == null)
                {
                    throw new TestPreconditionsException(string.Format(
                        "Object at '{0}' has no parameter set!", stModel));
                }

                IParameter2 paramAck = null;
                // Only the first parameter of type IParameter2 with DiagType.Acknowledge is used.
                // Any later ones are ignored.
                foreach (var param in parameterSet)
                {
                    var myParam = param as IParameter2;
                    if (myParam != null && myParam.DiagType == DiagType.Acknowledge)
                    {
                        paramAck = myParam;
                        break;
                    }
                }

                if (paramAck == null)
                {
                    throw new TestPreconditionsException(string.Format(
                        "Object at '{0}' has no parameter of DiagType.Acknowledge", stModel));
                }

                IOnlineVarRef watch;
                // A watch is needed because its Expression is the key used to find the prepared
                // variable reference on the online device.
                if (paramAck is IDataElement2 
                    && (paramAck as IDataElement2).CanWatch)
                {
                    watch = (paramAck as IDataElement2).CreateWatch();
                    if (watch == null)
                    {
                        throw new TestPreconditionsException(string.Format(
                            "Could not create watch for object at '{0}'", stModel));
                    }
                }
                else
                {
                    throw new TestPreconditionsException(string.Format(
                        "Acknowledge parameter for '{0}' cannot be watched!", stModel));
                }

                try
                {
                    // Setting the prepared value alone writes nothing. The value is sent only when
                    // a prepared reference with an equal expression exists. If none matches, the
                    // loop ends without writing and without an error.
                    watch.PreparedValue = true;

                    // find a corresponding prepared var ref
                    foreach (var preparedVarRef in online.PreparedVarRefs)
                    {
                        if (preparedVarRef.Expression.Equals(watch.Expression))
                        {
                            online.WriteVariables(new[] { preparedVarRef });
                            break;
                        }
                    }
                }
                finally
                {
                    // The watch is released even when the write throws.
                    watch.Release();
                }
            }
            catch (TestManagerException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TestFailedException(ex.Message, ex);
            }
        }
    }
}
