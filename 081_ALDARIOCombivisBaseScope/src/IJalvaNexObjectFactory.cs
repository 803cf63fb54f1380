/*
 * Extends the object factory so a scope file can be preset for import.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace ALDARIO.Combivis.Base.Scope
{
    public interface IJalvaNexObjectFactory : IObjectFactory
    {
        void PresetImportFile(string scopeFile);
    }
}
