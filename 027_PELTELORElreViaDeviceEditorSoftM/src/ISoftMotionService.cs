/*
 * Service contract exposing a connector, which can be requested as writable, and methods that
 * fill, update and read I/O mapping tables shown in DataGridViews, plus automatic mapping.
 */
using System.Windows.Forms;


using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    interface ISoftMotionService
    {
        void RequestWritableConnector();

        IConnector Connector { get; }

        int SetMappingTable(string sTableName, uint uiParamBase, DataGridView dgv);

        void UpdateMappingTable(DataGridView dgvInputs, DataGridView dgvOutputs, ref int iNumberInputs, ref int iNumberOutputs);
        void ReadParamsFromMappingTable(int iNumberParams, uint uiParamBase, DataGridView dgv);
        void ReadMappingParamsFromConfig(int iNumberParams, uint uiParamBase, DataGridView dgv);
        void DoAutoMapping();

    }

}
