/*
 * Exposes a details text together with a flag marking it incomplete.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Adapter
{
    public interface IDetailAdapter
    {
        string Details { get; }
        bool Incomplete { get; }
    }
}
