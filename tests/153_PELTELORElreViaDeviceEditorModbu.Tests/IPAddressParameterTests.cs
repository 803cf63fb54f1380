using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util.Tests
{
    public class IPAddressParameterTests
    {
        const long IP_PARAMETER = 1000;

        class Parameter : IParameter
        {
            public long Id { get; set; }
            public ChannelType ChannelType => ChannelType.NoChannel;
            public string Value { get; set; }
            public string DefaultValue => null;
            public string VisibleName => "IP address";
            public bool HasSubElements => true;
            public IDataElementCollection SubElements => null;
            public IDataElement this[string stIdentifier] => throw new System.Collections.Generic.KeyNotFoundException(stIdentifier);
            public AccessRight GetAccessRight(bool bOnline) => AccessRight.ReadWrite;
            public bool Download => true;
        }

        class ParameterSet : IParameterSet
        {
            public readonly List<IParameter> Parameters = new List<IParameter>();
            public int Count => Parameters.Count;
            public IParameter this[int nIndex] => Parameters[nIndex];
            public bool Contains(long lId) => GetParameter(lId) != null;
            public IParameter GetParameter(long lId) => Parameters.FirstOrDefault(p => p.Id == lId);
            public void RemoveParameter(long lId) => Parameters.RemoveAll(p => p.Id == lId);
            public IEnumerator GetEnumerator() => Parameters.GetEnumerator();
            public IParameter AddParameter(long lId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType) => throw new System.NotSupportedException();
        }

        [Fact]
        public void WrapsTheAddressBytesOfTheArrayValue()
        {
            byte[] loopback = IPAddress.Loopback.GetAddressBytes();
            var set = new ParameterSet();
            set.Parameters.Add(new Parameter { Id = IP_PARAMETER, Value = "[" + loopback[0] + ", 16#" + loopback[1].ToString("X") + ", " + loopback[2] + ", " + loopback[3] + "]" });
            var ip = new IPAddressParameter();

            ip.Attach(set, IP_PARAMETER);
            byte[] bytes = ip;

            Assert.Equal(loopback, bytes);
        }

        [Fact]
        public void MissingParameter_GivesNoBytes()
        {
            var ip = new IPAddressParameter();

            ip.Attach(new ParameterSet(), IP_PARAMETER);

            Assert.False(ip.Exists);
            Assert.Null(ip.AddressBytes);
        }
    }
}
