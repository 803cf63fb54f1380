// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An observation of an IEC expression.</summary>
    public interface IExpressionObservation : IObservationType
    {
        string Expression { get; set; }
    }
}
