using System;
using PELTELOR.ElreVia.Core.Device;
using System.Runtime.Serialization;


namespace PelreLin.FenlaRex.Core.DiaException
{
    /// <summary>
    /// DIASP特有の例外ハンドリングを行うクラス
    /// </summary>

    #region デバイスオブジェクト存在しない例外

    [Serializable()]
    public class DeviceObjectNotExistException : SeltaNixException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="devId"></param>
        /// <param name="rootCause">Root cause for this exception.</param>
        /// <param name="actions">Provides the action that can be taken to avoid this exception.</param>
        public DeviceObjectNotExistException(IDeviceIdentification devId, string rootCause, string actions) :
            base(rootCause, actions)
        {
            // The device identification is stored as given. A null value is not rejected here.
            this.DeviceIdentification = devId;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="devId"></param>
        /// <param name="rootCause">Root cause for this exception.</param>
        /// <param name="actions">Provides the action that can be taken to avoid this exception.</param>
        /// <param name="message">The error message that explains the reason for the exception</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public DeviceObjectNotExistException(IDeviceIdentification devId, string rootCause, string actions,
            string message, Exception innerException) :
            base(rootCause, actions, message, string.Empty, innerException)
        {
            // This overload passes string.Empty as the base constructor's fourth argument. Only
            // the root cause, actions, message and inner exception come from the caller.
            this.DeviceIdentification = devId;
        }

        /// <summary>
        /// Device Identification
        /// </summary>
        public IDeviceIdentification DeviceIdentification { get; private set; }

        /// <summary>
        /// Sets the System.Runtime.Serialization.SerializationInfo with information about the exception.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the base class's data is written to the serialization info.
            base.GetObjectData(info, context);
        }
    }

    #endregion
    #region デバイスオブジェクト未登録例外

    /// <summary>
    /// This is raised for a device that is not registered. DeviceObjectNotExistException is the
    /// separate type for a device object that does not exist, so catch blocks can tell the two
    /// cases apart.
    /// </summary>
    [Serializable()]
    public class DeviceNotRegisteredException : SeltaNixException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="devId"></param>
        /// <param name="rootCause">Root cause for this exception.</param>
        /// <param name="actions">Provides the action that can be taken to avoid this exception.</param>
        public DeviceNotRegisteredException(IDeviceIdentification devId, string rootCause, string actions)
            : base(rootCause, actions)
        {
            // The device identification is kept as passed, including null, so handlers can report
            // which device failed.
            this.DeviceIdentification = devId;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="devId"></param>
        /// <param name="rootCause">Root cause for this exception.</param>
        /// <param name="actions">Provides the action that can be taken to avoid this exception.</param>
        /// <param name="message">The error message that explains the reason for the exception</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public DeviceNotRegisteredException(IDeviceIdentification devId, string rootCause, string actions,
            string message, Exception innerException) :
            base(rootCause, actions, message, string.Empty, innerException)
        {
            // This overload sets the device identification the same way as the two-argument
            // constructor.
            this.DeviceIdentification = devId;
        }

        /// <summary>
        /// Device Identification
        /// </summary>
        public IDeviceIdentification DeviceIdentification { get; private set; }

        /// <summary>
        /// Sets the System.Runtime.Serialization.SerializationInfo with information about the exception.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the base class's data is written to the serialization info.
            base.GetObjectData(info, context);
        }
    }
    #endregion
}
