/*
 * Models a pin identified by an integer channel, where equality, hashing and the == and !=
 * operators all depend on the channel number alone, so two pins with the same channel act as one
 * key whatever their display names.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    internal class PoAxisPin : IEquatable<PoAxisPin>
    {
        private readonly string _displayName;

        public PoAxisPin(int channelId, string displayName)
        {
            ChannelId = channelId;
            _displayName = displayName;
        }

        public int ChannelId { get; private set; }

        public string DisplayName
        {
            get
            {
                // Any negative channel, such as -1, shows as "None" and the stored name is
                // ignored.
                if (ChannelId < 0)
                {
                    return "None";
                }

                return _displayName;
            }
        }

        public static bool operator ==(PoAxisPin obj1, PoAxisPin obj2)
        {
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }

            // The references differ here, so at most one side is null, and a null side makes them
            // unequal.
            if (ReferenceEquals(obj1, null))
            {
                return false;
            }

            if (ReferenceEquals(obj2, null))
            {
                return false;
            }

            return obj1.Equals(obj2);
        }

        public static bool operator !=(PoAxisPin obj1, PoAxisPin obj2)
        {
            return !(obj1 == obj2);
        }

        public bool Equals(PoAxisPin other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The display name is not compared, so channel 3 named "A" equals channel 3 named "B".
            return ChannelId.Equals(other.ChannelId);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PoAxisPin);
        }

        public override int GetHashCode()
        {
            // The hash uses only the channel, matching Equals, so equal pins hash alike.
            return ChannelId.GetHashCode();
        }

        public override string ToString()
        {
            // Channel 5 gives "Pin 5", whatever DisplayName returns.
            return string.Format("Pin {0}", ChannelId);
        }
    }
}
