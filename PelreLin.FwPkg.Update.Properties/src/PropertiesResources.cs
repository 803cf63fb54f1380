// Written for this build: the spelling PelreLin.FwPkg.Update.Properties.Resources that some of 053's files use (and that their
// using lines name) for the same strings as PelreLin.FwPkg.Update.Resources, of which it is a derived name.
namespace PelreLin.FwPkg.Update.Properties
{
    /// <summary>The part's strings under the Properties namespace (the static members of the base class).</summary>
    public class Resources : PelreLin.FwPkg.Update.Resources
    {
        Resources()
        {
        }
    }
}
