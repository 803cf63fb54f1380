/*
 * Describes counter settings: mode, external trigger flags, linked free encoder axis, and filter
 * level with its range. The second interface adds channel updates and visibility.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
	public interface IHighSpeedCounter
	{
		CounterModeType CounterMode { get; set; }
		bool ExternalTriggerEanbled { get; set; }
		IFreeEncoderAxisConfig FreeEncoderAxis { get; }

		string ExternalTriggerEnabledDesc { get; }
		bool SupportExternalTrigger { get; }

        ushort[] EncoderFilterLevelRange { get; }
        ushort PulseEncoderFilterLevel { get; set; }
    }

    public interface IHighSpeedCounter2 : IHighSpeedCounter
    {
        void UpdateChannels();
        bool IsVisible();
    }
}
