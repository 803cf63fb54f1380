// Written for this build: the print engine's strings class (its texts, looked up by name through the host's resource manager, are in Strings.resx).
namespace PELTELOR.ElreVia.PrintEngine
{
    internal class Strings
    {
    }
}
