// Written for this build: system interface of the redundancy configuration check.
namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancyChecker
    {
    }
}
