/*
 * The delegate type of ITransMechBasicConfig.OnTransMechChanged, which passes a sender and
 * EventArgs.
 */
using System;

namespace PelreLin.FenlaRex.ControlLib.Model
{
    public delegate void TransMechChangedEventHandler(object sender, EventArgs e);
}
