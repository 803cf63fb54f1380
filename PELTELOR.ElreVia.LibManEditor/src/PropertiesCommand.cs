// Missing code of part 141 (library manager editor), written for this build: the properties of the libraries chosen in the editor in front.
using System;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Opens the properties of the libraries chosen in the library manager editor in front (when the host has no standard properties command).</summary>
    public class PropertiesCommand
    {
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            var control = APEnvironment.Engine.Frame == null ? null : APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            if (control != null && control.CanProperties)
                control.Properties();
        }
    }
}
