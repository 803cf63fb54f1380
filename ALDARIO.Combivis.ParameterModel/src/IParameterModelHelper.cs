// Missing vendor code (ALDARIO.Combivis.ParameterModel), written for part 118: the parameter-model helper.
namespace ALDARIO.Combivis.ParameterModel
{
    /// <summary>
    /// The parameter-model helper component, created by ParameterModelHelperFactory (part 118)
    /// under its type guid. Its callers use no member of it.
    /// </summary>
    public interface IParameterModelHelper
    {
    }
}
