// Stand-in of the host (IDE core) type IDeviceRightsManagement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceRightsManagement
    {

        /// <summary>The top-level objects of the rights tree; empty when none were loaded.</summary>
        object[] TopLevelObjects { get; }

        /// <summary>Reads the rights from the XML element.</summary>
        void Load(System.Xml.XmlElement element);

        /// <summary>Writes the rights as XML.</summary>
        void Save(System.Xml.XmlWriter writer);

        /// <summary>Sends the rights to the device.</summary>
        void Download();

        /// <summary>Reads the rights from the device.</summary>
        void Upload();
    }
}
