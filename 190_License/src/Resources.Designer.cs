// Resource class of this part (not shipped), written for this build with the names the part looks up; the .resx beside it holds them.
namespace License
{
    /// <summary>The pictures of the licence command (blank placeholders in this build).</summary>
    internal class Resources
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("License.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Icon Key
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("Key"); }
        }
    }
}
