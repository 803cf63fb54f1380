// Stand-in of the host (IDE core) type ITabularDeclarationEditor2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TabularDeclarationEditor
{
    /// <summary>The declaration editor that shows the variables of a POU as a table. (Members are added as parts need them.)</summary>
    public interface ITabularDeclarationEditor2
    {
    }
}
