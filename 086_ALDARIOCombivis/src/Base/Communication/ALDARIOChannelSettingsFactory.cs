/*
 * Builds serial or UDP channel-settings objects, passing the baud rate or host, port, node and
 * timeout straight to the matching settings constructor.
 */
using ALDARIO.Combivis.Base.Communication;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System;

namespace ALDARIO.Combivis.Base.Communication
{
  [TypeGuid("{AB6F25AE-B27B-4FC8-92BD-417057D1A346}")]
  class ALDARIOChannelSettingsFactory : IKEBChannelSettingsFactory
  {
    public IKEBChannelSettingsSERIAL CreateSerial(int baud, int port, int node, int timeout)
    {
      return new ALDARIOChannelSettingsSERIAL(baud, port, node, timeout);
    }

    public IKEBChannelSettingsUDP CreateUDP(string host, UInt16 port, int node, int timeout)
    {
      return new ALDARIOChannelSettingsUDP(host, port, node, timeout);
    }
  }
}
