using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.Html5Editor.Properties;

namespace PELTELOR.Html5Editor
{
    /// <summary>
    /// Entry type of the standalone editor. The overrides supply the values that ProgramBase uses
    /// to start up.
    /// </summary>
    class Program : ProgramBase
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Program program1 = new Program();
            // STAThread on Main is needed because Windows Forms and COM-based controls require a
            // single-threaded apartment.
            program1.RunProgram();
        }

        /// <summary>
        /// That function usually the same with the plug-in's product name
        /// </summary>
        /// <value></value>
        public override string Caption
        {
            get
            {
                // The fixed title shown for this editor.
                return "HTML5 Control Editor";
            }
        }

        /// <summary>
        /// For further information about used profile, search for MSDN, condition:"Profile"
        /// </summary>
        /// <value></value>
        protected override string ProfileName => "HTML5 Control Editor";

        /// <summary>
        /// Gets the additional info section.
        /// </summary>
        /// <value>The additional info section.</value>
        protected override string AdditionalInfoSection => "Html5ControlAdditionalPlugins";

        /// <summary>
        /// Gets the image picture box <see href="ClientHelpCS~PELTELOR_ElreVia_VisualTools_ProgramBase~ImagePictureBox.html">Image pool</see>
        /// </summary>
        /// <value>The image picture box.</value>
        protected override Image ImagePictureBox => Resources.Html5Controls;

        /// <summary>
        /// Gets the state GUID <see href="ClientHelpCS~PELTELOR_ElreVia_VisualTools_ProgramBase~StateGuid.html">State GUID</see>
        /// </summary>
        /// <value>The state GUID.</value>
        protected override Guid StateGuid => new Guid("{F660B516-D0F3-4466-A71E-FA99CB3559F8}");

        /// <summary>
        /// Gets the main form base.
        /// </summary>
        /// <value>The main form base.</value>
        protected override MainFormBase MainFormBase => new MainForm();
    }
}
