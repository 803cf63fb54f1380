// Stand-in of the host (IDE core) type GetModuleInstanceObj: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Gives the module instance object a module instance editor shows (to read, or opened to be changed).</summary>
    public delegate IModuleInstanceObject GetModuleInstanceObj(bool bToModify);
}
