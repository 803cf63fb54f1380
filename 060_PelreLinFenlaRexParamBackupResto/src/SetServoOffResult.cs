namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using PelreLin.FenlaRex.ControlLib;

  /// <summary>
  /// Success is 0 and has no description, since it never appears as an error.
  /// </summary>
  internal enum SetServoOffResult
  {
    /// <summary>
    /// Servo-off successfully.
    /// </summary>
    Success,

    /// <summary>
    /// EtherCAT master not found or EtherCAT master is not connected to a node of the project.
    /// </summary>
    [LocalizedDescription("ERROR_ECAT_MASTER_MISSING", typeof(Resources))]
    EtherCATMasterMissing,

    /// <summary>
    /// EtherCAT master is current not activated.
    /// </summary>
    [LocalizedDescription("ERROR_ECAT_MASTER_INACTIVE", typeof(Resources))]
    EtherCATMasterInactive,

    /// <summary>
    /// The slave can't be found.
    /// </summary>
    [LocalizedDescription("ERROR_ECAT_SLAVE_MISSING", typeof(Resources))]
    EtherCATSlaveMissing,

    /// <summary>
    /// Failure when the slave exists but its address could not be resolved.
    /// </summary>
    [LocalizedDescription("ERROR_ECAT_SLAVE_ADDRESS_NOT_FOUND", typeof(Resources))]
    EtherCATSlaveAddressNotFound,

    /// <summary>
    /// The RxPDO for checking Servo-Off status is invalid.
    /// </summary>
    [LocalizedDescription("ERROR_ECAT_SLAVE_SERVO_OFF_RXPDO_INVALID", typeof(Resources))]
    EtherCATSlaveRxPDOInvalid,

    /// <summary>
    /// Failed to read the Servo-Off status.
    /// </summary>
    [LocalizedDescription("ERROR_GET_SERVO_OFF_STATUS_FAILED", typeof(Resources))]
    EtherCATSlaveServoOffFailed,
  }
}
