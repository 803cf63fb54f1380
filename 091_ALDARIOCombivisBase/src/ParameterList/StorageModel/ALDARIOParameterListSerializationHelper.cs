using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace ALDARIO.Combivis.Base.ParameterList.StorageModel
{
    /// <summary>
    /// Note: This class exists only because 3S ElreVia 3.2 does not currently support collections,
    /// the content of such a collection has therefore to be wrapped into this container class...
    /// </summary>
    [TypeGuid("{538DC06B-DBC6-4537-97E4-6364E42C2594}")]
    [StorageVersion("0.0.0.0")]
    public class ALDARIOParameterListSerializationHelper : List<GenericObject2>
    {
        /// <summary>
        /// Parameterless constructor required by the storage framework.
        /// </summary>
        public ALDARIOParameterListSerializationHelper()
        {
        }

        /// <summary>
        /// Makes a shallow copy: the new list refers to the same item instances.
        /// </summary>
        public ALDARIOParameterListSerializationHelper(IEnumerable<GenericObject2> collection) : base(collection)
        {
        }
    }
}
