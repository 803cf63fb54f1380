using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace PELTELOR.ElreVia.SoftMotion.Tests
{
    public class SoftMotionProfilesTests
    {
        static void WriteProfile(string stFile, string stVersion)
        {
            File.WriteAllText(stFile, "<LibraryProfile Version=\"" + stVersion + "\"><Resolution PlaceholderName=\"SM3_Basic\">SM3_Basic, " + stVersion + " (3S)</Resolution></LibraryProfile>");
        }

        [Fact]
        public void Singleton_LoadsTheProfilesOfTheConfiguredFolderAndFindsTheNewestNotNewerThanTheVersion()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            string stRoot = ComponentManager.Singleton.RootFolder;
            string stProfiles = Path.Combine(Path.GetTempPath(), "smprofiles-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(stRoot, "Settings"));
            File.WriteAllText(Path.Combine(stRoot, "Settings", "RepositoryLocations.ini"), "[Default]\nSoftMotion Profiles=" + stProfiles + "\n");
            Directory.CreateDirectory(stProfiles);
            WriteProfile(Path.Combine(stProfiles, "a.smprofile"), "4.0.0.0");
            WriteProfile(Path.Combine(stProfiles, "b.smprofile"), "3.5.0.0");
            File.WriteAllText(Path.Combine(stProfiles, "broken.smprofile"), "<LibraryProfile");
            Directory.CreateDirectory(Path.Combine(stRoot, "temp"));
            WriteProfile(Path.Combine(stRoot, "temp", "delivered.smprofile"), "4.2.0.0");
            Type pool = Assembly.Load("243_PELTELORElreViaSoftMotion").GetType("PELTELOR.ElreVia.SoftMotion.SoftMotionProfiles");

            object profiles = pool.GetProperty("Singleton").GetValue(null);
            var versions = ((IEnumerable)pool.GetProperty("AvailableVersions").GetValue(profiles)).Cast<Version>().ToArray();
            object match = pool.GetMethod("FindMatchingProfile").Invoke(profiles, new object[] { new Version(4, 1) });
            object none = pool.GetMethod("FindMatchingProfile").Invoke(profiles, new object[] { new Version(3, 0) });

            Assert.Equal(new[] { new Version(4, 2, 0, 0), new Version(4, 0, 0, 0), new Version(3, 5, 0, 0) }, versions);
            Assert.Equal("a.smprofile", match.GetType().GetProperty("Filename").GetValue(match));
            Assert.Null(none);
            Assert.True(File.Exists(Path.Combine(stProfiles, "delivered.smprofile")));
        }

        [Fact]
        public void Singleton_WithoutAProfileSectionInTheIni_LoadsTheProfilesOfTheStoredFolder()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            string stRoot = ComponentManager.Singleton.RootFolder;
            string stProfiles = Path.Combine(Path.GetTempPath(), "smprofiles-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(stProfiles);
            WriteProfile(Path.Combine(stProfiles, "a.smprofile"), "4.0.0.0");
            Directory.CreateDirectory(Path.Combine(stRoot, "Settings"));
            File.WriteAllText(Path.Combine(stRoot, "Settings", "RepositoryLocations.ini"), "[Other]\nSoftMotion Profiles=elsewhere\n");
            Assembly part = Assembly.Load("243_PELTELORElreViaSoftMotion");
            part.GetType("PELTELOR.ElreVia.SoftMotion.OptionHelper").GetMethod("SetProfileDirectory").Invoke(null, new object[] { stProfiles });
            Type pool = part.GetType("PELTELOR.ElreVia.SoftMotion.SoftMotionProfiles");
            FieldInfo singleton = pool.GetField("s_singleton", BindingFlags.Static | BindingFlags.NonPublic);
            singleton.SetValue(null, null);
            try
            {
                object profiles = pool.GetProperty("Singleton").GetValue(null);

                Assert.Equal(stProfiles, pool.GetProperty("ProfileBasePath").GetValue(profiles));
                Assert.Equal(new[] { new Version(4, 0, 0, 0) }, ((IEnumerable)pool.GetProperty("AvailableVersions").GetValue(profiles)).Cast<Version>());
            }
            finally
            {
                singleton.SetValue(null, null);
            }
        }
    
        [Fact]
        public void VersionChangeEventArgs_RefusesAChangeToTheSameVersion()
        {
            Type args = Assembly.Load("243_PELTELORElreViaSoftMotion").GetType("PELTELOR.ElreVia.SoftMotion.SoftMotionVersionChangeEventArgs");

            var ex = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(args, new Version(4, 1), new Version(4, 1)));

            Assert.IsType<ArgumentException>(ex.InnerException);
        }
    }
}
