// Stand-in half of the host's visual editor plug-in (type Strings): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The texts of the visual editor (Strings.resx beside this file, read through the host's resource manager).</summary>
    internal class Strings
    {
    }
}
