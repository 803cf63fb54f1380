namespace PELTELOR.ElreVia.CNCEditor {

    /// <summary>Denotes where a cnc editor selection comes from.</summary>
    public enum SelSource { GRAPHICAL_EDITOR, SUBEDITOR }

}
