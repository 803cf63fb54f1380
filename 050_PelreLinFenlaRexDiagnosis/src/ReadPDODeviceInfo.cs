using System;
using Newtonsoft.Json;
namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// Device info of read pdo
    /// </summary>
    public class ReadPDODeviceInfo
    {
        /// <summary>
        /// The device type
        /// </summary>
        [JsonProperty("type")]
        public int Type
        {
            get;
            set;
        }

        /// <summary>
        /// Get device id
        /// </summary>
        [JsonProperty("id")]
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// The master device guid
        /// </summary>
        public Guid MasterGuid
        {
            // Not mapped from JSON; only the properties marked with JsonProperty are filled from
            // the config file, so these keep their defaults unless set in code.
            get;
            set;
        } = Guid.Empty;

        /// <summary>
        /// The slave device guid
        /// </summary>
        public Guid SlaveGuid
        {
            get;
            set;
        } = Guid.Empty;

        /// <summary>
        /// Connect id, default value is -1
        /// </summary>
        public int ConnectorId
        {
            // -1 marks that no connector has been assigned.
            get;
            set;
        } = -1;

        /// <summary>
        /// Get index
        /// </summary>
        [JsonProperty("index")]
        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// Get sub index
        /// </summary>
        [JsonProperty("subindex")]
        public int SubIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Get error code format, eg: ecat: AL{0:X3}, delta: 0x{0:X4}
        /// </summary>
        [JsonProperty("formatter")]
        public string ErrCodeFormatter
        {
            get;
            set;
        }
    }
}
