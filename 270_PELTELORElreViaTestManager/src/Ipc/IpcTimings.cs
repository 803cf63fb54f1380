using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Ipc
{
    
	/// <summary>
	/// Milliseconds, inlined into callers at compile time; 1500 = 1.5 s.
	/// </summary>
	[ReleasedClass]
	public abstract class IpcTimings
    {
        /// <summary>
        /// Minimum delay for showing the execution test UI.
        /// </summary>
        public const int DELAY_TEST_EXECUTION_UI_MS = 1500;
	}
}
