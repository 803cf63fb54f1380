/*
 * Plain data holder tying a device reference and channel ID to the channel settings used for it,
 * plus a client lock marker.
 */
namespace ALDARIO.Combivis.Base.Communication
{
  class DeviceChannel
  {
    #region fields
    private ushort _deviceReference;
    private int _channelID;
    private IKEBChannelSettingsBase _channelSettings;
    /// <summary>
    /// Starts at -1; this class only stores the value and never checks it.
    /// </summary>
    private int _lockedFromClient = -1;
    #endregion

    #region properties
    public int LockedFromClient
    {
      get { return _lockedFromClient; }
      set { _lockedFromClient = value; }
    }

    public ushort DeviceReference
    {
      get { return _deviceReference; }
      set { _deviceReference = value; }
    }

    public int ChannelID
    {
      get { return _channelID; }
      set { _channelID = value; }
    }

    public IKEBChannelSettingsBase ChannelSettings
    {
      get { return _channelSettings; }
      set { _channelSettings = value; }
    }
    #endregion
  }
}
