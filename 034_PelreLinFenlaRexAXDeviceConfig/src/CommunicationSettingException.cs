/*
 * An exception type whose only addition is a constructor that takes a message.
 */
using System;
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class CommunicationSettingException : Exception
    {
        public CommunicationSettingException(String message) : base(message)
        {
            
        }
    }
}
