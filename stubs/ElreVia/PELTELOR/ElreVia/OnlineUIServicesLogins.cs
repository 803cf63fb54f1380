// Stand-in of the host (IDE core) type OnlineUIServicesLogins: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// The login of one application through the online services of the user interface (218), as an extension member: the
    /// interface has implementers without it. A service that has the member itself is asked; the stand-in's can't log in.
    /// </summary>
    public static class OnlineUIServicesLogins
    {
        extension(IOnlineUIServices4 services)
        {
            public void Login(Guid applicationGuid)
            {
                var method = services?.GetType().GetMethod("Login", new[] { typeof(Guid) });
                if (method == null)
                    throw new NotSupportedException("The online services can't log in.");
                method.Invoke(services, new object[] { applicationGuid });
            }
        }
    }
}
