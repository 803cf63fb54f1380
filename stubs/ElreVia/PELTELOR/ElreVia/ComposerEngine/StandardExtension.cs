// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type StandardExtension: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// The composer's own extension (prefix "std"): the sections std.Toplevel and std.Visu (PageVisus := [visu, ...];) of
    /// module declarations, the extension declaration "std.visu" (the page visualizations) and the standard generator.
    /// </summary>
    public class StandardExtension : IComposerExtension3
    {
        public const string PREFIX = "std";

        public IModuleInstanceSubeditorFactory[] SubeditorFactories
        {
            get { return new IModuleInstanceSubeditorFactory[0]; }
        }

        public IModuleInstanceDataFactory[] InstanceDataFactories
        {
            get { return new IModuleInstanceDataFactory[0]; }
        }

        public IGeneratorFactory[] GeneratorFactories
        {
            get { return new IGeneratorFactory[] { new StandardGeneratorFactory() }; }
        }

        public IDeclSpec DeclSpec
        {
            get { return new StandardDeclSpec(); }
        }

        public string ExtensionPrefix
        {
            get { return PREFIX; }
        }

        public void SetComposerHelperClass(IComposerHelper helperClass)
        {
        }

        public IEnumerable<object> GetScriptObjectExtender(IModuleInstanceObject mio)
        {
            return new object[0];
        }

        public IEnumerable<object> GetScriptModuleExtender(IModule md)
        {
            return new object[0];
        }
    }
}
