/*
 * Describes an online variable by application Guid, instance path, name and value.
 */
using System;

namespace PelreLin.FenlaRex.Commission
{
    internal interface IOnlineVarParameter
    {
        Guid AppGuid { get; }

        string InstancePath { get; }

        string VarName { get; }

        object Value { get; }
    }
}
