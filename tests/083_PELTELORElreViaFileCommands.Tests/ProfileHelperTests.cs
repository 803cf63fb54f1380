using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace PELTELOR.ElreVia.FileCommands.Tests
{
    public class ProfileHelperTests
    {
        [Fact]
        public void GetProfile_FindsTheInstalledProfileByName()
        {
            MethodInfo getProfile = Assembly.Load("083_PELTELORElreViaFileCommands")
                .GetType("PELTELOR.ElreVia.FileCommands.ProfileHelper").GetMethod("GetProfile", BindingFlags.Static | BindingFlags.NonPublic);

            var profile = (Profile)getProfile.Invoke(null, new object[] { ProfileList.DefaultProfileName.ToLowerInvariant() });

            Assert.Same(ComponentManager.Singleton.ProfileList.GetProfile(ProfileList.DefaultProfileName), profile);
        }
    }
}
