// Stand-in of the host (IDE core) type PropertyViewModelEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>Handler of a change of the model a property view shows.</summary>
    public delegate void PropertyViewModelEventHandler(object sender, PropertyViewModelEventArgs e);
}
