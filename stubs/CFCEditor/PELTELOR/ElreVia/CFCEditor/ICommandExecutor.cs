// Stand-in half of the host's CFC editor plug-in (type ICommandExecutor): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>Runs the commands of an editor part (e.g. the assignment editor).</summary>
    public interface ICommandExecutor
    {
    }
}
