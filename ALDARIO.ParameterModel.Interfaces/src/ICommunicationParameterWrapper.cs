// Missing vendor code (ALDARIO.ParameterModel.Interfaces), written for part 149: a device parameter as the communication reads and writes it.
namespace ALDARIO.ParameterModel.Interfaces
{
    /// <summary>
    /// A device parameter wrapped for reading and writing it over the communication; no part of
    /// this build calls a member of it.
    /// </summary>
    public interface ICommunicationParameterWrapper
    {
    }
}
