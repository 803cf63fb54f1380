/*
 * Declares encoder settings: a modulo value, single-turn and multi-turn counts with their tooltip
 * texts, a data source variable name, an axis type and a load call.
 */
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder
{
    public interface IEncoderStanTypeConfig
    {
        void LoadConfiguration();

        double ModuloValue { get; set; }

        string ModuloTooltip { get; }

        ushort SingleTurn { get; set; }

        string SingleTurnTooltip { get; }

        ushort MultipleTurns { get; set; }

        string MultipleTurnsTooltip { get; }

        string DataSourceVarName { get; set; }

        AxisType AxisType { get; set; }
    }
}
