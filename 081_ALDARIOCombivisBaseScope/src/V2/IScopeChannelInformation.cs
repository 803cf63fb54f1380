using System.Collections.Generic;
using System.Drawing;
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.Base.Scope.V2
{
    /// <summary>
    /// Per-channel recording and display settings together with the recorded points.
    /// </summary>
    public interface IScopeChannelInformation
    {
        IKEBDeviceParameter Parameter { get; }

        /// <summary>
        /// Together with ConfigId, says which device and configuration the channel is read from.
        /// </summary>
        int DeviceReference { get; }
        int ConfigId { get; }

        /// <summary>
        /// Index the signal is located from start bit of the communication message channel.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// For ucoms mapping only used for caris subobject index.
        /// Subindex of Caris is also set with this property.
        /// </summary>
        int SubIndex { get; }

        /// <summary>
        /// Colour in which the channel's curve is drawn.
        /// </summary>
        Color Colour { get; }

        bool IsVisible { get; }
        bool UseFastScopeMode { get; }

        /// <summary>
        /// Raw samples ordered by their time offset from the trigger.
        /// </summary>
        IReadOnlyList<IScopeDataPoint> DataPoints { get; }

        // For scaling the Y axis
        int ValueAt100Percent { get; }
        /// <summary>
        /// Raw value drawn at 0 percent; with ValueAt100Percent it maps raw values onto the Y axis.
        /// </summary>
        int ValueAt0Percent { get; }

        /// <summary>
        /// When true, the Y axis range is taken from the data instead of the fixed percentages.
        /// </summary>
        bool AutoScale { get; }
    }
}
