using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.Utilities;
using ALDARIO.Combivis.Utilities.Update;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using Xunit;

namespace ALDARIO.Combivis.Tests
{
    // The update run itself (UpdateExecuter) is the WPF update dialog's view model: it holds a WPF bitmap, which
    // Mono cannot load, so it is not run here.

    /// <summary>An update component of this test.</summary>
    public class TestComponent : IUpdateComponent
    {
        public TestComponent(string name)
        {
            Name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public string Category => "Test";
        public string Name { get; }
        public bool UpdateRecommended => true;
        public bool UpdateComponentSelected { get; set; } = true;
        public int ProgressPercentage { get; set; }
        public string ProgressDisplay { get; set; }
        public UpdateStatus Status { get; set; }
        public event EventHandler ProgressChanged;
        public event EventHandler<UpdateProgressMessageEventArgs> ProgressMessage;
        public IEnumerable<IUpdateFollowUpAction> Execute() => new IUpdateFollowUpAction[0];
        public bool CanCancel => false;
        public void Cancel() { }
    }

    /// <summary>The update component provider of this test, found by the update manager among the loaded plug-ins.</summary>
    [TypeGuid("{7A3D9C21-4E6B-4F10-8B52-C9E07D1A6F34}")]
    public class TestComponentProvider : IUpdateComponentProvider
    {
        /// <summary>When set, the components fail to load with it (as the WPF images of the real ones do under Mono).</summary>
        internal static Exception LoadFailure;

        public IEnumerable<IUpdateComponent> GetUpdateComponents()
        {
            if (LoadFailure != null)
                throw LoadFailure;
            yield return new TestComponent("Library A");
        }

        public IEnumerable<Exception> UpdateComponentDetectionExceptions => new[] { new Exception("server B not reached") };
    }

    public class UpdateTests
    {
        static UpdateTests()
        {
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
        }

        [Fact]
        public void CheckForUpdateCommand_IsTheBatchCommandUPDATECHECK_InTheALDARIOMenu()
        {
            ICommand command = SystemInstances.Engine.CommandManager.GetBatchCommand(new[] { "updatecheck" });

            Assert.Equal("Check for update", command.Name);
            var category = ComponentManager.Singleton.CreateInstance<ICommandCategory>(command.Category);
            Assert.Equal("ALDARIO", category.Text);
            Assert.True(((IStandardCommand)command).Enabled);
        }

        [Fact]
        public void UpdateManager_CollectsTheComponentsAndErrorsOfAllProviders()
        {
            IUpdateManager manager = UpdateUtilities.UpdateManager;
            DateTime before = DateTime.Now;

            manager.StartManualUpdateCheck();

            Assert.Equal(new[] { "Library A" }, manager.UpdateComponents.Select(c => c.Name));
            Assert.Equal("server B not reached", manager.UpdateDetectionExceptions.Single().Message);
            Assert.False(manager.CollectingUpdates);
            Assert.True(OptionAccess.UpdateOptions.LastAutoUpdateDateTime >= before);
        }

        [Fact]
        public void AutomaticCheckAtUIReady_KeepsComponentsThatCannotLoadAsADetectionError()
        {
            IUpdateManager manager = UpdateUtilities.UpdateManager;
            OptionAccess.UpdateOptions.LastAutoUpdateDateTime = DateTime.MinValue;
            var failure = new TypeLoadException("no WPF");
            TestComponentProvider.LoadFailure = failure;
            try
            {
                // as the main window does once it is shown
                SystemInstances.Engine.GetType().GetMethod("ReportUIReady", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(SystemInstances.Engine, null);
                SpinWait.SpinUntil(() => manager.UpdateDetectionExceptions.Contains(failure), 10000);
            }
            finally
            {
                TestComponentProvider.LoadFailure = null;
            }
            Assert.Contains(failure, manager.UpdateDetectionExceptions);
        }

        [Fact]
        public void MessageHandler_WritesTheMessageWithItsTimeToTheALDARIOCategory()
        {
            ALDARIOUtilities.MessageHandler.LogMessage("device 3 not reached", Severity.Warning);

            IMessage message = SystemInstances.MessageStorage.GetMessages(ALDARIOUtilities.ALDARIOMessageCategory).Last();
            Assert.Equal("ALDARIO COMBIVIS 6", ALDARIOUtilities.ALDARIOMessageCategory.Text);
            Assert.Matches(@"^\d\d:\d\d:\d\d: device 3 not reached$", message.Text);
            Assert.Equal(Severity.Warning, message.Severity);
        }
    }
}
