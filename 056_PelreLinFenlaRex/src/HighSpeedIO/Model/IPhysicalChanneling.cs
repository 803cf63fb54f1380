/*
 * Models a physical I/O channel identified by group, channel number and direction. It records the
 * logical channels that own it and the logical channel types it accepts. By default a channel
 * accepts only one owner at a time, because CanAddOwner refuses once it is occupied. Equality and
 * hashing use only direction, group and channel number, so two instances with different Id values
 * can still be equal.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
	public class ChannelIdentifier
	{
		public int GroupId { get; set; }
		public int ChannelId { get; set; }
		public IOType ChannelType { get; set; }
	}

	public class PhysicalChannel : IPhysicalChannel
	{
		protected ChannelIdentifier _ChannelIdentifier;

		protected string _name;

		public PhysicalChannel(int id, int groupId, int channelId, IOType type, IHighSpeedIOConfig hsioCfg)
		{
			Id = id;

			// IOType.None is rejected, so every channel is either an input or an output kind.
			if (type == IOType.None)
				throw new ArgumentOutOfRangeException("type");
			
			_ChannelIdentifier
				= new ChannelIdentifier { GroupId = groupId, ChannelId = channelId, ChannelType = type };

			Owner = new List<ILogicalChannel>();
		}

		#region IPhysicalChanneling
		public int Id { get; private set; }

		public int GroupId
		{
			get { return _ChannelIdentifier.GroupId; }
		}

		public int ChannelId
		{
			get { return _ChannelIdentifier.ChannelId; }
		}

		public IOType ChannelType
		{
			get { return _ChannelIdentifier.ChannelType; }
		}

		public virtual string Name
		{
			get
			{
				// The name is built once and then cached. Inputs use "X" and every other type uses
				// "Y", so input group 2 channel 5 gives "X2.5".
				if (string.IsNullOrEmpty(_name))
				{
					string ioType = ChannelType == IOType.Input ? "X" : "Y";
					_name = string.Format("{0}{1}.{2}"
										, ioType
										, GroupId.ToString()
										, ChannelId.ToString());
				}

				return _name;
			}
		}

		public IList<ILogicalChannel> Owner { get; private set; }

		/// <summary>
		/// This stays at the default value until SetAcceptableType is called, and until then
		/// IsValidType returns false for every type.
		/// </summary>
		public virtual LogicalChannelType AcceptableType { get; private set; }

		public bool IsOccupied
		{
			get { return Owner.Count > 0; }
		}

		public virtual string LogicalName
		{
			get
			{
				// A logical name is shown only when exactly one owner exists and its name is
				// non-empty. Otherwise the general name is used, which is empty in this class.
				if (Owner.Count.Equals(1))
				{
					string lname = Owner[0].LogicalName;

					if (!string.IsNullOrEmpty(lname))
						return lname;

					return GetGeneralName();
				}
				else
				{
					return GetGeneralName();
				}
			}
		}

		protected virtual string GetGeneralName()
		{
			return string.Empty;
		}

		public virtual bool IsValidType(LogicalChannelType type)
		{
			// AcceptableType is treated as a flag set, so the check passes when any bit of type is
			// among the accepted bits.
			return (type & AcceptableType) != 0;
		}

		public LogicalChannelType SetAcceptableType(LogicalChannelType newType)
		{
			// The previous value is returned so that a caller can restore it.
			LogicalChannelType original = AcceptableType;
			AcceptableType = newType;
			return original;
		}

		public virtual bool AddOwner(ILogicalChannel owner)
		{
			if (CanAddOwner(owner))
			{
				Owner.Add(owner);
				return true;
			}
			return false;
		}

		public virtual void RemoveOwner(ILogicalChannel owner)
		{
			Owner.Remove(owner);
		}

		public virtual string GetDisplayName()
		{
			string str = ChannelId.ToString();

			// Input channel 3 becomes "IN 3" and output channel 3 becomes "OUT 3"; any other type
			// keeps just the number.
			switch (ChannelType)
			{
				case IOType.Input:
					str = "IN " + str;
					break;
				case IOType.Output:
					str = "OUT " + str;
					break;
			}

			return str;
		}
		#endregion IPhysicalChanneling

		/// <summary>
		/// Limits the channel to a single owner; subclasses may override this to allow sharing.
		/// </summary>
		protected virtual bool CanAddOwner(ILogicalChannel owner)
		{
			return !this.IsOccupied;
		}

		public override bool Equals(object obj)
		{
			var item = obj as IPhysicalChannel;
			if (item == null)
				return false;
			if (this.ChannelType != item.ChannelType)
				return false;
			if (this.GroupId != item.GroupId)
				return false;
			if (this.ChannelId != item.ChannelId)
				return false;
			return true;
		}

		public override int GetHashCode()
		{
			// With (int)ChannelType = t, group 2 and channel 5 hash to t*1000 + 205.
			int hashcode = (int)ChannelType * 1000 + GroupId * 100 + ChannelId;
			return hashcode;
		}
	}
}
