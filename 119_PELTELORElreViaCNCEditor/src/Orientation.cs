namespace PELTELOR.ElreVia.CNCEditor {

    /// <summary>Orientation type: clockwise or anticlockwise</summary>
    public enum Orientation {CLW, CCLW};
}
