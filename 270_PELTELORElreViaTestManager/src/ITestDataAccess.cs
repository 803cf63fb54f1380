using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// responsible for reading and storing parameters of test actions 
    /// </summary>
    [ReleasedInterface()]
    public interface ITestDataAccess
    {
        /// <summary>
        /// the test action that encapsulates all test action parameters
        /// the object is instantiated by the data access implementation
        /// </summary>
        ITestAction TestAction { get; set; }

        /// <summary>
        /// Tests the existence of the parameter ID (CEL name) in the configuration file.
        /// </summary>
        /// <param name="paramID">parameter CEL name of search</param>
        bool Exists(string paramID);
        /// <summary>
        /// removes a parameter form the test case configuration
        /// </summary>
        /// <param name="paramID">name of the parameter in the tescase.cfg</param>
        void Remove(string paramID);

        /// <summary>
        /// reads a string parameter from the configuration file
        /// </summary>
        /// <param name="paramID">string parameter id of the test action parameter</param>
        string ReadString(string paramID);
        /// <summary>
        /// reads a string parameter from the configuration file
        /// </summary>
        /// <param name="paramID">string parameter id of the test action parameter</param>
        /// <param name="stDefault">Default, if the parameter cannot be fetched</param>
        string ReadString(string paramID, string stDefault);
        /// <summary>
        /// Reads an integer parameter from the configuration file
        /// </summary>
        /// <param name="paramID">string parameter id of the test action parameter</param>
        int ReadInt(string paramID);
        /// <summary>
        /// Reads an integer parameter from the configuration file
        /// </summary>
        /// <param name="paramID">string parameter id of the test action parameter</param>
        /// <param name="nDefault">Default, if the parameter cannot be fetched</param>
        int ReadInt(string paramID, int nDefault);
        /// <summary>
        /// reads a boolean parameter from the configuration file
        /// </summary>
        /// <param name="paramID">string parameter id of the test action parameter</param>
        bool ReadBool(string paramID);
        /// <summary>
        /// Reads a boolean parameter from the configuration file
        /// </summary>
        /// <param name="paramID">string parameter id of the test action parameter</param>
        /// <param name="bDefault">Default, if the parameter cannot be fetched</param>
        bool ReadBool(string paramID, bool bDefault);

        /// <summary>
        /// updates the string value in the configuration file
        /// </summary>
        /// <param name="paramID">string parameter id of the test action parameter</param>
        /// <param name="value">Value to insert.</param>
        void UpdateString(string paramID, string value);
        /// <summary>
        /// updates an integer parameter in the configuration file
        /// </summary>
        /// <param name="paramID">string parameter id of the test action parameter</param>
        /// <param name="value">value to assign</param>
        void UpdateInt(string paramID, int value);
        /// <summary>
        /// updates an boolean parameter in the configuration file
        /// </summary>
        /// <param name="paramID">string parameter id of the test action parameter</param>
        /// <param name="value">value to assign</param>
        void UpdateBool(string paramID, bool value);
    }
}
