// Written for this build: the half of the partial class HsioConfigParserBase (part 056) that was not shipped.
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    internal abstract partial class HsioConfigParserBase
    {
        /// <summary>
        /// The logical channel types that drive an output pin: pulse and direction of an axis (and the pulse outputs of
        /// axis 1/2, the axis error output, the plain outputs PO0..PO3), compare outputs and their line outputs, the SSI
        /// clock and digital outputs. Every other type reads an input pin (the coincident output of a compare is wired
        /// back to an input of the counter group).
        /// </summary>
        protected const LogicalChannelType OutputChannelTypes = LogicalChannelType.PO_Axis_A | LogicalChannelType.PO_Axis_B
            | LogicalChannelType.AXIS1_PULSE_OUTPUT | LogicalChannelType.AXIS2_PULSE_OUTPUT | LogicalChannelType.PO_ERROR
            | LogicalChannelType.PO0 | LogicalChannelType.PO1 | LogicalChannelType.PO2 | LogicalChannelType.PO3
            | LogicalChannelType.Compare | LogicalChannelType.LineA | LogicalChannelType.LineB
            | LogicalChannelType.SSI_Clock | LogicalChannelType.SsiClkSlaver | LogicalChannelType.DigitalOutput;

        /// <summary>
        /// Whether a logical channel of that type sits on an output pin or an input pin (None for no type).
        /// </summary>
        public virtual IOType GetIOType(LogicalChannelType type)
        {
            if (type == LogicalChannelType.None)
                return IOType.None;
            return (type & OutputChannelTypes) != 0 ? IOType.Output : IOType.Input;
        }
    }
}
