/*
 * Declares one Visit overload per table element kind, so that ITableElem.Accept can call the
 * matching overload and pass back its object result.
 */
namespace PELTELOR.ElreVia.CNCEditor {

    /// <summary>Implementation of the visitor pattern for different ITableElems.</summary>
    internal interface IElemVisitor {
        object Visit(IMFunElem mfe);
        object Visit(GeoElemPos ge);
        object Visit(GeoElemRapidPos ge);
        object Visit(GeoElemLin ge);
        object Visit(GeoElemArc ge);
        object Visit(GeoElemEllipse ge);
        object Visit(GeoElemSpline3 ge);
    }

}
