using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.RedundancyObject;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace Redundancy.Tests
{
    /// <summary>One test per job of 219, through the part's classes as the component model creates them.</summary>
    public class JobTests
    {
        static readonly Guid GUID_SETTINGS = new Guid("{5CD2E929-F4BB-4fa9-9BFC-EE91103AD3A0}");
        static readonly Guid GUID_MEMORY_CALLBACK = new Guid("{06AEDF43-5D0B-4D83-9B43-BEEC766E4CC4}");

        [Fact]
        public void Settings_SynchronizedServices_AreAddedRemovedAndCompared()
        {
            using (new Host())
            {
                var settings = ComponentManager.Singleton.CreateInstance<IRedundancySettings>(GUID_SETTINGS);
                var other = ComponentManager.Singleton.CreateInstance<IRedundancySettings>(GUID_SETTINGS);
                settings.AddSynchService(1, 2);
                settings.AddSynchService(3, 4);
                other.AddSynchService(3, 4);
                Assert.False(settings.IsEqual(other));

                ((RedundancySettings)settings).RemoveSynchService(1, 2);
                Assert.True(settings.IsEqual(other));
                Assert.Equal(3, settings.SynchServices[0].ServiceGroup);
                Assert.Equal(4, settings.SynchServices[0].ServiceId);
            }
        }

        [Fact]
        public void MemoryAllocationCallback_PutsARegisteredAreaIntoRetainMemory()
        {
            using (var host = new Host())
            {
                Guid area = host.Pou("GVL_Sync");
                AddRedundancyObject(host, "Redundancy, 1.0.0.0 (Vendor)", area);
                var callback = ComponentManager.Singleton.CreateInstance<IMemoryAllocationCallback>(GUID_MEMORY_CALLBACK);

                Assert.Equal(DataSegmentFlags.Retain, callback.GetDataSegmentFlagForGVLSubsequent(new SignatureDouble(area), CompileContext(host), DataSegmentFlags.None));
            }
        }

        [Fact]
        public void WizardNamePage_HandsTheNameTextBoxItsLabelSaysName()
        {
            using (var page = new RedundancyObjectWizard())
            {
                var nameBox = Assert.IsType<TextBox>(page.ObjectNameControl);
                nameBox.Text = "Redundancy";
                Assert.Equal("Redundancy", page.ObjectNameControl.Text);
                Assert.Equal("Name:", page.Controls.Find("_nameLabel", false)[0].Text);
            }
        }

        internal static Guid AddRedundancyObject(Host host, string stLibraryName, params Guid[] registeredAreas)
        {
            var redundancy = ComponentManager.Singleton.CreateInstance<IRedundancyObject>(Host.GUID_REDUNDANCY_OBJECT);
            redundancy.LibraryName = stLibraryName;
            redundancy.OrderedRegisteredAreas.AddRange(registeredAreas);
            return SystemInstances.ObjectMgr.AddObject(host.Project, host.Application, Guid.NewGuid(), redundancy, "Redundancy", -1);
        }

        internal static ICompileContext6 CompileContext(Host host)
        {
            var languageModel = (LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            return languageModel.AddCompiledApplication(host.Application, "App");
        }
    }
}
