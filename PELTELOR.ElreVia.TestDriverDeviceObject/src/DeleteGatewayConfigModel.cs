// Missing code of part 261 (not shipped with it), written for this build: the settings of the step DeleteGateway (stored under
// the keys of the device driver 247's DeleteGateway).
namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    public class DeleteGatewayConfigModel : AbstractPropertyChangeModel
    {
        public const string GATEWAY_NAME = "GatewayName";
        public const string REMOVE_ALL = "RemoveAllGateways";

        string _stGatewayName = string.Empty;
        bool _bRemoveAll;

        public string GatewayName
        {
            get => _stGatewayName;
            set { _stGatewayName = value ?? string.Empty; NotifyPropertyChanged(nameof(GatewayName)); }
        }

        public bool RemoveAllGateways
        {
            get => _bRemoveAll;
            set { _bRemoveAll = value; NotifyPropertyChanged(nameof(RemoveAllGateways)); NotifyPropertyChanged(nameof(IsGatewayNameConfigurable)); }
        }

        /// <summary>A name is given only when not every gateway is removed.</summary>
        public bool IsGatewayNameConfigurable => !RemoveAllGateways;

        internal void Load(TestCaseData data)
        {
            RemoveAllGateways = data.ReadBool(REMOVE_ALL, false);
            GatewayName = data.ReadString(GATEWAY_NAME);
        }

        internal void Save(TestCaseData data)
        {
            data.UpdateBool(REMOVE_ALL, RemoveAllGateways);
            data.UpdateString(GATEWAY_NAME, RemoveAllGateways ? null : GatewayName);
        }
    }
}
