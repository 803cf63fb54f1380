/*
 * Wraps one deserialized parameter set and exposes its entries either by enumeration or by
 * case-insensitive name lookup.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;

namespace PelreLin.FenlaRex.Core.DDFWrapper
{
    public class DDFWrapperParamList : IDDFWrapperParamList
    {
        private DDFWrapperParameters _parameters;

        public DDFWrapperParamList(DDFWrapperParameters parameters)
        {
            _parameters = parameters;
        }

        public IEnumerable<IDDFWrapperParameter> ParameterList
        {
            get { return _parameters.ParameterList; }
        }

        public IDDFWrapperParameter GetParameter(string name)
        {
            // A null list yields null instead of throwing; on a match the first entry wins, so
            // later entries with the same name are never returned.
            if (_parameters.ParameterList == null)
                return null;
            return _parameters.ParameterList.FirstOrDefault(p => p.Name.Equals(name, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
