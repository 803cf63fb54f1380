using System.ComponentModel;

namespace ALDARIO.Combivis.StartUpSequence
{
    /// <summary>
    /// Interface to provide functionality to the <see cref="IStartUpStep_Motor"/>-plugin to handle
    /// multi-axis-stuff (axis index and axis count).
    /// </summary>
    public interface IStartUpStep_InitialSettings : IStartUpStep, INotifyPropertyChanged
    {
        /// <summary>
        /// Axis position and axis count, read by the motor step for multi-axis handling.
        /// </summary>
        int AxisIndex { get; }

        int AxisCount { get; }
    }
}
