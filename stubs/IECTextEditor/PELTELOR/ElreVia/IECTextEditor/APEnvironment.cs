// Stand-in half of the host's IEC text editor plug-in (type APEnvironment): compiled into part 178 beside its files,
// a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>The services the newer slice of the editor (part 129) asks for beside those of part 178's APEnvironment.</summary>
    static partial class APEnvironment
    {
        public static ICompilerVersionManager CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static IIntellisenseHelper CreateIntellisenseHelper()
        {
            return s_bag.Value.IntellisenseHelperProvider.Create();
        }
    }

    partial class DependencyBag
    {
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager> CompilerVersionMgrProvider
        { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IIntellisenseHelper> IntellisenseHelperProvider
        { get; private set; }
    }
}
