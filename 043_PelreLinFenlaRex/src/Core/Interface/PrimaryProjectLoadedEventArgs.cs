/*
 * Event data giving the handle, profile object and profile name of a loaded primary project; all
 * three are set once in the constructor and stored without validation or copying.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System;
namespace PelreLin.FenlaRex.Core.Interface
{
    public class PrimaryProjectLoadedEventArgs : EventArgs
    {

        public int ProjectHandle { get; private set; }
        public Profile Profile { get; private set; }
        public string ProfileName { get; private set; }

        public PrimaryProjectLoadedEventArgs(int nProjectHandle, Profile profile, string stProfileName)
        {
            ProjectHandle = nProjectHandle;
            Profile = profile;
            ProfileName = stProfileName;
        }
    }
}
