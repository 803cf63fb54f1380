// Written for this build: the compile-mode entry of the CNC wizard page and properties page lists (119's own, not shipped), from its callers.
namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>An entry of a compile mode list: the mode, shown by its name.</summary>
    internal class CompileModeItem
    {
        public CompileModeItem(CNCCompileMode mode)
        {
            Mode = mode;
        }

        public CNCCompileMode Mode { get; }

        public override string ToString()
        {
            return Mode.ToString();
        }
    }
}
