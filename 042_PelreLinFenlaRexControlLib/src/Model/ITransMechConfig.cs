/*
 * Joins the basic settings and direction inversion with an ObjectGuid, which
 * TransMechHomingUserUnitVM uses to build its message token.
 */
using System;

namespace PelreLin.FenlaRex.ControlLib.Model
{
    public interface ITransMechConfig : ITransMechBasicConfig, IInvertDirectionConfig
    {
        Guid ObjectGuid { get; }
    }
}
