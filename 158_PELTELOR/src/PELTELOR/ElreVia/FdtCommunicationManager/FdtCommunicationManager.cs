using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Jigfdt.Fdt100;
using OEMFDTContainer.Runtime.Callbacks;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>
    /// Only one instance may exist per process; a second construction throws.
    /// </summary>
    [TypeGuid("{6A6E8514-C71F-4891-B1DE-3CD17CAEA591}")]
    public class FdtCommunicationManager : IFdtCommunicationManager, IEnvironmentCommChannels
    {
        /// <summary>
        /// Static flag is never reset, so even after the first instance is gone a new one cannot be
        /// created.
        /// </summary>
        private static bool s_bIsAlreadyInstanciated = false;
        private List<FdtCommunicationChannel> _commChannels = new List<FdtCommunicationChannel>();


        public FdtCommunicationManager()
        {
            if (s_bIsAlreadyInstanciated)
            {
                throw new InvalidOperationException("FdtCommunicationManager already instanciated!");
            }
            FdtCommunicationManager.s_bIsAlreadyInstanciated = true;
        }

		#region IEnvironmentCommChannels Members

		/// <summary>
		/// This function gets a channel reference from the existing ones
		/// and creates a channel according to the input parameter, if the channel
		/// doesn't exist yet.
		/// </summary>
		/// <param name="channelID"></param>
		/// <returns></returns>
		public object GetChannelReference(string channelID)
		{
		    // Lookup is by exact, case-sensitive channel ID; an unknown ID creates and registers a
		    // new channel, so repeated calls with the same ID share one channel object.
		    foreach(FdtCommunicationChannel commChannel in _commChannels)
            {
                if(commChannel.ChannelID == channelID)
                {
                    return commChannel;
                }
            }
            FdtCommunicationChannel newCommChannel = new FdtCommunicationChannel(channelID);
            _commChannels.Add(newCommChannel);
            return newCommChannel;
        }

		/// <summary>
		/// This function releases a channel reference and removes
		/// the channel from the list of existing channels.
		/// </summary>
		/// <param name="channelID"></param>
		public void ReleaseChannelReference(string channelID)
		{
		    // Only the first matching channel is removed; breaking right after Remove keeps the
		    // foreach from continuing over a modified list.
		    foreach(FdtCommunicationChannel commChannel in _commChannels)
            {
                if(commChannel.ChannelID == channelID)
                {
                    // Clearing the ID means any caller still holding this channel no longer
                    // matches it in later lookups.
                    commChannel.ChannelID = string.Empty;
                    _commChannels.Remove(commChannel);
                    break;
                }
            }
        }

        /// <summary>
        /// The manager itself has no channel identity; the setter ignores writes.
        /// </summary>
        public string ChannelID
        {
            get
			{ 
				return string.Empty;
			}
			set
			{
			}
        }

        public string ChannelCaption
        {
            get
			{
                return "ElreVia Communication Channel";
            }
			set
			{
			}
		}

        #endregion
    }
}
