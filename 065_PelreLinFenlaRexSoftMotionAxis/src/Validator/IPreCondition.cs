/*
 * Identifies a prerequisite parameter by CoE index and subindex or by parameter id and name, with
 * an expression and a drive-object flag.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    public interface IPreCondition
    {
        string PreIndex { get; }
        string PreSubIndex { get; }
        string PreParameterId { get; }
        string PreParameterName { get; }
        string Expression { get; }
        bool IsDriveObject { get; }
    }
}
