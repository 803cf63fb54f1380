// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: ending or restarting the program.
namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Ends or restarts the program (part 086, ProgramController).</summary>
    public interface IProgramController
    {
        /// <summary>Closes the main window and starts the program again with the same profile; false when closing failed.</summary>
        bool RestartProgram();

        /// <summary>Closes the main window; false when closing failed.</summary>
        bool ShutDownProgram();
    }
}
