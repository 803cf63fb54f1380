using System;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// 调试状态
    /// </summary>
    internal class CommissionStatus
    {
        /// <summary>
        /// 指令执行中
        /// </summary>
        public bool? CmdExecuting { get; set; }

        /// <summary>
        /// 可进行调试
        /// </summary>
        public bool? CalibrationEnabled { get; set; }

        /// <summary>
        /// 外部供电错误
        /// </summary>
        public bool? ExternalPowerError { get; set; }

        /// <summary>
        /// 硬件错误
        /// </summary>
        public bool? HardwareError { get; set; }

        /// <summary>
        /// 驱动板卡错误
        /// </summary>
        public bool? DriverBoardError { get; set; }

        /// <summary>
        /// 模块错误
        /// </summary>
        public bool? ModuleError { get; set; }

        /// <summary>
        /// 无负载运行
        /// </summary>
        public bool? NoLoad { get; set; }

        /// <summary>
        /// 稳定
        /// </summary>
        public bool? Stable { get; set; }

        /// <summary>
        /// 调试错误
        /// </summary>
        public bool? CalibrationError { get; set; }

        /// <summary>
        /// 超出量程错误
        /// </summary>
        public bool? WeightOutOfRangeError { get; set; }

        /// <summary>
        /// 供电错误
        /// </summary>
        public bool? VoltageError { get; set; }

        /// <summary>
        /// 通信错误
        /// </summary>
        public bool? CommunicationError { get; set; }

        /// <summary>
        /// ADC原始值
        /// </summary>
        public uint? RawData { get; set; }

        /// <summary>
        /// 称重信号值
        /// </summary>
        public double? Weight { get; set; }

        /// <summary>
        /// 去皮信号值
        /// </summary>
        public double? Tare { get; set; }
    }

    /// <summary>
    /// Event data that carries one status snapshot; every field in the snapshot is nullable, so a
    /// null means the value was not read and is not the same as false or zero.
    /// </summary>
    internal class StatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The snapshot is passed by reference, so a handler that changes it changes what other
        /// handlers see.
        /// </summary>
        public CommissionStatus Status { get; set; }
    }
}
