/*
 * Lets an object supply its own tooltip text as a string.
 */
namespace PELTELOR.ElreVia.CNCEditor {

    interface IToolTipProvider {
        string GetToolTip();
    }

}
