using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Windows.Forms;
using ELREVIA.InstallerIntegration;
using ELREVIA.InstallerIntegration.RequiredAddOns;
using InstallerAPI;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace ELREVIA.InstallerIntegration.Tests
{
    /// <summary>An object of the project; the tests give it a type guid that no loaded plug-in holds.</summary>
    public class ProjectObject : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }

    /// <summary>
    /// The installer's store holds one add-on, Motion 1.2.0.0, whose plug-in 2.0.0.0 provides the type
    /// s_motionType, which no loaded plug-in holds.
    /// </summary>
    public class InstallerIntegrationTests
    {
        static readonly Guid s_motionAddOn = new Guid("{0B6E2D41-7A35-4C8E-9F12-5D3A8B6C4E71}");
        static readonly Guid s_motionPlugIn = new Guid("{2C5F7A93-1E48-4B6D-8A07-9F3E6D2B5C14}");
        static readonly Guid s_motionType = new Guid("{7E3A1C58-4D92-4F6B-B8E5-0A2C9D7F3B61}");

        static InstallerIntegrationTests()
        {
            string store = Path.Combine(Path.GetTempPath(), "102-installer-store-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(store);
            File.WriteAllText(Path.Combine(store, "motion.addon"),
                "{\"Id\":\"" + s_motionAddOn + "\",\"Name\":\"Motion\",\"Version\":\"1.2.0.0\",\"PlugIns\":[{\"Guid\":\"" + s_motionPlugIn +
                "\",\"Version\":\"2.0.0.0\",\"Types\":[\"" + s_motionType + "\"]}]}");
            Environment.SetEnvironmentVariable("ELREVIA_INSTALLER_FOLDER", store);
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        static IProject NewPrimaryProject()
        {
            return SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "102-" + Guid.NewGuid().ToString("N") + ".project"), true);
        }

        /// <summary>An object of a class (made at run time, so no plug-in holds it) marked with the type guid.</summary>
        static IObject ObjectOfMissingType(Guid typeGuid)
        {
            TypeBuilder type = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("MissingPlugIn"), AssemblyBuilderAccess.Run)
                .DefineDynamicModule("MissingPlugIn").DefineType("MissingObject", TypeAttributes.Public, typeof(ProjectObject));
            type.SetCustomAttribute(new CustomAttributeBuilder(typeof(TypeGuidAttribute).GetConstructor(new[] { typeof(string) }), new object[] { typeGuid.ToString("B") }));
            return (IObject)Activator.CreateInstance(type.CreateType());
        }

        /// <summary>Runs <paramref name="show"/>, which shows a modal dialog of type T; <paramref name="answer"/> answers it.</summary>
        static TResult Answer<T, TResult>(Func<TResult> show, Action<T> answer) where T : Form
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                timer.Stop();
                answer(dialog);
            };
            timer.Start();
            try
            {
                return show();
            }
            finally
            {
                timer.Dispose();
            }
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void InstallRequiredAddOns_OffersTheAddOnThatProvidesAMissingTypeOfTheProject()
        {
            IProject project = NewPrimaryProject();
            try
            {
                var command = (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand(new[] { "Installer", "Install Add-ons" });
                Assert.False(command.Enabled);

                SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.Empty, ObjectOfMissingType(s_motionType), "Axis");
                Assert.True(command.Enabled);

                string[] arguments = Answer<RequiredAddOnsDialog, string[]>(command.CreateBatchArguments, dialog => dialog.DialogResult = DialogResult.OK);
                Assert.Equal(new[] { s_motionAddOn + ";1.2.0.0;Motion" }, arguments);
            }
            finally
            {
                project.Close();
            }
        }

        [Fact]
        public void Inspection_OfAProjectWithAMissingType_OffersToInstallTheAddOnOfItsProfile()
        {
            IProject project = NewPrimaryProject();
            try
            {
                string profile = "Project Profile\n" + Common.s_GUID_ENGINE.ToString("B") + " 3.5.17.0\n" + s_motionPlugIn.ToString("B") + " 2.0.0.0 extension\n";
                SystemInstances.ObjectMgr.PutAuxiliaryFileEntry(project.Handle, "SaveContext_Profile", new MemoryStream(Encoding.UTF8.GetBytes(profile)));
                var service = (IProjectInspectionService3)ComponentManager.Singleton.CreateInstance(new Guid("{64334B66-5DF9-41D8-8E93-2D9E025A2EDC}"));

                string[] offered = null;
                bool bOpen = Answer<ProjectInspectionWizardDialog, bool>(() => service.Inspect(project.Handle, project.Path, new[] { s_motionType }), wizard =>
                {
                    Find<RadioButton>(wizard, "_rbInstallOrUpdateAddon").Checked = true;
                    Find<Button>(wizard, "Next").PerformClick();
                    offered = Find<ListView>(wizard, "_lvAddOn").Items.Cast<ListViewItem>().Select(i => i.Text + ": " + i.SubItems[1].Text).ToArray();
                    Find<Button>(wizard, "Cancel").PerformClick();
                });

                Assert.False(bOpen);
                Assert.Equal(new[] { "Motion 1.2.0.0: Not installed: will be installed" }, offered);
            }
            finally
            {
                project.Close();
            }
        }
    }
}
