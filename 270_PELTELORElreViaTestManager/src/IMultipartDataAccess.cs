using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Access for (control) objects
    /// </summary>
    [ReleasedInterface()]
    public interface IMultipartDataAccess
    {
        /// <summary>
        /// Set new data
        /// </summary>
        /// <param name="stData"><see cref="PELTELOR.ElreVia.TestManager.IMultipartDataAccess.GetData"/></param>
        void SetData(string stData);

        /// <summary>
        /// Get the data, each part is delimited by a ';'.
        /// </summary>
        /// <returns>All parts delimited by ';'.</returns>
        string GetData();

        /// <summary>
        /// Number of parts.
        /// </summary>
        int PartCounts
        {
            // Number of ';'-delimited parts as described at GetData; e.g. data "a;5;true" holds
            // three parts. Indexes passed to the Get and Update methods refer to these parts, and
            // the Get methods return their default argument when no value can be returned.
            get;
        }

        /// <summary>
        /// Get value of the part as string
        /// </summary>
        /// <param name="nIndex">Which part</param>
        /// <param name="stDefault">Default</param>
        /// <returns>The value or the default</returns>
        string GetString(int nIndex, string stDefault);

        /// <summary>
        /// Get value of the part as int
        /// </summary>
        /// <param name="nIndex">Which part</param>
        /// <param name="nDefault">Default</param>
        /// <returns>The value or the default</returns>
        int GetInt(int nIndex, int nDefault);

        /// <summary>
        /// Get value of the part as bool
        /// </summary>
        /// <param name="nIndex">Which part</param>
        /// <param name="bDefault">Default</param>
        /// <returns>The value or the default</returns>
        bool GetBool(int nIndex, bool bDefault);
        
        /// <summary>
        /// Update value of the part as string
        /// </summary>
        /// <param name="nIndex">Which part</param>
        /// <param name="stValue">New Value</param>
        void UpdateString(int nIndex, string stValue);
        
        /// <summary>
        /// Update value of the part as int
        /// </summary>
        /// <param name="nIndex">Which part</param>
        /// <param name="nValue">New Value</param>
        void UpdateInt(int nIndex, int nValue);
        
        /// <summary>
        /// Update value of the part as bool
        /// </summary>
        /// <param name="nIndex">Which part</param>
        /// <param name="bValue">New Value</param>
        void UpdateBool(int nIndex, bool bValue);
    }
}
