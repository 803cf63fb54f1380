// Missing file of this part (not shipped), written for this build with only the members its callers use.
namespace License
{
    /// <summary>The services of the licence plug-in for other plug-ins.</summary>
    public static class Plugin
    {
        public static IOccuranceRegistryService CreateOccuranceRegistryService()
        {
            return new OccuranceRegistryService();
        }
    }
}
