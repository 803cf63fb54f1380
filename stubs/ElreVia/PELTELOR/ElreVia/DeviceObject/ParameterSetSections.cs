// Stand-in of the host (IDE core) type ParameterSetSections: a plain replacement so the parts compile and run; not the real host.
using System.Reflection;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// Adding a parameter in a section, as an extension member: on the interface it would make calls with a null default
    /// value ambiguous. The set's own AddParameter(..., IParameterSection2) is used when it has one; else the parameter is
    /// added at the top.
    /// </summary>
    public static class ParameterSetSections
    {
        extension(IParameterSet2 parameterSet)
        {
            public IParameter AddParameter(long lParameterId, IStringRef visibleName, IStringRef description, AccessRight onlineAccess,
                AccessRight offlineAccess, ChannelType channelType, string stType, IParameterSection2 section)
            {
                MethodInfo method = parameterSet.GetType().GetMethod("AddParameter", BindingFlags.Public | BindingFlags.Instance, null,
                    new[] { typeof(long), typeof(IStringRef), typeof(IStringRef), typeof(AccessRight), typeof(AccessRight), typeof(ChannelType), typeof(string), typeof(IParameterSection2) }, null);
                if (method != null)
                    return (IParameter)method.Invoke(parameterSet, new object[] { lParameterId, visibleName, description, onlineAccess, offlineAccess, channelType, stType, section });
                return parameterSet.AddParameter(lParameterId, visibleName, description, onlineAccess, offlineAccess, channelType, stType, (string)null);
            }

            /// <summary>Adds a parameter in a section named by its base interface (038 passes it so; a set's section is an IParameterSection2).</summary>
            public IParameter AddParameter(long lParameterId, IStringRef visibleName, IStringRef description, AccessRight onlineAccess,
                AccessRight offlineAccess, ChannelType channelType, string stType, IParameterSection section)
            {
                return parameterSet.AddParameter(lParameterId, visibleName, description, onlineAccess, offlineAccess, channelType, stType, section as IParameterSection2);
            }

            /// <summary>Adds a parameter at the top of the set without a default value.</summary>
            public IParameter AddParameter(long lParameterId, IStringRef visibleName, IStringRef description, AccessRight onlineAccess,
                AccessRight offlineAccess, ChannelType channelType, string stType)
            {
                return parameterSet.AddParameter(lParameterId, visibleName, description, onlineAccess, offlineAccess, channelType, stType, (string)null);
            }
        }
    }
}
