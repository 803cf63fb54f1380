// Written for this build: where the file of a LoadObject/SaveObject/ReplaceObject step comes from (not shipped with 266).
namespace PELTELOR.ElreVia.TMObjects.Utility_Controls
{
    public enum FileSelectionType
    {
        FilePath,
        TemporaryFile,
        UseVariable,
    }
}
