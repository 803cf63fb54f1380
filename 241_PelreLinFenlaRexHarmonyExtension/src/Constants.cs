namespace PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch
{
    static class Constants
    {
        /// <summary>
        /// 網路路徑值換行符號
        /// </summary>
        internal const string NETWORK_PATH_VALUE_NEW_LINE = "\n";

        /// <summary>
        /// 網路路徑屬性換行符號
        /// </summary>
        internal const string NETWORK_PATH_PROPERTY_NEW_LINE = "\n\n";

        /// <summary>
        /// 螢幕最大允許 Port 數量
        /// </summary>
        internal const int MAX_ETH_PORT_COUNT = 3;

        /// <summary>
        /// 對話窗描述區塊插入點
        /// </summary>
        internal const int DESCRIPTION_INSERT_POS = 2;

        /// <summary>
        /// Description 描述值, Index 6 為跟 MAC Address 的分野
        /// </summary>
        internal const int DESCRIPTION_ITEM_COUNT = 6;

        /// <summary>
        /// PLC IP 設定參數值 Shell 指令
        /// </summary>
        internal const string PLC_IP_SETTING_SHELL_CMD = "PlcCmdGetIpInformation {0}";
    }
}
