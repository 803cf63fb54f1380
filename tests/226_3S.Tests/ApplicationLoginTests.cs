using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;
using Xunit;

// The login tests show a dialog as the dialog tests do: WinForms under Mono takes one UI thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.SafetyOnline.Tests
{
    /// <summary>
    /// The login procedure is called by the plug-in's online code (not in the part) when the user logs in to a safety
    /// device: the tests play that caller, with the host started as the program starts it; internal members are
    /// reached by reflection.
    /// </summary>
    public class ApplicationLoginTests
    {
        const BindingFlags Internal = BindingFlags.Static | BindingFlags.NonPublic;
        static readonly Assembly s_plugIn = typeof(DialogSafetyConnectByID).Assembly;
        static readonly Type s_login = s_plugIn.GetType("PELTELOR.ElreVia.SafetyOnline.SK1.SosOnlineApplicationLogin", true);
        static readonly byte[] s_objectList = { 1, 2, 3, 4 };

        class AnsweringMessageService : IMessageService
        {
            public PromptResult Answer;
            public readonly List<string> Prompts = new List<string>();
            public void Error(string stMessage) { }
            public void Warning(string stMessage) { }
            public void Information(string stMessage) { }
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Prompts.Add(stMessage); return Answer; }
            public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { selection = null; return Answer; }
        }

        static readonly object s_hostLock = new object();
        static bool s_bHostStarted;

        static AnsweringMessageService StartHost(PromptResult answer)
        {
            lock (s_hostLock)
            {
                if (!s_bHostStarted)
                    ComponentManager.Singleton.CreateSystemInstances(null);
                s_bHostStarted = true;
            }
            var messages = new AnsweringMessageService { Answer = answer };
            ((IEngine2)SystemInstances.Engine).SetMessageService(messages);
            return messages;
        }

        static object Call(string stMethod, params object[] args)
        {
            try { return s_login.GetMethod(stMethod, Internal).Invoke(null, args); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        static byte[] BootApplication(string stAppName, string stPinCrc)
        {
            return Encoding.UTF8.GetBytes("AppName=" + stAppName + "\nPinCrc=" + stPinCrc + "\n");
        }

        /// <summary>Runs one login: chunks of the device's object list and boot application, then the login itself.</summary>
        static bool Login(Guid device, byte[] objectListDevice, byte[] bootApplicationDevice, byte[] objectListProject, out bool bDoDownload)
        {
            Call("BeforeApplicationLogin");
            Call("SetCurrentDeviceObjectListChunksCallback", new byte[] { 9 }, "BAMeta2");
            for (int i = 0; i < objectListDevice.Length; i += 3)
                Call("SetCurrentDeviceObjectListChunksCallback", objectListDevice.Skip(i).Take(3).ToArray(), "BAMeta0");
            Call("SetCurrentDeviceObjectListChunksCallback", bootApplicationDevice, "BAMeta1");
            var project = new Dictionary<int, byte[]>();
            if (objectListProject != null)
                project.Add(2, objectListProject);
            object[] args = { device, "safety_node", "SafetyApp", project, null };
            bool bResult = (bool)Call("ApplicationLogin", args);
            bDoDownload = (bool)args[4];
            return bResult;
        }

        static HashSet<int> Confirmations(Guid device)
        {
            var all = (Dictionary<Guid, HashSet<int>>)s_plugIn.GetType("PELTELOR.ElreVia.SafetyOnline.SK1.SosOnlineController", true)
                .GetField("s_dictDialogConfirmations", Internal).GetValue(null);
            HashSet<int> confirmations;
            return all.TryGetValue(device, out confirmations) ? confirmations : new HashSet<int>();
        }

        [Fact]
        public void LoginToTheUnchangedApplication_IsConfirmedWithoutDownload_UntilTheLoginEnds()
        {
            var messages = StartHost(PromptResult.No);
            Guid device = Guid.NewGuid();
            bool bDoDownload;

            Assert.True(Login(device, s_objectList, BootApplication("SafetyApp", ""), (byte[])s_objectList.Clone(), out bDoDownload));

            Assert.False(bDoDownload);
            Assert.Empty(messages.Prompts);
            Assert.Contains(6, Confirmations(device));
            Call("EndApplicationLogin", device);
            Assert.DoesNotContain(6, Confirmations(device));
        }

        [Theory]
        [InlineData("", "no safety application")]
        [InlineData("OtherApp", "Another safety application")]
        [InlineData("SafetyApp", "differs from the project's")]
        public void LoginWhereTheDeviceDiffers_AsksTheUserAndDownloads(string stAppNameDevice, string stQuestion)
        {
            var messages = StartHost(PromptResult.Yes);
            Guid device = Guid.NewGuid();
            bool bDoDownload;

            Assert.True(Login(device, s_objectList, BootApplication(stAppNameDevice, ""), new byte[] { 1, 2, 3 }, out bDoDownload));

            Assert.True(bDoDownload);
            Assert.Contains(stQuestion, Assert.Single(messages.Prompts));
            Assert.Contains("safety_node", messages.Prompts[0]);
            Assert.Contains(6, Confirmations(device));

            messages.Answer = PromptResult.No;
            Guid refused = Guid.NewGuid();
            Assert.False(Login(refused, s_objectList, BootApplication(stAppNameDevice, ""), new byte[] { 1, 2, 3 }, out bDoDownload));
            Assert.Empty(Confirmations(refused));
        }

        [Theory]
        [InlineData(DialogResult.OK, true)]
        [InlineData(DialogResult.Cancel, false)]
        public void LoginToTheUnchangedApplicationWithPin_TakesTheResultOfThePinDialog(DialogResult pinDialogResult, bool bExpected)
        {
            StartHost(PromptResult.No);
            Type testHelper = s_plugIn.GetType("PELTELOR.ElreVia.SafetyOnline.SK1.SrtsTestHelper", true);
            object manager = Activator.CreateInstance(testHelper.GetNestedType("DataManipulationMgr", BindingFlags.NonPublic), true);
            manager.GetType().GetProperty("ModulTestObject", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, pinDialogResult);
            testHelper.GetProperty("DataManipulationManager", Internal).SetValue(null, manager);
            try
            {
                Guid device = Guid.NewGuid();
                bool bDoDownload;
                Assert.Equal(bExpected, Login(device, s_objectList, BootApplication("SafetyApp", "4F2A"), (byte[])s_objectList.Clone(), out bDoDownload));
                Assert.False(bDoDownload);
                Assert.Equal(bExpected, Confirmations(device).Contains(6));
            }
            finally
            {
                testHelper.GetProperty("DataManipulationManager", Internal).SetValue(null, null);
            }
        }

        [Fact]
        public void Login_RejectsCallsOutsideALogin_AndTreatsUnreadableOrMissingDataAsItsCodeSays()
        {
            var messages = StartHost(PromptResult.Yes);
            bool bDoDownload;
            object[] args = { Guid.NewGuid(), "safety_node", "SafetyApp", new Dictionary<int, byte[]>(), null };

            // A login that was not begun, or is begun with a node name of 80 characters, is refused.
            Assert.Throws<ArgumentException>(() => Call("ApplicationLogin", args));
            Call("BeforeApplicationLogin");
            args[1] = new string('n', 80);
            Assert.Throws<ArgumentException>(() => Call("ApplicationLogin", args));
            Assert.Throws<ArgumentException>(() => Call("SetCurrentDeviceObjectListChunksCallback", null, "BAMeta0"));

            // An unreadable boot application counts as none: a new application is offered.
            Assert.True(Login(Guid.NewGuid(), s_objectList, new byte[] { 0x41, 0x42 }, s_objectList, out bDoDownload));
            Assert.True(bDoDownload);
            Assert.Contains("no safety application", Assert.Single(messages.Prompts));

            // The same application without the project's object list (key 2) ends the login unconfirmed.
            Guid device = Guid.NewGuid();
            Assert.False(Login(device, s_objectList, BootApplication("SafetyApp", ""), null, out bDoDownload));
            Assert.Empty(Confirmations(device));
        }
    }
}
