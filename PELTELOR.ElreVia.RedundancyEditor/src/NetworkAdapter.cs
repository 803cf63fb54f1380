// Written for this build: a network adapter of a controller as the settings tabs offer it (name, description, MAC address).
namespace PELTELOR.ElreVia.Redundancy
{
    internal class NetworkAdapter
    {
        public NetworkAdapter(string stName, string stDescription, string stMacAddress)
        {
            Name = stName;
            Description = stDescription;
            MacAddress = stMacAddress;
        }

        public string Name { get; }
        public string Description { get; }
        public string MacAddress { get; }
    }
}
