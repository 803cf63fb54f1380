/*
 * Validator that can also be matched by object type, not only by device identification.
 */
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Core.Interface.Validator;
using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    public interface INodeValidator : IValidator
    {
        MatchCode GetMatch(Type objectType);
    }
}
