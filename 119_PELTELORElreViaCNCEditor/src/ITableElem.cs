namespace PELTELOR.ElreVia.CNCEditor {

    /// <summary>Interface for a table element.</summary>
    internal interface ITableElem : PELTELOR.ElreVia.Core.Objects.IGenericObject {
        /// <summary>
        /// Kind of element; Accept dispatches on the runtime type instead.
        /// </summary>
        TableElemType Type { get; }
        object Accept(IElemVisitor v);
        /// <summary>If all members/fields are the same.</summary>
        bool Eq(ITableElem te, double dEpsRel);
    }

}
