// Stand-in of the host (IDE core) type IConverterFactory : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>
    /// A converter plug-in of the PROFINET device import (found by its [TypeGuid]): gives the
    /// converters that turn the GSDML description of a submodule into device files.
    /// </summary>
    public interface IConverterFactory
    {
        ISubmoduleConverter GetSubmoduleConverter();

        ISafeSubmoduleConverter GetSafeSubmoduleConverter();
    }
}
