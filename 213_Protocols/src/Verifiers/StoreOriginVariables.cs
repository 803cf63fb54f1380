/*
 * Collects distinct origin-variable providers and flattens their variables on demand. Adding the
 * same provider instance again is ignored.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace Protocols.Verifiers
{
    [TypeGuid("{E8585288-7EE9-42f7-AE71-B156536BF4DD}")]
    [SystemInterface("Protocols.Verifiers.IStoreOriginVariable")]
    public class StoreOriginVariables : IStoreOriginVariable
    {
        private readonly List<IVerifyOriginVariable> _originVariableList;

        public StoreOriginVariables()
        {
            _originVariableList = new List<IVerifyOriginVariable>();
        }

        public void AddVerifyOriginVariables(IVerifyOriginVariable originVariables)
        {
            // Contains uses the provider's Equals, which is reference equality unless the provider
            // type overrides it.
            if (!_originVariableList.Contains(originVariables))
            {
                _originVariableList.Add(originVariables);
            }
        }

        [System.Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        public IEnumerable<OriginVariable> GetVariables()
        {
            foreach (var variable in _originVariableList)
            {
                foreach (var variableItem in variable.GetOriginVariables())
                {
                    yield return variableItem;
                }
            }
        }
    }
}
