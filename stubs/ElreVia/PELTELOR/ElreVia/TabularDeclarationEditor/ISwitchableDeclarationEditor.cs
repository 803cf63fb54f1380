// Stand-in of the host (IDE core) type ISwitchableDeclarationEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TabularDeclarationEditor
{
    /// <summary>The declaration part of an editor, which shows the declarations as text or as a table.</summary>
    public interface ISwitchableDeclarationEditor
    {
        /// <summary>Whether the table is shown (else the text).</summary>
        bool TableShown { get; set; }
    }
}
