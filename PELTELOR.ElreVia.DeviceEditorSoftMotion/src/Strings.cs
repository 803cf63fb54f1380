// Written for this build: 027's string resource class (its generated Strings.Designer.cs was not shipped); the texts are in Strings.resx.
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    using System.Globalization;
    using System.Resources;

    /// <exclude/>
    internal static class Strings
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceEditorSoftMotion.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string Axes
        {
            get { return ResourceManager.GetString("Axes", Culture); }
        }

        internal static string Axis
        {
            get { return ResourceManager.GetString("Axis", Culture); }
        }

        internal static string AxisGroups
        {
            get { return ResourceManager.GetString("AxisGroups", Culture); }
        }

        internal static string CNCInterpolators
        {
            get { return ResourceManager.GetString("CNCInterpolators", Culture); }
        }

        internal static string Instance
        {
            get { return ResourceManager.GetString("Instance", Culture); }
        }

        internal static string Instances
        {
            get { return ResourceManager.GetString("Instances", Culture); }
        }

        internal static string NumberOfAxes
        {
            get { return ResourceManager.GetString("NumberOfAxes", Culture); }
        }

        internal static string NumberOfAxisGroupsAndCNCInterpolators
        {
            get { return ResourceManager.GetString("NumberOfAxisGroupsAndCNCInterpolators", Culture); }
        }

        internal static string RealAxes
        {
            get { return ResourceManager.GetString("RealAxes", Culture); }
        }

        internal static string SoftMotion
        {
            get { return ResourceManager.GetString("SoftMotion", Culture); }
        }

        internal static string TheMaximumOfTheNumberOfRealAndVirtualAxes
        {
            get { return ResourceManager.GetString("TheMaximumOfTheNumberOfRealAndVirtualAxes", Culture); }
        }

        internal static string TheSoftMotionVersionHasToBeAtLeast
        {
            get { return ResourceManager.GetString("TheSoftMotionVersionHasToBeAtLeast", Culture); }
        }

        internal static string TheSumOfTheNumberOfAxisGroupsAndCNCInterpolators
        {
            get { return ResourceManager.GetString("TheSumOfTheNumberOfAxisGroupsAndCNCInterpolators", Culture); }
        }

        internal static string VirtualAxes
        {
            get { return ResourceManager.GetString("VirtualAxes", Culture); }
        }
    }
}
