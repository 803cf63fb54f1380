// Stand-in of the host (IDE core) type LengthyOperation of the recipe manager editor: a plain replacement so the parts run; not the real host.
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.RecipeManEditor
{
    /// <summary>The engine's lengthy operation (a wait cursor and progress) while a recipe command runs; ended by Dispose.</summary>
    public class LengthyOperation : IDisposable
    {
        IProgressCallback _progress;

        public LengthyOperation(string stName)
        {
            _progress = SystemInstances.EngineOrNull?.StartLengthyOperation();
            _progress?.NextTask(stName, 1, string.Empty);
        }

        public void Dispose()
        {
            _progress?.Finish();
            _progress = null;
        }
    }
}
