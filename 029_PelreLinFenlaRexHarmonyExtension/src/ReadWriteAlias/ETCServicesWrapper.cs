/*
 * Sends an alias-address service to an EtherCAT slave through the environment's ETC services
 * object. Callers set MasterGuid and SlaveAddress, which pass straight through to that object,
 * then call SendAliasAddressService with an ETCAliasAddressCommand. The writer callback serialises
 * the command, and the reader callback accepts any reply. CloseService stops the underlying
 * service.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ReadWriteAlias
{
    /// <summary>
    /// ETC服务接口包装类(建议此类中所有方法和属性,具有基本业务功能)
    /// </summary>
    public class ETCServicesWrapper
    {
        /// <summary>
        /// Master的Guid(读写Slave AliasAddress前必须赋值)(创建ETCServicesWrapper包装类后必以赋值)
        /// </summary>
        public Guid MasterGuid
        {
            get { return this._etcServices.MasterGuid; }
            set { this._etcServices.MasterGuid = value; }
        }

        /// <summary>
        /// EtherCAT slave device 的地址, 读写 AliasAddress 前必须赋值
        /// </summary>
        public ushort SlaveAddress
        {
            get { return this._etcServices.SlaveAddress; }
            set { this._etcServices.SlaveAddress = value; }
        }

        /// <summary>
        /// 停止ETC服务
        /// </summary>
        public void CloseService()
        {
            this._etcServices.CloseService();
        }
        #region application layer

        internal bool SendAliasAddressService(ETCAliasAddressCommand cmd, AsyncCallback ServiceEndCallback)
        {
            // Sends the request as an eoeStation service with both callbacks and returns
            // SendETCService's result. ServiceEndCallback is handed on unchanged.
            return this._etcServices.SendETCService(
                ETCOnlineServiceType.eoeStation, 
                cmd, 
                new EtcWriterCallback(this.AliasAddressWriter),
                new EtcReaderCallback(this.AliasAddressReader),
                ServiceEndCallback);
        }

        private void AliasAddressWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            // Writes the alias as a ushort followed by one byte: 1 for auto-increment, 0
            // otherwise. Example: alias 100 with auto-increment writes 100, then 1. If the service
            // is not an ETCAliasAddressCommand, nothing is written.
            ETCAliasAddressCommand servie= etcService.Service as ETCAliasAddressCommand;
            if (servie != null)
            {
                writer.Write(servie.AliasAddress);
                writer.Write(servie.AutoIncrementAddress==true?(byte)1:(byte)0);
            }
        }

        private bool AliasAddressReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            // The reply is not parsed; every response is reported as handled.
            return true;
        }
        #endregion application layer

        /// <summary>
        /// Read once, when the wrapper is constructed, so all members of one wrapper act on the
        /// same services object.
        /// </summary>
        private readonly IETCServices _etcServices = APEnvironment.EtcServices;
    }

    /// <summary>
    /// ETCAliasAddress服务
    /// 不要直接引用
    /// </summary>
    internal class ETCAliasAddressCommand
    {
        /// <summary>
        /// Both values are fixed in the constructor and then only read, by AliasAddressWriter.
        /// </summary>
        private readonly ushort _uiAliasAddress;
        private readonly bool _bAutoIncrementAddress;

        public ETCAliasAddressCommand(ushort uiAliasAddress, bool bAutoIncrementAddress)
        {
            this._uiAliasAddress = uiAliasAddress;
            this._bAutoIncrementAddress = bAutoIncrementAddress;
        }

        public ushort AliasAddress
        {
            get { return this._uiAliasAddress; }
        }

        public bool AutoIncrementAddress
        {
            get { return this._bAutoIncrementAddress; }
        }
    }
}
