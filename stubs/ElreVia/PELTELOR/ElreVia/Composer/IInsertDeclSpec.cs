// Stand-in of the host's application composer (an IDE core plug-in) type IInsertDeclSpec: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Entries an extension inserts into a section of another extension (the section of the path).</summary>
    public interface IInsertDeclSpec
    {
        System.Collections.Generic.IList<IEntrySpec> EntrySpecs { get; }

        bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull);

        /// <summary>The path of the section the entries go into; empty: none.</summary>
        string ParentSecPath { get; }
    }
}
