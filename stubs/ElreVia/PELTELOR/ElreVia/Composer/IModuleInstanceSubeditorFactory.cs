// Stand-in of the host's application composer (an IDE core plug-in) type IModuleInstanceSubeditorFactory: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Creates a page (subeditor) of the module instance editor for the instances it can show.</summary>
    public interface IModuleInstanceSubeditorFactory
    {
        System.Guid SubeditorGuid { get; }

        /// <summary>The name of the page in the editor's choice of pages.</summary>
        string GetDisplayName(IModuleInstanceObject mio);

        /// <summary>Whether the page shows the instance.</summary>
        bool IsVisible(IModuleInstanceObject mio);

        IModuleInstanceSubeditor Create();

        /// <summary>The text of a position of the page (for messages and search results).</summary>
        string GetPositionText(IModuleInstanceObject mio, uint uiPosition);

        int ComparePositions(uint uiPosition1, uint uiPosition2);
    }
}
