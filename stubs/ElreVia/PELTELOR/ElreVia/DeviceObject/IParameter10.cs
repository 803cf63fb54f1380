// Stand-in of the host (IDE core) type IParameter10: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter10 : IParameter8
    {
        /// <summary>The parameter's type as the device description names it (e.g. "std:UINT", "localTypes:T").</summary>
        string ParamType { get; }

        /// <summary>Gives the parameter another id (the set finds it under the new id).</summary>
        void SetParameterId(long lParameterId);

        /// <summary>The section of its set the parameter was added in; null for a parameter at the top.</summary>
        IParameterSection Section { get; }
    }
}
