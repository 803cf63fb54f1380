// Stand-in of the host (IDE core) type IParameterSet2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSet2 : IParameterSet
    {
        /// <summary>The string table of the set's texts (names and descriptions).</summary>
        IStringTable StringTable { get; }

        /// <summary>
        /// Adds a parameter with texts from the string table; a parameter with the same id is replaced.
        /// <paramref name="stDefaultValue"/> null gives the type's default value.
        /// </summary>
        IParameter AddParameter(long lParameterId, IStringRef visibleName, IStringRef description, AccessRight onlineAccess,
            AccessRight offlineAccess, ChannelType channelType, string stType, string stDefaultValue);

        /// <summary>The sections at the top of the set, in order.</summary>
        IParameterSection2[] GetTopLevelSections();

        /// <summary>Adds a section at the top of the set at the position (-1: at the end).</summary>
        IParameterSection2 AddParameterSection(IStringRef name, IStringRef description, int nIndex);

    }
}
