/*
 * Base for the update states: subclasses set State in their constructors and implement Execute,
 * which performs one step and picks the next state through the context.
 */
using PelreLin.FwPkg.Update.Communication;
using log4net;
using PELTELOR.ElreVia.Core;
using System.Reflection;


namespace PelreLin.FwPkg.Update.State
{
    public abstract class StateBase : IState
    {
        public abstract void Execute(IStateContext context, IFirmwareUpdateService service);

        public DeviceState State { get; protected set; }

        public virtual IMessageServiceWithKeys MessageService => APEnvironment.MessageService;

        protected StateBase()
        {
        }

        /// <summary>
        /// The logger is created in StateBase's static initializer, so every subclass logs under
        /// StateBase's name.
        /// </summary>
        protected static ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
