// Written for this build: part of 116's own code that was not shipped: the compare's provider of an object with a file limit.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare
{
    /// <summary>Reads and writes the file limit of the object it compares.</summary>
    internal interface IFileLimitDiffGenericContentProvider
    {
        IFileLimit GetFileLimit(IObject modifiableObject);

        void SetFileLimit(IObject modifiableObject, IFileLimit fileLimit);
    }
}
