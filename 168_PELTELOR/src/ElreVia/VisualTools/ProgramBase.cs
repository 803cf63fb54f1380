// Missing code of the VisualTools family (not shipped with this part), written for this build: the start-up of a
// standalone editor on the host. It sits beside EditorProfileBuilder, which it uses to build the editor's own profile.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualTools
{
    /// <summary>
    /// Start-up of a standalone editor on the host: loads the plug-ins, runs the host with the
    /// editor's own profile (built once from the installed profile by <see cref="EditorProfileBuilder"/>),
    /// creates the system instances and shows the editor's main window as the host's frame.
    /// </summary>
    public abstract class ProgramBase
    {
        /// <summary>The editor's title.</summary>
        public abstract string Caption { get; }

        /// <summary>The name of the editor's own profile.</summary>
        protected abstract string ProfileName { get; }

        /// <summary>Section that names the plug-ins an editor adds to its profile (kept for the editors; unused by the start-up).</summary>
        protected abstract string AdditionalInfoSection { get; }

        /// <summary>The picture shown while the editor starts.</summary>
        protected abstract Image ImagePictureBox { get; }

        /// <summary>Identifies the editor's saved state (kept for the editors; unused by the start-up).</summary>
        protected abstract Guid StateGuid { get; }

        /// <summary>A new main window of the editor.</summary>
        protected abstract MainFormBase MainFormBase { get; }

        /// <summary>Runs the editor until its main window is closed.</summary>
        public void RunProgram()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Form splash = ShowSplash();
            IEngine engine = null;
            try
            {
                bool bPlugInEntryRemoved = false;
                ComponentManager.Singleton.InitializePlugInCache(null, null, ref bPlugInEntryRemoved);
                ActivateEditorProfile();
                ComponentManager.Singleton.CreateSystemInstances(null);
                engine = SystemInstances.Engine;
                engine.Initialize();
                MainFormBase form = MainFormBase;
                engine.Frame = form;
                splash?.Close();
                splash = null;
                Application.Run(form);
            }
            catch (Exception ex)
            {
                splash?.Close();
                MessageBox.Show(ex.Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                engine?.Shutdown();
            }
        }

        /// <summary>Makes the editor's profile the active one, building it first when it is not installed yet.</summary>
        internal void ActivateEditorProfile()
        {
            ProfileList profiles = ComponentManager.Singleton.ProfileList;
            if (profiles.GetProfile(ProfileName) == null)
            {
                string sourceProfile = profiles.GetProfiles().FirstOrDefault();
                Debug.Assert(sourceProfile != null, "sourceProfile != null");
                profiles.SaveProfile(ProfileName, new EditorProfileBuilder(sourceProfile).CreateProfile());
            }
            ComponentManager.Singleton.ActiveProfileName = ProfileName;
        }

        Form ShowSplash()
        {
            Image image = ImagePictureBox;
            if (image == null)
                return null;
            var splash = new Form
            {
                Text = Caption,
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.CenterScreen,
                ClientSize = image.Size,
                ShowInTaskbar = false
            };
            splash.Controls.Add(new PictureBox { Image = image, Dock = DockStyle.Fill });
            splash.Show();
            Application.DoEvents();
            return splash;
        }
    }
}
