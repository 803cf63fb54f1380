/*
 * Computes an unsigned instance number from a project handle and two GUIDs.
 */
using System;

namespace PelreLin.FenlaRex.Core.Services
{
    public interface IModuleInstanceCalculator
    {
        uint Calculate(int projectHandle, Guid hostGuid, Guid masterGuid);
    }
}
