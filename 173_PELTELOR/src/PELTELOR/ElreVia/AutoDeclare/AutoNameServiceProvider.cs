/*
 * Supplies the auto-name service. It uses the service whose GUID is configured under OEM
 * customization Autodeclare/AutonameService when one can be created, and the built-in
 * AutoNameService otherwise. Each read creates a new instance.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AutoDeclare
{
    [TypeGuid("{7D4E44DB-A645-453F-B444-6B8B29A12843}")]
    public class AutoNameServiceProvider : IAutoNameServiceProvider
    {
        public IAutoNameService AutoNameSerice
        {
            get
            {
                IAutoNameService ans = null;
                if (APEnvironment.Engine.OEMCustomization.HasValue("Autodeclare", "AutonameService"))
                {
                    Guid ansGuid = (Guid)APEnvironment.Engine.OEMCustomization.GetValue("Autodeclare", "AutonameService");
                    ans = APEnvironment.TryCreateAutoNameService(ansGuid);
                }
                if (ans == null)
                {
                    ans = new AutoNameService();
                }
                return ans;
            }
        }
    }
}
