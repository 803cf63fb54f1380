/*
 * Derives byte and channel counts for each direction from an I/O channel description. The
 * constructor reads the version, converts the input and output bit lengths to whole bytes, and
 * tallies channels by type and shape; the properties then expose these values read-only. Input and
 * output are handled by two mirrored passes over GetInChannels and GetOutChannels. Private
 * predicates passed to FindAll recognize two struct shapes: a composite of a 32-bit REAL32
 * followed by an 8-bit BOOL, and a pair of 8-bit BOOLs. INT channels are split into 16-bit and
 * 32-bit counts, and REAL32 channels are counted separately.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PELTELOR.ElreVia.DeviceEditorProfibus.Controls;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter;

namespace PELTELOR.ElreVia.Safety.GSDConverter
{
	[ConditionalActivateMessages("AP.Safety")]
	internal class IOStructureDesc
	{
		/// <summary>
		/// VERSION_INVALID stays in _version until the constructor casts channelInfo.GetVersion()
		/// to a byte.
		/// </summary>
		public static readonly byte VERSION_INVALID = 0;
		public static readonly byte VERSION1 = 1;
		public static readonly byte VERSION2 = 2;
		/// <summary>
		/// Bits per byte, used to turn bit lengths into byte counts.
		/// </summary>
		private const int BITS = 8;

		private byte _version = VERSION_INVALID;
		public byte Version
		{
			get { return _version; }
		}

		private ushort _inAddressRange;
		public ushort InAddressRange
		{
			get { return _inAddressRange; }
		}
		private ushort _countInputBytesComposite;
		public ushort CountInputBytesComposite
		{
			get { return _countInputBytesComposite; }
		}
		private ushort _countInputBytesU8U8;
		public ushort CountInputBytesU8U8
		{
			get { return _countInputBytesU8U8; }
		}
		private ushort _countInputChannelsBoolMax;
		public ushort CountInputChannelsBoolMax
		{
			get { return _countInputChannelsBoolMax; }
		}
		private ushort _countInputBytesBoolMax;
		public ushort CountInputBytesBoolMax
		{
			get { return _countInputBytesBoolMax; }
		}
		private ushort _countInputChannelsInt;
		public ushort CountInputChannelsInt
		{
			get { return _countInputChannelsInt; }
		}
		private ushort _countInputChannelsDInt;
		public ushort CountInputChannelsDInt
		{
			get { return _countInputChannelsDInt; }
		}
		private ushort _countInputChannelsReal;
		public ushort CountInputChannelsReal
		{
			get { return _countInputChannelsReal; }
		}
		private ushort _outAddressRange;
		public ushort OutAddressRange
		{
			get { return _outAddressRange; }
		}
		private ushort _countOutputBytesComposite;
		public ushort CountOutputBytesComposite
		{
			get { return _countOutputBytesComposite; }
		}
		private ushort _countOutputBytesU8U8;
		public ushort CountOutputBytesU8U8
		{
			get { return _countOutputBytesU8U8; }
		}
		private ushort _countOutputChannelsBool;
		public ushort CountOutputChannelsBool
		{
			get { return _countOutputChannelsBool; }
		}
		private ushort _countOutputBytesBool;
		public ushort CountOutputBytesBool
		{
			get { return _countOutputBytesBool; }
		}
		private ushort _countOutputChannelsInt;
		public ushort CountOutputChannelsInt
		{
			get { return _countOutputChannelsInt; }
		}
		private ushort _countOutputChannelsDInt;
		public ushort CountOutputChannelsDInt
		{
			get { return _countOutputChannelsDInt; }
		}
		private ushort _countOutputChannelsReal;
		public ushort CountOutputChannelsReal
		{
			get { return _countOutputChannelsReal; }
		}
		private IIOChannelInfo _channelInfo;
		internal IOStructureDesc(IIOChannelInfo channelInfo)
		{
			this._channelInfo = channelInfo;
			this._version = (byte)channelInfo.GetVersion();
			// Integer division truncates, so an input length of 20 bits yields an address range of
			// 2 bytes, not 3.
			_inAddressRange = (ushort)(channelInfo.GetInputLength() / BITS);
			// Each composite struct takes 5 bytes (32-bit REAL32 plus 8-bit BOOL), so three
			// matching input channels give 15.
			_countInputBytesComposite =
				(ushort)(5
				* channelInfo.GetInChannels().FindAll(this.CheckIsComposite).Count);
			// Each struct made of two 8-bit BOOLs counts as 2 bytes.
			_countInputBytesU8U8 =
				(ushort)(2
				* channelInfo.GetInChannels().FindAll(this.CheckIsU8U8).Count);
			// Sums the bit lengths of top-level BOOL channels only, because FindAll does not
			// descend into sub-channels, so BOOLs nested inside structs are not counted here.
			foreach (IChannelData channelData in channelInfo.GetInChannels().FindAll(this.CheckIsBool))
				_countInputChannelsBoolMax += (ushort)channelData.GetLength();
			// Rounds bits up to whole bytes: 9 BOOL bits give (9+7)/8 = 2 bytes, and 0 bits give
			// 0.
			_countInputBytesBoolMax = (ushort)((_countInputChannelsBoolMax + 7) / 8);
			// INT channels whose length is neither 16 nor 32 are counted nowhere, and types other
			// than INT and REAL32 fall through the switch without effect.
			foreach (IChannelData channelData in channelInfo.GetInChannels())
			{
				switch (channelData.GetChannelType())
				{
					case ChannelType.INT:
						if (channelData.GetLength() == 16)
							this._countInputChannelsInt++;
						else if (channelData.GetLength() == 32)
							this._countInputChannelsDInt++;
						break;
					case ChannelType.REAL32:
						this._countInputChannelsReal++;
						break;
				}
			}
			// The output pass repeats the input pass, using the output bit length and output
			// channels.
			_outAddressRange = (ushort)(channelInfo.GetOutputLength() / BITS);
			_countOutputBytesComposite =
				(ushort)(5
				* channelInfo.GetOutChannels().FindAll(this.CheckIsComposite).Count);
			_countOutputBytesU8U8 =
				(ushort)(2
				* channelInfo.GetOutChannels().FindAll(this.CheckIsU8U8).Count);
			foreach (IChannelData channelData in channelInfo.GetOutChannels().FindAll(this.CheckIsBool))
				this._countOutputChannelsBool += (ushort)channelData.GetLength();
			// Same round-up as for inputs: 17 bits give (17+7)/8 = 3 bytes.
			this._countOutputBytesBool = (ushort)((this._countOutputChannelsBool + 7) / BITS);
			foreach (IChannelData channelData in channelInfo.GetOutChannels())
			{
				switch (channelData.GetChannelType())
				{
					case ChannelType.INT:
						if (channelData.GetLength() == 16)
							this._countOutputChannelsInt++;
						else if (channelData.GetLength() == 32)
							this._countOutputChannelsDInt++;
						break;
					case ChannelType.REAL32:
						this._countOutputChannelsReal++;
						break;
				}
			}
		}
		/// <summary>
		/// Sub-channel order matters: REAL32 must come first and BOOL second. Non-STRUCT channels
		/// return false without their sub-channels being read.
		/// </summary>
		private bool CheckIsComposite(IChannelData match)
		{
			if (match.GetChannelType() == ChannelType.STRUCT)
			{
				List<IChannelData> subChannels = match.GetSubChannels();
				return subChannels.Count == 2
					&& subChannels[0].GetChannelType() == ChannelType.REAL32
					&& subChannels[0].GetLength() == 32
					&& subChannels[1].GetChannelType() == ChannelType.BOOL
					&& subChannels[1].GetLength() == 8;
			}
			return false;
		}
		/// <summary>
		/// Matches on type alone, because the caller sums each BOOL channel's bit length.
		/// </summary>
		private bool CheckIsBool(IChannelData match)
		{
			return match.GetChannelType() == ChannelType.BOOL;
		}
		/// <summary>
		/// True only for a STRUCT with exactly two sub-channels, both 8-bit BOOLs.
		/// </summary>
		private bool CheckIsU8U8(IChannelData match)
		{
			if (match.GetChannelType() == ChannelType.STRUCT)
			{
				List<IChannelData> subChannels = match.GetSubChannels();
				return subChannels.Count == 2
					&& subChannels[0].GetChannelType() == ChannelType.BOOL
					&& subChannels[0].GetLength() == 8
					&& subChannels[1].GetChannelType() == ChannelType.BOOL
					&& subChannels[1].GetLength() == 8;
			}
			return false;
		}
	}
}
