// Stand-in of the host (IDE core) type ICustomControlProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Supplies the extra controls of a prompt with custom controls.</summary>
    public interface ICustomControlProvider
    {
        /// <summary>Sets the value of the prompt's control with the id.</summary>
        void SetValue(string stId, object value);
    }
}
