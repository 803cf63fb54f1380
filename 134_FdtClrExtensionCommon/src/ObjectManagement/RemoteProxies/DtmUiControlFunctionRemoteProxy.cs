/*
 * Extends the remote DTM UI function proxy with the two IDtmUiControlFunction members. Each is
 * forwarded by name as a blocking call to the remote object.
 */
using Fdt.ClrExtension.Common.Messages;
using Fdt.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.Dtm.Ui;

namespace Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class DtmUiControlFunctionRemoteProxy : DtmUiFunctionRemoteProxy, IDtmUiControlFunction
    {
        public DtmUiControlFunctionRemoteProxy(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
            : base(objectReference, managedObjectTable, remoteInvocation)
        {
        }

        #region IDtmUiControlFunction Members
        public object CreateControl()
        {
            // The remote result is requested as IUiControl but returned typed as object.
            return InvokeSynchroneousMethod<IUiControl>("CreateControl");
        }
        public void ControlLoaded()
        {
            InvokeSynchroneousMethodVoid("ControlLoaded");
        }
        #endregion
    }
}
