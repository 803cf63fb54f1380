/*
 * Declares the encoder settings for a motor record; increments per revolution and absolute period
 * count are optional because they are nullable.
 */
namespace ALDARIO.Combivis.StartUpSequence
{
    public interface IEncoderMotorData
    {
        int EncoderType { get; set; }

        int SystemOffset { get; set; }

        int? IncrementsPerRevolution { get; set; }

        int? AbsPeriodsNumber { get; set; }
    }
}
