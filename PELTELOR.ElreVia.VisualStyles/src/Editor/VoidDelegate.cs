// 283's own code that was not shipped, written for this build.
namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    internal delegate void VoidDelegate();
}
