// Written for this build: one library resolution of a SoftMotion profile (the part's own class was not shipped).
namespace PELTELOR.ElreVia.SoftMotion
{
    /// <summary>The library file a placeholder resolves to, and whether it is inserted at the top level.</summary>
    class SMProfileEntry
    {
        public SMProfileEntry(string stFilepath, bool bInsertToplevel)
        {
            Filepath = stFilepath;
            InsertToplevel = bInsertToplevel;
        }

        public string Filepath { get; private set; }

        public bool InsertToplevel { get; private set; }
    }
}
