/*
 * Maps the AX3 high-speed I/O functions (counters, timers, capture, compare, interrupt, SSI
 * encoder and pulse-output axes) onto display names, logical channel lists, physical pins and
 * project tree nodes. Subclasses supply channel numbering, grouping, identifier enumeration and
 * function classes through abstract members. A function identifier is parsed into a function type,
 * a channel number and an axis flag. That triple picks a child node under the device's project
 * node, which is found by its Guid, and a meta object is read from that node. Logical channels
 * from the per-type factory methods are matched against physical channels by group, channel id,
 * direction and accepted type, and that matching decides whether a function can be enabled. A
 * hardware configuration passed to the constructor turns on pin selection, which gives
 * pulse-output axes a looser enable check and pin settings read from that configuration.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HighSpeedIO.DeviceUpdate;
using PelreLin.FenlaRex.HighSpeedIO.View.AX3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
  /// <summary>
  /// AX3 型號的高速計數器設定解析器基底類別
  /// </summary>
  internal abstract partial class HsioConfigParserBase : IConfigurationParser3
  {
    #region Fields
    protected const int BIT_OF_BYTE = 8;
    protected const int BIT_OF_WORD = 16;

    /// <summary>
    /// 表示軸號的標識符
    /// </summary>
    private const string AXIS_ID = "Axis";

    /// <summary>
    /// 根物件
    /// </summary>
    protected IDeviceObject _highSpeedIoObject;

    /// <summary>
    /// 連線情境
    /// </summary>
    protected IConnectorContext _connectionContext;

    /// <summary>
    /// 硬體設定
    /// </summary>
    protected IHighSpeedIOConfig2 _config;
    #endregion // Fields

    #region CTor
    /// <summary>
    /// Initializes a new instance of the <see cref="HsioConfigParserBase"/> class.
    /// </summary>
    /// <param name="hsioDevObj">IDeviceObject</param>
    /// <param name="connectorContext">IConnectorContext</param>
    protected HsioConfigParserBase(IDeviceObject hsioDevObj, IConnectorContext connectorContext)
    {
      // The device object is dereferenced without a null check by HighSpeedIoObjectGuid, GetPSNode
      // and every EditorConfigData query below, so it has to be set before any of them is used.
      _highSpeedIoObject = hsioDevObj;
      // A null context is allowed; GetMetaObject then resolves the device's own meta object
      // through the project tree instead of through the context.
      _connectionContext = connectorContext;
      // A null configuration marks pin selection as unsupported, see CanSupportPinSelection.
      _config = null;
    }

    protected HsioConfigParserBase(IDeviceObject hsioDevObj, IConnectorContext connectorContext, IHighSpeedIOConfig2 config) : this(hsioDevObj, connectorContext)
    {
      // Runs after the chained constructor has cleared _config, so a configuration given here
      // turns on pin selection and the pulse-output-axis path in CanEnable, and is what
      // GetPhysicalChannelId4PoAxis reads.
      _config = config;
    }
    #endregion // CTor

    #region Properties
    /// <summary>
    /// 取得 HighSpeedIO設備物件的 Guid
    /// </summary>
    public System.Guid HighSpeedIoObjectGuid
    {
      get
      {
        // Root of every project-tree lookup in this class: each Get...Node method starts from the
        // node with this Guid.
        return _highSpeedIoObject.MetaObject.ObjectGuid;
      }
    }
    #endregion // Properties

    #region Get Information from Project
    /// <summary>
    /// 取得既有邏輯功能的標識
    /// </summary>
    /// <remarks>
    /// 將物件列舉並且轉換為邏輯功能的標識
    /// </remarks>
    /// <returns>既有邏輯功能的標識</returns>
    public abstract IList<string> GetLogicalFunctionIdentifier();

    /// <summary>
    /// 取得實體通道號碼
    /// </summary>
    /// <param name="type">邏輯通道類型</param>
    /// <param name="logicalChanId">邏輯通道號碼</param>
    /// <returns>實體通道號碼</returns>
    public abstract int GetPhysicalChannelId(LogicalChannelType type, int logicalChanId);

    /// <summary>
    /// 取得功能群組 ID
    /// </summary>
    /// <param name="type">邏輯通道類型</param>
    /// <param name="logicalChanId">邏輯通道號碼</param>
    /// <returns>功能群組 ID</returns>
    public abstract int GetGroupId(LogicalChannelType type, int logicalChanId);

    /// <summary>
    /// 取得實體通道列表
    /// </summary>
    /// <param name="hsioCfg">硬體設定</param>
    /// <returns>實體通道列表</returns>
    public abstract IList<IPhysicalChannel> GetPhysicalChannels(IHighSpeedIOConfig hsioCfg);

    /// <summary>
    /// 取得邏輯功能的類別
    /// </summary>
    /// <param name="functionIdentifier">功能標識符</param>
    /// <returns>類別</returns>
    public abstract Type GetLogicalFunctionClassType(string functionIdentifier);

    /// <summary>
    /// Every function type gets the same shared channel-match strategy instance unless a subclass
    /// overrides this.
    /// </summary>
    public virtual IUpdateStrategy GetUpdateStrategy(LogicalFunctionType type)
    {
      return ChannelMatchUpdateStrategy.Instance;
    }

    /// <summary>
    /// 取得以位元組為單位的內建IO設定檔標識的名稱
    /// </summary>
    /// <returns>
    /// 回傳 <c>HighSpeedIOConstants.DIO_IDENTIFIER</c>，<c>HSIO_DigitalIOCfg</c> 是 MODBUS 的部份，
    /// 機種需要有<c>MODBUS_SLAVE</c>或<c>MODBUS_MASTER</c>，這個功能才有效果
    /// </returns>
    public string GetDIOIdentifier()
    {
      // Same constant that GetMetaObject tests for, so passing this value there returns the meta
      // object of the DIO child node.
      return HighSpeedIOConstants.DIO_IDENTIFIER;
    }

    /// <summary>
    /// 取得以字為單位的內建IO設定檔標記
    /// </summary>
    /// <returns>回傳 <c>HighSpeedIOConstants.AIO_IDENTIFIER</c></returns>
    public string GetAIOIdentifier()
    {
      // Passing this value to GetMetaObject always returns null, because that identifier is mapped
      // to no node.
      return HighSpeedIOConstants.AIO_IDENTIFIER;
    }

    /// <summary>
    /// 取得命名通道的名稱格式
    /// </summary>
    /// <param name="type">邏輯通道類型(輸入或輸出)</param>
    /// <param name="logicalChanId">邏輯通道號碼</param>
    /// <param name="format">名稱格式</param>
    /// <returns>如果取得名稱格式而且格式不是 NULL 或 EMPTY 字串，則為TRUE 否則FALSE</returns>
    public virtual bool GetLogicalChannelNameFormat(LogicalChannelType type, int logicalChanId, out string format)
    {
      // The logical channel id is not used here; GetLogicalChannelName substitutes it later
      // wherever a format contains {0}.
      bool bResult = true;
      switch (type)
      {
        case LogicalChannelType.SSI_Clock:
          format = "SSI Clock";
          break;
        case LogicalChannelType.SSI_Data:
          format = "SSI Data";
          break;
        case LogicalChannelType.Counter_A:
          format = "Cnt CH{0} A Phase";
          break;
        case LogicalChannelType.Counter_B:
          format = "Cnt CH{0} B Phase";
          break;
        case LogicalChannelType.Counter_Z:
          format = "Cnt CH{0} Z Phase";
          break;
        case LogicalChannelType.Timer:
          format = "Tmr CH{0}";
          break;
        case LogicalChannelType.PO_Axis_LSP:
          format = "Po Axis CH{0} LSP";
          break;
        case LogicalChannelType.PO_Axis_LSN:
          format = "Po Axis CH{0} LSN";
          break;
        case LogicalChannelType.PO_Axis_Z:
          format = "Po Axis CH{0} Z";
          break;
        case LogicalChannelType.PO_Axis_DOG:
          format = "Po Axis CH{0} Home Switch";
          break;
        case LogicalChannelType.PO_Axis_A:
          format = "Po Axis CH{0} A";
          break;
        case LogicalChannelType.PO_Axis_B:
          format = "Po Axis CH{0} B";
          break;
        case LogicalChannelType.Interrupt:
          format = "Interrupt CH{0}";
          break;
        case LogicalChannelType.CoincidentOutput:
          format = "Cmp {0} CoincidentOutput";
          break;
        case LogicalChannelType.Capture:
          format = "Cap {0} ExternalTrigger";
          break;
        default:
          // Types without a name format yield a null format and false, which GetLogicalChannelName
          // turns into an empty name.
          format = null;
          bResult = false;
          break;
      }

      return bResult;
    }

    /// <summary>
    /// 取得可讀的通道名稱
    /// </summary>
    /// <param name="type">邏輯通道類型(輸入或輸出)</param>
    /// <param name="logicalChanId">邏輯通道號碼</param>
    /// <returns>是否可以取得可讀的通道名稱</returns>
    public virtual string GetLogicalChannelName(LogicalChannelType type, int logicalChanId)
    {
      string format;
      string strChanName = string.Empty;
      if (this.GetLogicalChannelNameFormat(type, logicalChanId, out format))
      {
        // For example Counter_A with id 2 gives "Cnt CH2 A Phase", while SSI_Clock has no
        // placeholder and comes back unchanged as "SSI Clock".
        strChanName = format.Contains("{0}") ? string.Format(format, logicalChanId.ToString()) : format;
      }

      return strChanName;
    }

    /// <summary>
    /// 取得可讀的邏輯功能名稱
    /// </summary>
    /// <remarks>
    /// To get the common name for "Counter0 /1 /2", using function type <c>Counter</c> withLog
    /// logical channel ID "'0','1','2'". Please refer to the "enum LogicalChannelType".
    /// </remarks>
    /// <param name="type">邏輯功能類型, 請參閱 <c>enum LogicalFunctionType</c></param>
    /// <param name="logicalChanId">邏輯通道號碼</param>
    /// <param name="logicalChannelList">邏輯通道清單</param>
    /// <returns>邏輯功能名稱</returns>
    public virtual string GetLogicalFunctionName(LogicalFunctionType type, int logicalChanId, IList<ILogicalChannel> logicalChannelList)
    {
      // Most types format a localized resource string with the channel id. Interrupt is named
      // after its pin instead, and unknown types give an empty string. The logical channel list is
      // not read in this base version.
      switch (type)
      {
        case LogicalFunctionType.SSI:
          return Resources.LOGIC_FUNCTION_SSI;
        case LogicalFunctionType.Cnt:
          return string.Format(Resources.LOGIC_FUNCTION_COUNTER, logicalChanId);
        case LogicalFunctionType.Tmr:
          return string.Format(Resources.LOGIC_FUNCTION_TIMER, logicalChanId);
        case LogicalFunctionType.Cap:
          return string.Format(Resources.LOGIC_FUNCTION_CAPTURE, logicalChanId);
        case LogicalFunctionType.Cmp:
          return string.Format(Resources.LOGIC_FUNCTION_COMPARE, logicalChanId);
        case LogicalFunctionType.Interrupt:
          return this.GetLogicalFunctionName4Interrupt(logicalChanId);
        case LogicalFunctionType.Po:
          return string.Format(Resources.LOGIC_FUNCTION_PO_AXIS, logicalChanId);
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// 取得中斷觸發功能名稱
    /// </summary>
    /// <param name="logicalChanId">邏輯通道號碼</param>
    /// <returns>實體腳位名稱</returns>
    private string GetLogicalFunctionName4Interrupt(int logicalChanId)
    {
      // Passing no physical channel makes GetPhysicalChannelName build the pin name from group and
      // physical channel id. An interrupt mapped to group 1 at physical id 3 would be named
      // "IX0.3".
      return this.GetPhysicalChannelName(LogicalChannelType.Interrupt, logicalChanId, null);
    }

    /// <summary>
    /// 取得邏輯功能的裝置名稱
    /// </summary>
    /// <param name="type">邏輯功能類型</param>
    /// <param name="channelId">邏輯通道 ID</param>
    /// <param name="logicalChannelList">邏輯通道清單</param>
    /// <returns>The device default name of logical function.</returns>
    public virtual string GetDeviceDefaultName(LogicalFunctionType type, int channelId, IList<ILogicalChannel> logicalChannelList)
    {
      // Interrupt has no default device name here and, like any other unlisted type, yields an
      // empty string; for example Cnt with channel 1 gives "Counter_1".
      switch (type)
      {
        case LogicalFunctionType.SSI:
          return "SSI_Encoder";
        case LogicalFunctionType.Cnt:
          return string.Format("Counter_{0}", channelId);
        case LogicalFunctionType.Tmr:
          return string.Format("Timer_{0}", channelId);
        case LogicalFunctionType.Cap:
          return string.Format("Capture_{0}", channelId);
        case LogicalFunctionType.Cmp:
          return string.Format("Compare_{0}", channelId);
        case LogicalFunctionType.Po:
          return string.Format("Pulse_Output_Axis_{0}", channelId);
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// 取得實體通道名稱
    /// </summary>
    /// <param name="type">邏輯通道類型(輸入或輸出)</param>
    /// <param name="logicChanId">邏輯通道號碼</param>
    /// <param name="phyChan">The given physical channel.</param>
    /// <returns>實體通道名稱</returns>
    public virtual string GetPhysicalChannelName(LogicalChannelType type, int logicChanId, IPhysicalChannel phyChan)
    {
      // 如果此物件有實體通道
      if (phyChan != null)
      {
        // A supplied physical channel wins; the computed name below is only a fallback when no
        // channel is bound.
        return phyChan.Name;
      }

      // 如果沒有實體通道
      IOType chanType = this.GetIOType(type); // 輸入/輸出類型
      // Group and physical ids come from the subclass mapping: the group selects the address
      // prefix and the physical id selects the bit.
      int groupId = this.GetGroupId(type, logicChanId); // 功能類型(物理位置信息)
      int physicalChanId = this.GetPhysicalChannelId(type, logicChanId); // 實體通道號碼

      // Inputs in groups other than 0, 1 and 3 keep this null, so callers can receive null rather
      // than an empty string.
      string name = null;
      // Any non-input direction is named as an output bit QX0.n regardless of group, for example
      // physical id 1 gives QX0.1.
      if (chanType.Equals(IOType.Input))
      {
        if (groupId == 0) // 內建輸入點0-7(對乙太網路IO而言是0-10)
        {
          name = string.Format("IX2.{0}", physicalChanId);
        }
        else if (groupId == 1) // 功能輸入點
        {
          // Function inputs span two 8-bit addresses. Ids 0 to 7 map to IX0.0 to IX0.7, and any id
          // of 8 or more goes to IX1 with the id taken modulo 8, so physical id 10 becomes IX1.2.
          name = physicalChanId < 8 ? string.Format("IX0.{0}", physicalChanId) : string.Format("IX1.{0}", physicalChanId % 8);
        }
        else if (groupId == 3) // SSI檢查輸入點
        {
          // Group 3 gets a fixed name, ignoring the physical id.
          name = "SSI DATA";
        }
      }
      else
      {
        // 只有輸出點0-1
        name = string.Format("QX0.{0}", physicalChanId);
      }

      return name;
    }
    #endregion // Get Information from Project

    #region Create Logical Function
    /// <summary>
    /// 取得可用於功能類型的通道類型
    /// </summary>
    /// <param name="type">功能類型</param>
    /// <returns>通道類型</returns>
    public virtual IList<LogicalChannelType> GetComponentTypes(LogicalFunctionType type)
    {
      // A new list is returned on each call and stays empty for unknown types. Its order matches
      // the order in which the matching Create...Channels factory creates channels, for example
      // LSN, LSP, DOG, A, B, Z for pulse-output axes.
      List<LogicalChannelType> types = new List<LogicalChannelType>();

      switch (type)
      {
        case LogicalFunctionType.SSI:
          types.Add(LogicalChannelType.SSI_Clock);
          types.Add(LogicalChannelType.SSI_Data);
          break;

        case LogicalFunctionType.Cnt:
          types.Add(LogicalChannelType.Counter_A);
          types.Add(LogicalChannelType.Counter_B);
          types.Add(LogicalChannelType.Counter_Z);
          break;

        case LogicalFunctionType.Tmr:
          types.Add(LogicalChannelType.Timer);
          break;

        case LogicalFunctionType.Cap:
          types.Add(LogicalChannelType.Capture);
          break;

        case LogicalFunctionType.Cmp:
          types.Add(LogicalChannelType.CoincidentOutput);
          break;

        case LogicalFunctionType.Interrupt:
          types.Add(LogicalChannelType.Interrupt);
          break;

        case LogicalFunctionType.Po:
          types.Add(LogicalChannelType.PO_Axis_LSN);
          types.Add(LogicalChannelType.PO_Axis_LSP);
          types.Add(LogicalChannelType.PO_Axis_DOG);
          types.Add(LogicalChannelType.PO_Axis_A);
          types.Add(LogicalChannelType.PO_Axis_B);
          types.Add(LogicalChannelType.PO_Axis_Z);
          break;

        default:
          break;
      }

      return types;
    }

    private Func<ILogicalFunction, IList<IPhysicalChannel>, List<ILogicalChannel>> GetChannelsCreator(ILogicalFunction logicalFunction)
    {
      // The returned delegates are bound to this instance, so a subclass override of the virtual
      // CreateCounterChannels is what runs for counters; unmapped types return null.
      if (logicalFunction == null)
      {
        throw new ArgumentNullException("logicalFunction");
      }
      switch (logicalFunction.FunctionType)
      {
        case LogicalFunctionType.SSI:
          return this.CreateSSIChannels;
        case LogicalFunctionType.Cnt:
          return this.CreateCounterChannels;
        case LogicalFunctionType.Tmr:
          return this.CreateTimerChannels;
        case LogicalFunctionType.Cap:
          return this.CreateCaptureChannels;
        case LogicalFunctionType.Cmp:
          return this.CreateCompareChannels;
        case LogicalFunctionType.Interrupt:
          return this.CreateInterruptChannels;
        case LogicalFunctionType.Po:
          return this.CreatePulseOutputChannels;
        default:
          return null;
      }
    }

    /// <summary>
    /// 創建邏輯通達列表
    /// </summary>
    /// <param name="logicalFunction">功能類型</param>
    /// <param name="physicalChannels">實體通道列表</param>
    /// <returns>邏輯通道列表</returns>
    public virtual IList<ILogicalChannel> CreateLogicalComponents(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
    {
      if (logicalFunction == null)
      {
        throw new ArgumentNullException("logicalFunction");
      }

      // The result is always a fresh, non-null list. A missing factory, or a factory that returns
      // null or nothing, leaves it empty, so callers can iterate without checks.
      List<ILogicalChannel> channels = new List<ILogicalChannel>();
      var factoryMethod = GetChannelsCreator(logicalFunction);      
      List<ILogicalChannel> subChannels = factoryMethod?.Invoke(logicalFunction, physicalChannels);
      if (subChannels != null && subChannels.Any())
      {
        channels.AddRange(subChannels);
      }
      return channels;
    }
    #endregion // Create Logical Function

    #region Logical Function Identifier
    /// <summary>
    /// 解析功能標識符
    /// </summary>
    /// <param name="functionIdentifier">功能標識符</param>
    /// <param name="type">功能類型</param>
    /// <param name="logicalChanId">邏輯通道號碼</param>
    /// <param name="bAxis">是否屬於 Axis</param>
    /// <returns>標識符能否被解析</returns>
    public virtual bool TryParseLogicalFunctionIdentifier(string functionIdentifier, out LogicalFunctionType type, out int logicalChanId, out bool bAxis)
    {
      // Out values are reset first, so a failed parse leaves type 0, channel -1 and no axis flag.
      type = 0;
      logicalChanId = -1;
      bAxis = false;

      if (string.IsNullOrEmpty(functionIdentifier))
      {
        return false;
      }

      // Identifiers shorter than three characters are rejected before splitting, since the pattern
      // below needs at least two letters plus an underscore.
      if (functionIdentifier.Length < 3)
      {
        return false;
      }

      // An optional suffix after '/' marks an axis sub-function: "Cnt0_X/Axis" is parsed as
      // "Cnt0_X" with bAxis true. Any other suffix leaves bAxis false but is still stripped, and
      // segments after the second are ignored.
      string[] splits = functionIdentifier.Split('/');
      if (splits.Count() > 1)
      {
        functionIdentifier = splits[0];
        bAxis = splits[1].Equals(AXIS_ID, StringComparison.Ordinal);
      }

      // 使用截取字串的方式從標識符中獲取功能類型和ID, 比使用 enum parse 更為精準
      var regex = new Regex("(?<func>[A-Z|a-z]{2,})(?<id>\\d{1,2})*_.*");
      // The pattern is not anchored. It looks for at least two letters, optional digits and then
      // an underscore, so a name without an underscore fails.
      Match m = regex.Match(functionIdentifier);
      if (!m.Success)
      {
        return false;
      }

      // 如果拿到兩組value，其中之一一定為type，另一個则logicalChanId
      if (m.Groups.Count == 2)
      {
        return Enum.TryParse(m.Groups["func"].Value, out type) && int.TryParse(m.Groups["id"].Value, out logicalChanId);
      }
      // 如果拿到三組value，其中之一一定為type(指向captrue/compare)，另一個則logicalChanId(純SSI沒有ID)
      else if (m.Groups.Count == 3)
      {
        // Named groups are numbered after group 0 in order, so group 1 holds the letters and group
        // 2 the digits; "Tmr3_Foo" yields type Tmr and channel 3, and a failed enum parse sets
        // type back to 0.
        bool bTry = Enum.TryParse(m.Groups[1].Value, out type);

        // Type 等於 SSI 時，它的 channel Id永遠是 1 (無論備援或不保援)
        if (type == LogicalFunctionType.SSI)
        {
          // The digit group is not read for SSI, so "SSI_Encoder", which has no digits, still
          // parses.
          logicalChanId = 1;
          return bTry;
        }
        else
        {
          // For other types an empty digit group makes int.TryParse fail and set the channel to 0,
          // so "Cnt_X" is rejected.
          return bTry && int.TryParse(m.Groups[2].Value, out logicalChanId);
        }
      }

      return false;
    }
    #endregion // Logical Function Identifier

    /// <summary>
    /// 取得 Meta 物件以及STAT通訊物件
    /// </summary>
    /// <param name="functionIdentifier">功能標識符</param>
    /// <param name="bModify">是否開啟編輯模式</param>
    /// <returns>Meta 物件</returns>
    public virtual IMetaObject GetMetaObject(string functionIdentifier, bool bModify)
    {
      // Unlike the other lookups here, an empty identifier throws instead of returning null.
      if (string.IsNullOrEmpty(functionIdentifier))
      {
        throw new ArgumentException("functionIdentifier");
      }

      IPSNode node;
      // 取得 高速設備物件之Meta物件
      if (functionIdentifier.Equals(typeof(HighSpeedIoCfgBase).Name, StringComparison.Ordinal))
      {
        IMetaObject metaObj;
        // With a connection context, the device comes from the context and its meta object is
        // returned even when null. Without a context, the node found by Guid is used below.
        if(TryGetHsioMetaObject(bModify, out metaObj, out node))
        {
          return metaObj;
        }

        // The fallback through the project node is always read-only, whatever edit mode was
        // requested.
        bModify = false;
      }
      else if (functionIdentifier.Equals(HighSpeedIOConstants.DIO_IDENTIFIER, StringComparison.Ordinal)) // 取得 DIOConfig 通訊物件
      {
        node = GetDIONode(this.HighSpeedIoObjectGuid);
      }
      else if (functionIdentifier.Equals(HighSpeedIOConstants.AIO_IDENTIFIER, StringComparison.Ordinal))
      {
        node = null;
      } 
      else if (functionIdentifier.Equals(HighSpeedIOConstants.HSIO_CAPTURE_COMPARE, StringComparison.Ordinal))
      {
        node = GetCapCmpNode(this.HighSpeedIoObjectGuid);
      }
      else if (functionIdentifier.Equals(HighSpeedIOConstants.HSIO_PULSE_ENCODER, StringComparison.Ordinal))
      {
        node = GetPulseEncoderNode(this.HighSpeedIoObjectGuid);
      }
      else if (functionIdentifier.Equals(HighSpeedIOConstants.HSIO_PULSE_OUTPUT, StringComparison.Ordinal))
      {
        node = GetPulseOutputNode(this.HighSpeedIoObjectGuid);
      }
      else
      {
        // Any other identifier is treated as a logical function identifier such as "Cmp2_..." and
        // parsed into a specific child node.
        node = this.GetLogicalFunctionNode(functionIdentifier);
      }

      // 如果連其通訊物件都沒有找到，那就算了吧，這不是常見情況
      if (node == null)
      {
        return null;
      }

      // Returns null unless the node holds a device object.
      return this.GetMetaObject(node, bModify);
    }

    private bool TryGetHsioMetaObject(bool bModify, out IMetaObject metaObj, out IPSNode node)
    {
      node = null;
      metaObj = null;
      if (_connectionContext == null)
      {
        // The root node is handed back for the caller to read, and false tells GetMetaObject to
        // take that route.
        node = this.GetPSNode(this.HighSpeedIoObjectGuid);
        return false;
      }

      // GetDevice receives the edit flag directly; a null device gives a null meta object but
      // still counts as handled.
      var hsioObj = _connectionContext.GetDevice(bModify);
      metaObj = hsioObj?.MetaObject;
      return true;
    }

    private IPSNode GetLogicalFunctionNode(string functionIdentifier)
    {
      LogicalFunctionType type;
      int logicalChanId;
      bool bAxis;
      // An identifier that cannot be parsed gives no node, so GetMetaObject returns null.
      if(!TryParseLogicalFunctionIdentifier(functionIdentifier, out type, out logicalChanId, out bAxis))
      {
        return null;
      }

      return GetLogicalFunctionNode(type, logicalChanId, bAxis);
    }

    private IPSNode GetLogicalFunctionNode(LogicalFunctionType type, int channelId, bool bAxis)
    {
      IPSNode node;
      // Interrupt always resolves to the shared DIO node, and SSI ignores the channel id. Cnt and
      // SSI step one level deeper into an encoder-axis child when the identifier had the Axis
      // suffix. Cap, Cmp, Cnt, Po and Tmr use the channel id as the child node position.
      switch (type)
      {
        case LogicalFunctionType.Cap:
          node = this.GetCaptureNode(this.HighSpeedIoObjectGuid, channelId);
          break;
        case LogicalFunctionType.Cmp:
          node = this.GetCompareNode(this.HighSpeedIoObjectGuid, channelId);
          break;
        case LogicalFunctionType.Cnt:
          node = bAxis ? this.GetCounterAxisNode(this.HighSpeedIoObjectGuid, channelId)
                       : this.GetCounterNode(this.HighSpeedIoObjectGuid, channelId);
          break;
        case LogicalFunctionType.Interrupt:
          node = this.GetDIONode(this.HighSpeedIoObjectGuid);
          break;
        case LogicalFunctionType.Po:
          node = this.GetPoAxisNode(this.HighSpeedIoObjectGuid, channelId);
          break;
        case LogicalFunctionType.SSI:
          node = bAxis ? this.GetSSIEncoderAxisNode(this.HighSpeedIoObjectGuid)
                       : this.GetSSIEncoderNode(this.HighSpeedIoObjectGuid);
          break;
        case LogicalFunctionType.Tmr:
          node = this.GetTimerNode(this.HighSpeedIoObjectGuid, channelId);
          break;
        default:
          node = null;
          break;
      }

      return node;
    }

    /// <summary>
    /// 檢查指定位置是否可以啟用功能
    /// </summary>
    /// <param name="logicalFunction">邏輯功能</param>
    /// <param name="physicalChannels">可用的實體通道</param>
    /// <returns>能否啟用</returns>
    public virtual bool CanEnable(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
    {
      // Missing inputs make the function unavailable rather than throwing.
      if (physicalChannels == null || logicalFunction == null)
      {
        return false;
      }

      // Pulse-output axes take the pin-selection check only when a hardware configuration was
      // supplied; otherwise they go through the general check below.
      if (CanSupportPinSelection() && IsPoAxisLogicalFunction(logicalFunction))
      {
        return this.CanEnablePoAxis(logicalFunction, physicalChannels);
      }

      var logicalChannels = logicalFunction.LogicalChannels;
      // A function with no logical channels needs no pins and is reported as enabled.
      if (logicalChannels == null){return true; }
      // 找到此邏輯功能所有相關的實體通道
      foreach (var logicalChannel in logicalChannels)
      {
        // Each logical channel needs at least one matching physical channel that is free. If
        // Counter_A matches two pins and both are occupied, the function cannot be enabled, while
        // a single free pin is enough.
        var tempPhysicalChannels = this.FindPhysicalChannels(logicalChannel, physicalChannels);
        if (tempPhysicalChannels == null || !tempPhysicalChannels.Any())
        {
          return false;
        }

        // foreach 等同於Linq all()
        if (tempPhysicalChannels.All(chan => chan.IsOccupied))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// 找到與邏輯通道匹配的實體通道
    /// </summary>
    /// <param name="logicalChannel">邏輯通道物件</param>
    /// <param name="physicalChannels">實體通道物件列表</param>
    /// <returns>實體通道物件列表</returns>
    public virtual IList<IPhysicalChannel> FindPhysicalChannels(ILogicalChannel logicalChannel, IList<IPhysicalChannel> physicalChannels)
    {
      // A new list is returned in every case, empty when any input is missing.
      IList<IPhysicalChannel> physicalChannelList = new List<IPhysicalChannel>();
      if (logicalChannel == null || physicalChannels == null || !physicalChannels.Any())
      {
        return physicalChannelList;
      }

      LogicalChannelType type = logicalChannel.Type;
      int chanId = logicalChannel.ChannelId;
      // The logical channel's type and id go through the subclass mapping to get the group, pin id
      // and direction that a physical channel must have.
      int groupId = this.GetGroupId(type, chanId);
      int physicalChanId = this.GetPhysicalChannelId(type, chanId);
      IOType channelType = this.GetIOType(type);

      // Null entries in the physical list are skipped rather than failing the lookup.
      return physicalChannels.Where(channel => channel != null && this.IsValidLogicChannelType(channel, channelType, groupId, physicalChanId, type)).ToList();
    }

    /// <summary>
    /// 驗證邏輯通道類型
    /// </summary>
    /// <param name="chan">實體通道物件</param>
    /// <param name="channelType">通道類型</param>
    /// <param name="groupId">功能群組 ID</param>
    /// <param name="physicalChanId">實體通道 ID</param>
    /// <param name="type">功能類型</param>
    /// <returns>Whether the type of logical channel is valid.</returns>
    private bool IsValidLogicChannelType(IPhysicalChannel chan, IOType channelType, int groupId, int physicalChanId, LogicalChannelType type)
    {
      // A physical channel qualifies only when group, direction and accepted type all match, and
      // its id must also match unless the mapped physical id is -1. With -1, a mapping to group 1
      // matches every group-1 channel of the right direction that accepts the type.
      if (chan.GroupId != groupId)
      {
        return false;
      }
      if (physicalChanId != -1 && chan.ChannelId != physicalChanId)
      {
        return false;
      }
      if (chan.ChannelType != channelType)
      {
        return false;
      }
      if (!chan.IsValidType(type))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// 創建幾個計數器通道
    /// </summary>
    /// <param name="logicalFunction">計數器功能</param>
    /// <param name="physicalChannels">不需要判斷的實體通道</param>
    /// <returns>邏輯通道</returns>
    protected List<ILogicalChannel> CreateSSIChannels(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
    {
      // Both SSI channels are created with channel id -1 instead of the function's channel id.
      // None of the channel factories reads the physicalChannels argument.
      var subChannels = new List<ILogicalChannel>();
      ILogicalChannel tempChannel;
      tempChannel = new LogicalChannel(this, -1, LogicalChannelType.SSI_Clock);
      subChannels.Add(tempChannel);
      tempChannel = new LogicalChannel(this, -1, LogicalChannelType.SSI_Data);
      subChannels.Add(tempChannel);
      return subChannels;
    }

    /// <summary>
    /// 創建幾個計數器通道
    /// </summary>
    /// <param name="logicalFunction">計數器功能</param>
    /// <param name="physicalChannels">不需要判斷的實體通道</param>
    /// <returns>邏輯通道</returns>
    protected virtual List<ILogicalChannel> CreateCounterChannels(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
    {
      // Creates A, B and Z phase channels that share the function's channel id, in the order
      // listed by GetComponentTypes.
      var subChannels = new List<ILogicalChannel>();
      ILogicalChannel tempChannel;
      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.Counter_A);
      subChannels.Add(tempChannel);
      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.Counter_B);
      subChannels.Add(tempChannel);
      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.Counter_Z);
      subChannels.Add(tempChannel);
      return subChannels;
    }

    /// <summary>
    /// 創建幾個計時器通道
    /// </summary>
    /// <param name="funcStatus">計時器功能</param>
    /// <param name="physicalChannels">不需要判斷的實體通道</param>
    /// <returns>邏輯通道</returns>
    protected List<ILogicalChannel> CreateTimerChannels(ILogicalFunction funcStatus, IList<IPhysicalChannel> physicalChannels)
    {
      var subChannels = new List<ILogicalChannel>();
      ILogicalChannel tempChannel;
      // One Timer channel per timer function, numbered with the function's channel id.
      tempChannel = new LogicalChannel(this, funcStatus.ChannelId, LogicalChannelType.Timer);
      subChannels.Add(tempChannel);
      return subChannels;
    }

    /// <summary>
    /// 創建幾個外部捕捉通道
    /// </summary>
    /// <param name="logicalFunction">計時器功能</param>
    /// <param name="physicalChannels">不需要判斷的實體通道</param>
    /// <returns>邏輯通道</returns>
    protected List<ILogicalChannel> CreateCaptureChannels(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
    {
      var subChannels = new List<ILogicalChannel>();
      ILogicalChannel tempChannel;
      // Capture uses a single channel with the function's id, which GetLogicalChannelName renders
      // as "Cap n ExternalTrigger".
      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.Capture);
      subChannels.Add(tempChannel);
      return subChannels;
    }

    /// <summary>
    /// 創建幾個比較器通道
    /// </summary>
    /// <param name="logicalFunction">比較器功能</param>
    /// <param name="physicalChannels">不需要判斷的實體通道</param>
    /// <returns>邏輯通道</returns>
    protected List<ILogicalChannel> CreateCompareChannels(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
    {
      var subChannels = new List<ILogicalChannel>();
      ILogicalChannel tempChannel;
      // Compare uses a single coincident-output channel, named "Cmp n CoincidentOutput".
      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.CoincidentOutput);
      subChannels.Add(tempChannel);
      return subChannels;
    }

    /// <summary>
    /// 創建幾個中斷通道
    /// </summary>
    /// <param name="logicalFunction">中斷功能</param>
    /// <param name="physicalChannels">不需要判斷的實體通道</param>
    /// <returns>邏輯通道</returns>
    protected List<ILogicalChannel> CreateInterruptChannels(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
    {
      var subChannels = new List<ILogicalChannel>();
      ILogicalChannel tempChannel;
      // Interrupt uses one channel carrying the function's id; the same id drives the pin-based
      // name from GetLogicalFunctionName.
      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.Interrupt);
      subChannels.Add(tempChannel);
      return subChannels;
    }

    /// <summary>
    /// 創建幾個<c>Pulse Output</c>通道
    /// </summary>
    /// <param name="logicalFunction">中斷功能</param>
    /// <param name="physicalChannels">不需要判斷的實體通道</param>
    /// <returns>邏輯通道</returns>
    protected List<ILogicalChannel> CreatePulseOutputChannels(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
    {
      // Six channels are created for one axis: LSN, LSP, DOG (named "Home Switch" in channel
      // names), then A, B and Z, all carrying the axis number as channel id.
      var subChannels = new List<ILogicalChannel>();
      ILogicalChannel tempChannel;
      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.PO_Axis_LSN);
      subChannels.Add(tempChannel);
      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.PO_Axis_LSP);
      subChannels.Add(tempChannel);
      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.PO_Axis_DOG);
      subChannels.Add(tempChannel);

      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.PO_Axis_A);
      subChannels.Add(tempChannel);
      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.PO_Axis_B);
      subChannels.Add(tempChannel);
      tempChannel = new LogicalChannel(this, logicalFunction.ChannelId, LogicalChannelType.PO_Axis_Z);
      subChannels.Add(tempChannel);
      return subChannels;
    }

    /// <summary>
    /// 取得 MetaObject
    /// </summary>
    /// <param name="node">物件的 PSNode</param>
    /// <param name="bModify">是否開啟編輯模式</param>
    /// <returns>MetaObject</returns>
    protected IMetaObject GetMetaObject(IPSNode node, bool bModify = false)
    {
      // A null node and a node without a device object both give null, so callers need not check
      // the node's object type first.
      if (node == null)
      {
        return null;
      }
      if (!typeof(IDeviceObject).IsAssignableFrom(node.ObjectType))
      {
        return null;
      }

      // GetObject is asked for an editable object only when bModify is set.
      return node.GetObject(bModify).MetaObject;
    }

    /// <summary>
    /// 依照 Guid 取得 PSNode 的物件
    /// </summary>
    /// <remarks>
    /// Get by inner object, as the same project, will be faster than parameter object from
    /// constructor.
    /// </remarks>
    /// <param name="objGuid">物件 Guid</param>
    /// <returns>PSNode 的物件</returns>
    protected IPSNode GetPSNode(Guid objGuid)
    {
      // Looks the Guid up inside the same project as the device object, through the project handle
      // of its meta object.
      return APEnvironment.PSHelper.FindNode(objGuid, _highSpeedIoObject.MetaObject.ProjectHandle);
    }

    /// <summary>
    /// 取得指定子物件的PSNode
    /// </summary>
    /// <param name="nodes">子物件</param>
    /// <param name="subcategory">子分類</param>
    /// <returns>符合子目錄需求的物件PSNode。如果未找到指定物件，則返回 NULL</returns>
    private IPSNode GetPSNode(IPSNode[] nodes, string subcategory)
    {
      // Without a position, the first child that matches the subcategory is returned.
      return GetPSNode(nodes, subcategory, null);
    }

    /// <summary>
    /// 取得指定子物件的PSNode
    /// </summary>
    /// <param name="nodes">子物件</param>
    /// <param name="subcategory">子分類</param>
    /// <param name="position">特定位置</param>
    /// <returns>符合子目錄需求的物件PSNode。如果未找到指定物件，則返回 NULL</returns>
    private static IPSNode GetPSNode(IPSNode[] nodes, string subcategory, int? position)
    {
      var bCheckPosition = position.HasValue;
      // 在子物件裡面拿到 IOModule
      foreach (IPSNode node in nodes)
      {
        // With a position, only the child at that index is examined. If that child is not a device
        // of the wanted subcategory, the search stops with null instead of looking at later
        // children, so position 2 finds a counter only when the counter sits at index 2.
        if (bCheckPosition == false || node.Index == position.Value)
        {
          IDeviceObject device = APEnvironment.DeviceObjectHelper.GetDeviceObject(node);
          // EditorConfigData decides the match against the device object found for the node, so
          // nodes without a device object never match.
          if (device != null && EditorConfigData.Instance.IsMatchedDevice(device, subcategory))
          {
            return node;
          }
          else if(bCheckPosition)
          {
            // 當指定的位置與物件不相符時，則不再往後點分析
            return null;
          }
        }        
      }
      return null;
    }

    protected IPSNode GetChildNode(IPSNode parent, string subcategory, int? position)
    {
      if(parent == null)
      {
        return null;
      }
      // A childless parent gives null before any matching is tried.
      IPSNode[] childNodes = parent.GetNodes();
      if (!childNodes.Any())
      {
        return null;
      }
      // The position argument selects between the first-match search and the index-checked search.
      if (position.HasValue)
      {
        return GetPSNode(childNodes, subcategory, position);
      }
      else
      {
        return this.GetPSNode(childNodes, subcategory);
      }
    }

    /// <summary>
    /// Each node getter below first finds the device's root node by Guid and returns null if it is
    /// absent, then walks down one or two levels by subcategory.
    /// </summary>
    protected virtual IPSNode GetDIONode(Guid objGuid)
    {
      IPSNode psNode = this.GetPSNode(objGuid);
      if (psNode == null) return null; // 可能發生連線中斷
      return this.GetChildNode(psNode, HighSpeedIOConstants.HSIO_DIO, null);
    }

    protected virtual IPSNode GetSSIEncoderNode(Guid objGuid)
    {
      IPSNode psNode = this.GetPSNode(objGuid);
      if (psNode == null) return null; // 可能發生連線中斷
      return this.GetChildNode(psNode, HighSpeedIOConstants.HSIO_SSI_ENCODER, null);
    }

    protected virtual IPSNode GetSSIEncoderAxisNode(Guid objGuid)
    {
      // The SSI axis node is the encoder-axis child of the SSI encoder node under the root.
      IPSNode encoderNode = GetSSIEncoderNode(objGuid);
      if (encoderNode == null) return null; // 可能發生連線中斷

      return GetChildNode(encoderNode, HighSpeedIOConstants.HSIO_ENCODER_AXIS, null);
    }

    protected virtual IPSNode GetPulseEncoderNode(Guid objGuid)
    {
      IPSNode psNode = this.GetPSNode(objGuid);
      if (psNode == null) return null; // 可能發生連線中斷
      return this.GetChildNode(psNode, HighSpeedIOConstants.HSIO_PULSE_ENCODER, null);
    }

    protected virtual IPSNode GetCapCmpNode(Guid objGuid)
    {
      IPSNode psNode = this.GetPSNode(objGuid);
      if (psNode == null) return null; // 可能發生連線中斷
      return this.GetChildNode(psNode, HighSpeedIOConstants.HSIO_CAPTURE_COMPARE, null);
    }

    protected virtual IPSNode GetPulseOutputNode(Guid objGuid)    
    {
      IPSNode psNode = this.GetPSNode(objGuid);
      if (psNode == null) return null; // 可能發生連線中斷

      return this.GetChildNode(psNode, HighSpeedIOConstants.HSIO_PULSE_OUTPUT, null);     
    }

    protected virtual IPSNode GetCounterNode(Guid objGuid, int position)
    {
      // Counters and timers live under the pulse-encoder node and are picked by index, so the
      // logical channel id doubles as the child position.
      IPSNode pulseNode = GetPulseEncoderNode(objGuid);
      if (pulseNode == null) return null; // 可能發生連線中斷
      return this.GetChildNode(pulseNode, HighSpeedIOConstants.HSIO_COUNTER, position);
    }

    protected virtual IPSNode GetCounterAxisNode(Guid objGuid, int position)
    {
      // An axis under a counter is reached through the counter at the given position, then its
      // first encoder-axis child.
      IPSNode counterNode = GetCounterNode(objGuid, position);
      if (counterNode == null) return null; // 可能發生連線中斷

      return GetChildNode(counterNode, HighSpeedIOConstants.HSIO_ENCODER_AXIS, null);
    }

    protected virtual IPSNode GetTimerNode(Guid objGuid, int position)
    {
      IPSNode pulseNode = GetPulseEncoderNode(objGuid);
      if (pulseNode == null) return null; // 可能發生連線中斷
      return this.GetChildNode(pulseNode, HighSpeedIOConstants.HSIO_TIMER, position);
    }

    protected virtual IPSNode GetCaptureNode(Guid objGuid, int position)
    {
      // Capture and compare children share the capture/compare node and are picked by position the
      // same way.
      IPSNode cmpNode = GetCapCmpNode(objGuid);
      if (cmpNode == null) return null; // 可能發生連線中斷
      return this.GetChildNode(cmpNode, HighSpeedIOConstants.HSIO_CAPTURE, position);
    }

    protected virtual IPSNode GetCompareNode(Guid objGuid, int position)
    {
      IPSNode cmpNode = GetCapCmpNode(objGuid);
      if (cmpNode == null) return null; // 可能發生連線中斷
      return this.GetChildNode(cmpNode, HighSpeedIOConstants.HSIO_COMPARE, position);
    }

    protected virtual IPSNode GetPoAxisNode(Guid objGuid, int position)
    {
      // Pulse-output axes are children of the pulse-output node, found at the axis position.
      IPSNode poNode = this.GetPulseOutputNode(objGuid);
      if (poNode == null) return null; // 可能發生連線中斷
      return this.GetChildNode(poNode, HighSpeedIOConstants.HSIO_PO_AXIS, position);
    }
 


    /// <summary>
    /// 取得硬體設備辨識碼
    /// </summary>
    /// <param name="type">邏輯功能類型</param>
    /// <returns>設備辨識碼</returns>
    public virtual IDeviceIdentification GetDeviceIdentification(LogicalFunctionType type)
    {
      // Interrupt shares the DIO identification; types with no case leave the result null.
      IDeviceIdentification deviceIdentification = null;

      switch (type)
      {
        case LogicalFunctionType.Cnt:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_COUNTER, out deviceIdentification);
          break;

        case LogicalFunctionType.Tmr:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_TIMER, out deviceIdentification);
          break;

        case LogicalFunctionType.Cap:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_CAPTURE, out deviceIdentification);
          break;

        case LogicalFunctionType.Cmp:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_COMPARE, out deviceIdentification);
          break;

        case LogicalFunctionType.Po:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_PO_AXIS, out deviceIdentification);
          break;

        case LogicalFunctionType.SSI:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_SSI_ENCODER, out deviceIdentification);
          break;
        case LogicalFunctionType.Interrupt:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_DIO, out deviceIdentification);
          break;
      }
      return deviceIdentification;
    }

    /// <summary>
    /// 取得 Online help url
    /// </summary>
    /// <param name="pageIdentifier">頁面標記</param>
    /// <returns>Url</returns>
    public virtual IEnumerable<string> GetOnlineHelpUrls(string pageIdentifier)
    {
      IEnumerable<string> urlList = null;

      if (string.IsNullOrEmpty(pageIdentifier))
      {
        return urlList;
      }

      // Page identifiers are matched exactly and case-sensitively; an unknown page leaves the list
      // null, as does an empty identifier.
      switch (pageIdentifier)
      {
        case "CounterEditor":
          EditorConfigData.Instance.GetOnlineHelpUrls(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_COUNTER, out urlList);
          break;

        case "PoAxisEditor":
          EditorConfigData.Instance.GetOnlineHelpUrls(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_PO_AXIS, out urlList);
          break;

        case "BuiltInIOGeneralEditor":
          EditorConfigData.Instance.GetOnlineHelpUrls(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_BUILT_IN_IO, out urlList);
          break;

        case "DIO_Editor":
          EditorConfigData.Instance.GetOnlineHelpUrls(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_DIO, out urlList);
          break;

        case "SSIEncoderEditor":
          EditorConfigData.Instance.GetOnlineHelpUrls(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_SSI_ENCODER, out urlList);
          break;

        case "IECObjectsEditor":
          EditorConfigData.Instance.GetOnlineHelpUrls(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_IEC, out urlList);
          break;
      }

      return urlList;
    }

    /// <summary>
    /// 獲取父物件的硬體ID
    /// </summary>
    /// <param name="type">邏輯功能類型</param>
    /// <returns>父物件的硬體ID</returns>
    public virtual IDeviceIdentification GetParentDeviceIdentification(LogicalFunctionType type)
    {
      IDeviceIdentification deviceId;
      // Maps each function type to the subcategory of its parent node, the same mapping
      // GetParentIdentifier returns as a string. Cap and Cmp share one parent, as do Cnt and Tmr.
      switch (type)
      {
        case LogicalFunctionType.Cmp:
        case LogicalFunctionType.Cap:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_CAPTURE_COMPARE, out deviceId);
          return deviceId;

        case LogicalFunctionType.Cnt:
        case LogicalFunctionType.Tmr:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_PULSE_ENCODER, out deviceId);
          return deviceId;

        case LogicalFunctionType.SSI:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_BUILT_IN_IO, out deviceId);
          return deviceId;

        case LogicalFunctionType.Po:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_PULSE_OUTPUT, out deviceId);
          return deviceId;

        case LogicalFunctionType.Interrupt:
          EditorConfigData.Instance.GetDeviceIdentification(this._highSpeedIoObject, HighSpeedIOConstants.HSIO_DIO, out deviceId);
          return deviceId;

        default:
          return null;
      }
    }

    /// <summary>
    /// 取得 Page 顯示的類別
    /// </summary>
    /// <param name="pageIdentifier">頁面標記</param>
    /// <returns>類別</returns>
    public virtual Type GetEditorPageClassType(string pageIdentifier)
    {
      if (string.IsNullOrEmpty(pageIdentifier))
      {
        return null;
      }
      // Each known page id maps to its view type; unknown ids yield null.
      switch (pageIdentifier)
      {
        case "BuiltInIOGeneralEditor":
          return typeof(HsioGeneralView);
        case "DIO_Editor":
          return typeof(DIOConfigView);
        case "CounterEditor":
          return typeof(CounterView);
        case "SSIEncoderEditor":
          return typeof(SSIEncoderView);
        case "PoAxisEditor":
          return typeof(PoAxisView);
        default:
          return null;
      }
    }

    /// <summary>
    /// 讀取父物件的標識符
    /// </summary>
    /// <param name="type">邏輯功能類型</param>
    /// <returns>父物的標識符速</returns>
    public virtual string GetParentIdentifier(LogicalFunctionType type)
    {
      // Returns an empty string rather than null for unlisted types.
      switch (type)
      {
        case LogicalFunctionType.Cmp:
        case LogicalFunctionType.Cap:
          return HighSpeedIOConstants.HSIO_CAPTURE_COMPARE;

        case LogicalFunctionType.Cnt:
        case LogicalFunctionType.Tmr:
          return HighSpeedIOConstants.HSIO_PULSE_ENCODER;

        case LogicalFunctionType.SSI:
          return HighSpeedIOConstants.HSIO_BUILT_IN_IO;

        case LogicalFunctionType.Po:
          return HighSpeedIOConstants.HSIO_PULSE_OUTPUT;
        case LogicalFunctionType.Interrupt:
          return HighSpeedIOConstants.HSIO_DIO;
        default:
          return string.Empty;
      }
    }

    public bool CanSupportPinSelection()
    {
      // Pin selection depends only on whether a hardware configuration was passed to the
      // constructor.
      return _config != null;
    }

    /// <summary>
    /// 取得 Editor 頁面
    /// </summary>
    /// <param name="functionIdentifier">功能標識符</param>
    /// <returns>頁面</returns>
    public virtual Type GetPoInputLimitSettingClassType(string functionIdentifier)
    {
      // The same settings page type is returned for every identifier.
      return typeof(PoAxisPinSetting);
    }

    /// <summary>
    /// 取得可以進行 Limit Pin 自動選擇機能的邏輯功能識別符
    /// </summary>
    /// <returns>識別符列表</returns>
    public virtual IList<string> GetPoInputLimitSettingIdentifier()
    {
      // A new empty list by default, so no function offers automatic limit-pin selection unless a
      // subclass overrides this.
      return new List<string>();
    }

    protected bool IsPoAxisLogicalFunction(ILogicalFunction logicalFunction)
    {
      // The null check lets CanEnable route functions here without testing for null first.
      if (logicalFunction == null)
      {
        return false;
      }
      return logicalFunction.FunctionType == LogicalFunctionType.Po;
    }

    protected virtual bool CanEnablePoAxis(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels)
    {
      // Looser than the general check: a logical channel is rejected only when one of its matching
      // pins is an occupied output, so occupied input pins do not block the axis. If LSN matches
      // one occupied input, the axis can still be enabled, but each logical channel still needs at
      // least one matching pin.
      if (physicalChannels == null || logicalFunction == null)
      {
        return false;
      }

      var logicalChannels = logicalFunction.LogicalChannels;
      if (logicalChannels == null) { return true; }
      // 找到此邏輯功能所有相關的實體通道
      foreach (var logicalChannel in logicalChannels)
      {
        var tempPhysicalChannels = this.FindPhysicalChannels(logicalChannel, physicalChannels);
        if (tempPhysicalChannels == null || !tempPhysicalChannels.Any())
        {
          return false;
        }

        if (tempPhysicalChannels.Any(chan => chan.ChannelType == IOType.Output && chan.IsOccupied))
        {
          return false;
        }
      }
      return true;
    }

    protected int GetPhysicalChannelId4PoAxis(LogicalChannelType type, int logicalChanId)
    {
      // Reads the configured pin for this channel type and axis. _config is dereferenced directly,
      // so this applies only when CanSupportPinSelection is true.
      var setting = _config.PoAxisPinSettings.FirstOrDefault(i => i.ChannelType == type && i.AxisId == logicalChanId);
      if (setting == null) //compatible with old project file
      {
        // -1 is returned when no setting exists; FindPhysicalChannels treats a mapped id of -1 as
        // accepting any channel id in the group.
        return -1;
      }
      return setting.Value;
    }
  }
}
