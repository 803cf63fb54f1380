namespace PELTELOR.ElreVia.CNCEditor {

    using PELTELOR.ElreVia.Controls.Controls;

    /// <summary>Interface for CNC editor table column description.</summary>
    interface IColDesc {
        /// <summary>Gets the name.</summary>
        string Name { get; }
        /// <summary>Determines whether this column applies to a table element.</summary>
        bool IsApplicable(ITableElem te);
        /// <summary>Determines whether this column is writable for a table element object.</summary>
        bool IsWritable(ITableElem te, IGeoInfo gi);
        /// <summary>Determines whether this column is always visible.</summary>
        bool IsAlwaysVisible();
        /// <summary>Determines whether this column supports apply-to-all.</summary>
        bool SupportsApplyToAll();
        /// <summary>Reads the column value.</summary>
        /// <param name="iNr">Entry number.</param>
        /// <param name="te">Table element.</param>
        /// <param name="gi">Geo info.</param>
        object Read(int iNr, ITableElem te, IGeoInfo gi);
        /// <summary>Changes the value of the column for the element.</summary>
        ITableElem Change(ITableElem te, IGeoInfo gi, object v);
        /// <summary>Gets a renderer for a column value.</summary>
        ITreeTableViewRenderer GetRenderer();
        /// <summary>Gets an editor for a column value.</summary>
        ITreeTableViewEditor GetEditor();
    }

    /// <summary>Interface that provides access to IColDesc.</summary>
    interface IColumnConfig {
        /// <summary>
        /// Index i counts visible columns only, so it can differ from a column's position among all
        /// columns.
        /// </summary>
        IColDesc GetVisibleDescription(int i);
    }

}
