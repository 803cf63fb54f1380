using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.VisualTools;
using Xunit;

namespace PELTELOR.Html5Editor.Tests
{
    /// <summary>One test per job of the editor program, run in this process as the program runs.</summary>
    public class Html5EditorTests
    {
        const string PROFILE = "HTML5 Control Editor";
        static readonly Guid ENGINE_PLUGIN = new Guid("D4407F2E-9379-4C1B-8884-BBA7A5E8185F");
        static readonly Assembly s_editor = typeof(MainForm).Assembly;

        [Fact]
        public void RunsTheHostWithItsOwnProfileAndShowsItsMainWindow()
        {
            var program = (ProgramBase)Activator.CreateInstance(s_editor.GetType("PELTELOR.Html5Editor.Program"), true);
            string title = null, profile = null;
            bool bFrame = false;
            int nTicks = 0;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<MainForm>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    title = form.Text;
                    profile = ComponentManager.Singleton.ActiveProfileName;
                    bFrame = SystemInstances.Engine.Frame == form;
                    form.Close();
                }
                if (form != null || ++nTicks > 300)
                {
                    timer.Stop();
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                        open.Close();
                }
            };
            timer.Start();
            program.RunProgram();

            Assert.Equal("HTML5 Control Editor", title);
            Assert.Equal(PROFILE, profile);
            Assert.True(bFrame);
            Profile editorProfile = ComponentManager.Singleton.ProfileList.GetProfile(PROFILE);
            Assert.NotNull(editorProfile.GetVersionConstraint(ENGINE_PLUGIN));
            Assert.Null(editorProfile.GetVersionConstraint(Guid.NewGuid()));
        }

        static Profile BuildProfile(Profile source)
        {
            Type builder = s_editor.GetType("PELTELOR.ElreVia.VisualTools.EditorProfileBuilder");
            object instance = Activator.CreateInstance(builder, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { source }, null);
            try
            {
                return (Profile)builder.GetMethod("CreateProfile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, null);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        [Fact]
        public void ProfileHoldsTheRequiredPlugInsAndTheNewestCompiler()
        {
            Profile source = ComponentManager.Singleton.ProfileList.GetProfile(ProfileList.DefaultProfileName);
            Guid testPlugIn = ComponentManager.Singleton.PlugInCache.GetPlugInsFast()
                .Single(g => ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(g)
                    .Any(v => ComponentManager.Singleton.PlugInCache.GetPlugInInformation(new PlugInName(g, v)).Title.StartsWith("Test compiler")));

            Profile profile = BuildProfile(source);
            Assert.NotNull(profile.GetVersionConstraint(testPlugIn));      // 3.5.99.0 in its title: the newest compiler
            Assert.NotNull(profile.GetVersionConstraint(ENGINE_PLUGIN));

            var withoutEngine = new Profile();
            foreach (Guid guid in new[] { "06F73429-A723-4F3C-9B49-1B8CE52A0486", "107B569D-C9C3-4EE0-A26B-F5B5B72CA878" }.Select(s => new Guid(s)))
                withoutEngine.SetVersionConstraint(guid, new VersionConstraint());
            var ex = Assert.Throws<InvalidOperationException>(() => BuildProfile(withoutEngine));
            Assert.Equal("The plug-in 'Image pool' is missing in the profile.", ex.Message);
        }

        [Fact]
        public void OptionsAreKeptUnderTheEditorsKey()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            OptionsHelper.Instance.SetValue("ZoomFactor", 150);
            Assert.Equal(150, OptionsHelper.Instance.GetValue("ZoomFactor", 100));
            IOptionKey key = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.User).OpenSubKey("{C3EF02A4-6FD7-4D30-A9B4-91FA8E0FE10B}");
            Assert.Equal(150, key["ZoomFactor"]);
        }
    }
}
