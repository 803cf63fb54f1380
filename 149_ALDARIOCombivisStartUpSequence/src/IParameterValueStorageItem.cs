/*
 * Read-only triple of address, sub-index and integer value for one stored parameter.
 */
namespace ALDARIO.Combivis.StartUpSequence
{
    public interface IParameterValueStorageItem
    {
        int Address { get; }

        int SubIndex { get; }

        int Value { get; }
    }
}
