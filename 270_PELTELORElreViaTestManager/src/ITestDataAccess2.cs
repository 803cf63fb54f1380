using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
	/// <summary>
	/// Responsible for reading and storing parameters of test actions.
	/// These methods are macro-enabled, e.g. substitute macros with actual content from the <paramref name="inputArgs"/>.
	/// </summary>
    [ReleasedInterface()]
    public interface ITestDataAccess2: ITestDataAccess
    {
        /// <inheritdoc cref="ITestDataAccess.ReadString(string)"/>
        /// <param name="inputArgs">Arguments used for substituting macros within the value read from the config file.</param>
        string ReadString(string paramID, ITestCaseInputArguments inputArgs);
        /// <inheritdoc cref="ITestDataAccess.ReadString(string, string)"/>
        /// <param name="inputArgs">Arguments used for substituting macros within the value read from the config file.</param>
        string ReadString(string paramID, string stDefault, ITestCaseInputArguments inputArgs);
        /// <inheritdoc cref="ITestDataAccess.ReadInt(string)"/>
        /// <param name="inputArgs">Arguments used for substituting macros within the value read from the config file.</param>
        int ReadInt(string paramID, ITestCaseInputArguments inputArgs);
        /// <inheritdoc cref="ITestDataAccess.ReadInt(string, int)"/>
        /// <param name="inputArgs">Arguments used for substituting macros within the value read from the config file.</param>
        int ReadInt(string paramID, int nDefault, ITestCaseInputArguments inputArgs);
        /// <inheritdoc cref="ITestDataAccess.ReadBool(string)"/>
        /// <param name="inputArgs">Arguments used for substituting macros within the value read from the config file.</param>
        bool ReadBool(string paramID, ITestCaseInputArguments inputArgs);
        /// <inheritdoc cref="ITestDataAccess.ReadBool(string, bool)"/>
        /// <param name="inputArgs">Arguments used for substituting macros within the value read from the config file.</param>
        bool ReadBool(string paramID, bool bDefault, ITestCaseInputArguments inputArgs);
    }
}
