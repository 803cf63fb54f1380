/*
 * Stamps the project's occurrence registry with the running product's name and version on every
 * save, loading the existing registry or creating a new one when the project has none.
 * OpenProjectConstraints later reads this registry on load and refuses files whose product name
 * differs.
 */
namespace SafetyToolOem
{
    using System;

    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{043F50E3-91EE-4795-8420-45F920886208}")]
    [SystemInterface("SafetyToolOem.SaveOcurranceRegistry")]
    public sealed class SaveOcurranceRegistry
    {
        public SaveOcurranceRegistry()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += (s, e) => { AP.ObjectMgr.ProjectSaving += OnProjectSaving; };
        }

        private void OnProjectSaving(object sender, PELTELOR.ElreVia.Core.Objects.ProjectSavingEventArgs e)
        {
            License.IOccuranceRegistryService service = License.Plugin.CreateOccuranceRegistryService();
            License.IOccuranceRegistry registry = service.Load(e.ProjectHandle) ?? service.Create();
            registry.ProductName = Key.SoftwareInformation.ProductName;
            registry.ProductVersion = Key.SoftwareInformation.CurrentVersion.Version.ToString();
            service.Save(e.ProjectHandle, registry);
        }
    }
}
