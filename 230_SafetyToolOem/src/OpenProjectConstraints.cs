/*
 * Refuses to open a project file saved by a different product or carrying no product record, by
 * hooking the project loading event once all system instances exist. Only file streams whose name
 * ends in ".project", in any letter case, are checked; other loads pass untouched.
 */
namespace SafetyToolOem
{
    using System;
    using System.Globalization;
    using System.IO;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    [TypeGuid("{9ce8188d-49a1-4e4d-9b73-f2cdf787602b}")]
    [SystemInterface("SafetyToolOem.OpenProjectConstraints")]
    public sealed class OpenProjectConstraints
    {
        public OpenProjectConstraints()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += (s, e) => { SystemInstances.ObjectMgr.ProjectLoading += this.OnProjectLoading; };
        }

        private void OnProjectLoading(object sender, ProjectLoadingEventArgs e)
        {
            FileStream stream = e.Stream as FileStream;
            if (stream != null && Path.GetExtension(stream.Name).Equals(".project", System.StringComparison.OrdinalIgnoreCase))
            {
                // The registry is read from the start of the file, then the old position is
                // restored so the regular loader continues from where it was.
                long previousPosition = stream.Position;
                stream.Seek(0, SeekOrigin.Begin);
                License.IOccuranceRegistry registry = License.Plugin.CreateOccuranceRegistryService().Load(stream);
                stream.Seek(previousPosition, SeekOrigin.Begin);

                string productName = OemCustom.Instance.ProductName;
                if (registry != null)
                {
                    if (registry.ProductName != productName)
                    {
                        AP.MessageService.Error(string.Format(CultureInfo.InvariantCulture, Strings.OpenProjectConstraints_DifferentProduct, registry.ProductName));
                        // Cancelling with an exception stops the load after the user has seen the
                        // error naming the other product.
                        e.Cancel(new Exception());
                    }
                }
                else
                {
                    AP.MessageService.Error(Strings.OpenProjectConstraints_UnknowProduct);
                    e.Cancel(new Exception());
                }
            }
        }
    }
}
