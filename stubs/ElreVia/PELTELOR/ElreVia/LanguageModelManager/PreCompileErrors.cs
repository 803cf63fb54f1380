// Stand-in of the host (IDE core) type PreCompileErrors: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LanguageModelManager
{
    /// <summary>The errors found while precompiling; shown in the engine's message service.</summary>
    public class PreCompileErrors
    {
        readonly List<string> _errors = new List<string>();

        public void Add(string stError)
        {
            _errors.Add(stError);
        }

        public void ShowPrecompileErrors()
        {
            _ShowPrecompileErrors();
        }

        void _ShowPrecompileErrors()
        {
            foreach (string stError in _errors)
                SystemInstances.Engine.MessageService.Error(stError);
        }
    }
}
