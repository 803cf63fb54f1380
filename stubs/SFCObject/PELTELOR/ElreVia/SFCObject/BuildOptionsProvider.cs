// Stand-in half of the host's SFC object plug-in (type BuildOptionsProvider): compiled into part 240 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>The build options of the SFC settings page (the library the SFC code uses and how it computes).</summary>
    public abstract class BuildOptionsProvider
    {
        public abstract string LibTitle { get; set; }

        public abstract string LibCompany { get; set; }

        public abstract string LibVersion { get; set; }

        public abstract string LibNamespace { get; set; }

        public abstract bool CalcActiveTransOnly { get; set; }
    }
}
