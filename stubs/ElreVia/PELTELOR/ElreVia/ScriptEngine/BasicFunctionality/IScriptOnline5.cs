// Stand-in of the host (IDE core) type IScriptOnline5: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The "online" object of the scripts, as scripts call it.</summary>
    public interface IScriptOnline5
    {
        IScriptOnlineApplication create_online_application(IExtendedObject<IScriptObject> application);

        IScriptOnlineDevice create_online_device(IExtendedObject<IScriptObject> device = null);

        string UNFORCE { get; }

        string UNFORCE_RESTORE { get; }

        void set_default_credentials(string username, string password = null);

        void set_specific_credentials(object target, string username, string password = null);

        CredentialSourceKind auth_fallback_modes { get; set; }

        void clear_all_credentials();

        IScriptGateways gateways { get; }

        IScriptGatewayDrivers gateway_drivers { get; }

        void register_trusts_certificate(IExtendedObject<IScriptObject> device_object, TrustsCertificateCallback callback, string current_node_name = null);

        void unregister_trusts_certificate(IExtendedObject<IScriptObject> device_object, string current_node_name = null);

        void unregister_all_trusts_certificate();
    }
}
