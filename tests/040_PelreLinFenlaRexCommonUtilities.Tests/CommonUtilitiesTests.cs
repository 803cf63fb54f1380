using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.Protector;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using Xunit;

namespace PelreLin.FenlaRex.CommonUtilities.Tests
{
    public class CommonUtilitiesTests
    {
        /// <summary>
        /// A protector whose built-in key is a key pair made for this test alone (its own key container).
        /// </summary>
        private class TestKeyProtector : SignatureProtectorBase
        {
            public readonly string Container = "CommonUtilitiesTests_" + Guid.NewGuid().ToString("N");
            protected override string KeyName => Container;

            public void DropKey()
            {
                using (var key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = Container }))
                {
                    key.PersistKeyInCsp = false;
                    key.Clear();
                }
            }
        }

        private static XmlDocument Manifest()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<FWPackage><General><Id>{6c1f4a2e-0d2b-4c59-9d57-2b1f0f3c8a11}</Id><Version>1.2.0</Version></General>"
                + "<Components><Component><Items><File><Path>fw.bin</Path><Hash>abc=</Hash></File></Items></Component></Components></FWPackage>");
            return doc;
        }

        [Fact]
        public void SignedManifestValidatesAndTamperedOneIsRefused()
        {
            var protector = new TestKeyProtector();
            try
            {
                XmlDocument doc = Manifest();
                Assert.True(protector.UseBuiltInKey);
                Assert.True(protector.Sign(doc));
                Assert.True(protector.TryGetDigestValue(doc, out string digest));
                Assert.False(string.IsNullOrEmpty(digest));

                var signed = new XmlDocument { PreserveWhitespace = true };
                signed.LoadXml(doc.OuterXml);
                Assert.True(new SignatureProtectorBase().Validate(signed));

                var tampered = new XmlDocument { PreserveWhitespace = true };
                tampered.LoadXml(doc.OuterXml.Replace("<Hash>abc=</Hash>", "<Hash>evil=</Hash>"));
                Assert.False(new SignatureProtectorBase().Validate(tampered));
            }
            finally
            {
                protector.DropKey();
            }
        }

        [Fact]
        public void UnsignedManifestIsRefusedWithAnError()
        {
            Assert.Throws<SignatureProtectorException>(() => new SignatureProtectorBase().Validate(Manifest()));
        }

        [Fact]
        public void FileContentHashMatchesOnlyTheUnchangedFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "firmware image");
                var protector = new FileContentProtectorBase();
                string hash = protector.GetHash(file);
                using (var same = new MemoryStream(Encoding.UTF8.GetBytes("firmware image")))
                    Assert.True(protector.Validate(same, hash));
                using (var changed = new MemoryStream(Encoding.UTF8.GetBytes("firmware imagE")))
                    Assert.False(protector.Validate(changed, hash));
            }
            finally
            {
                File.Delete(file);
            }
        }

        private class Record : Activity
        {
            private readonly List<string> _log;
            public Record(State owner, List<string> log) : base(owner) { _log = log; }
            public override void Execute() { _log.Add(Owner.DisplayName); }
        }

        private class Counter : ActivityWithParameter<bool>
        {
            public int Count;
            public override bool Execute() { return ++Count >= 2; }
        }

        [Fact]
        public void StateMachineRunsStatesUntilTheFinalOne()
        {
            var log = new List<string>();
            var start = new State { DisplayName = "Start" };
            var wait = new State { DisplayName = "Wait" };
            var done = new State { DisplayName = "Done", IsFinal = true };
            start.Entry = new Record(start, log);
            wait.Entry = new Record(wait, log);
            done.Entry = new Record(done, log);
            start.Transitions = new List<Transition> { new Transition { To = wait } };
            wait.Transitions = new List<Transition> { new Transition { Condition = new Counter(), To = done } };

            new StateMachine.StateMachine(start).Execute();

            Assert.Equal(new[] { "Start", "Wait", "Wait", "Done" }, log);
        }

        [Fact]
        public void StateMachineRunsTheEntryOfAStateWithoutTransitionsOnce()
        {
            var log = new List<string>();
            var start = new State { DisplayName = "Start" };
            var end = new State { DisplayName = "End" };
            start.Entry = new Record(start, log);
            end.Entry = new Record(end, log);
            start.Transitions = new List<Transition> { new Transition { To = end } };

            new StateMachine.StateMachine(start).Execute();

            Assert.Equal(new[] { "Start", "End" }, log);
        }

        [Fact]
        public void CustomSettingsFindSectionsAndSettingsByName()
        {
            var settings = new CustomSettings("<section name=\"Network\"><setting name=\"Port\">502</setting><setting name=\"Host\">localhost</setting></section>");
            Assert.Equal("502", settings.GetSettingValue("network", "PORT"));
            Assert.Null(settings.GetSettingValue("Network", "Missing"));
            Assert.Equal(new[] { "502", "localhost" }, settings.GetSettingValue("Network"));
            Assert.Empty(settings.GetSettingValue("Other"));
        }

        [Fact]
        public void VersionRangeMatchesBetweenItsBounds()
        {
            var filter = new CompatibleVersionFilter("1.2~2.0");
            Assert.True(filter.Match("1.5.3"));
            Assert.True(filter.Match("2.0"));
            Assert.False(filter.Match("2.0.1"));
            Assert.False(filter.Match("1.1"));
            Assert.False(filter.Match("not a version"));
        }

        [Fact]
        public void SingleVersionAndWildcardMatchTheVersionsThatBeginWithThem()
        {
            Assert.True(new CompatibleVersionFilter("1.2").Match("1.2"));
            Assert.True(new CompatibleVersionFilter("1.2").Match("1.2.7"));
            Assert.False(new CompatibleVersionFilter("1.2").Match("1.3"));
            Assert.True(new CompatibleVersionFilter("1.*").Match("1.0"));
            Assert.False(new CompatibleVersionFilter("1.*").Match("2.0"));
        }

        [Fact]
        public void WildcardInARangeOrBadTextIsRefused()
        {
            Assert.Throws<FormatException>(() => new CompatibleVersionFilter("1.*~2.0"));
            Assert.Throws<FormatException>(() => new CompatibleVersionFilter("1.2x"));
        }

        [Fact]
        public void LogServiceWritesMessagesThroughTheConfiguredLog()
        {
            // Beside the test assembly, and kept: log4net watches the folder of its configuration file.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logservice");
            Directory.CreateDirectory(folder);
            string logFile = Path.Combine(folder, "out.log");
            File.Delete(logFile);
            File.WriteAllText(Path.Combine(folder, "test.config"),
                "<log4net><appender name=\"File\" type=\"log4net.Appender.FileAppender\"><file value=\"" + logFile + "\" />"
                + "<immediateFlush value=\"true\" /><layout type=\"log4net.Layout.PatternLayout\"><conversionPattern value=\"%level %message%newline\" /></layout></appender>"
                + "<root><level value=\"DEBUG\" /><appender-ref ref=\"File\" /></root></log4net>");

            LogService.SetConfigFilePath(folder, "test.config");
            LogService.Info("Tests.Run", "started");
            LogService.ErrorFormat("Tests.Run", "code {0}", 7);
            log4net.LogManager.Shutdown();

            string text = File.ReadAllText(logFile);
            Assert.Contains("INFO Tests.Run - started", text);
            Assert.Contains("ERROR Tests.Run - code 7", text);
        }
    }
}
