/*
 * Registers imported graphical objects by local id and hands out fresh ids that clash with none of
 * them. Add stores each object in an id table and also appends it to the list given to the
 * constructor, so the caller's list grows with it. GetNextLocalId searches upward from 0 and
 * reserves each id it returns, so later calls never return it again, even before an object carries
 * it. AddGob also remembers a branch id for each object, which GetBranchId reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    class UniqueIdGenerator
    {
        List<ulong> reservedLocalIdList;
        Dictionary<ulong, GraphicalObjectBase> table;
        //storage for the branchId (BranchOut == BranchIn), only necessary when the branchIn's appears before the branchOut in the plc file
        Dictionary<GraphicalObjectBase, ulong> gobBrunchId;
        private List<GraphicalObjectBase> objects;

        public UniqueIdGenerator(ref List<GraphicalObjectBase> objects)
        {
            reservedLocalIdList = new List<ulong>();
            table = new Dictionary<ulong, GraphicalObjectBase>();
            gobBrunchId = new Dictionary<GraphicalObjectBase, ulong>();
            this.objects = objects;
        }

        public bool ContainsKey(ulong localId)
        {
            return table.ContainsKey(localId);
        }

        public void Add(GraphicalObjectBase gob)
        {
            // A duplicate local id throws before anything is stored, leaving both the table and
            // the list unchanged.
            if (ContainsKey(gob.LocalId))
            {
                // Should not happen
                throw new Exception(string.Format("A object with the key: '{0}' was already added.", gob.LocalId));
            }
            table[gob.LocalId] = gob;
            objects.Add(gob);
        }

        public void AddGob(GraphicalObjectBase gob, ulong branchId)
        {
            Add(gob);
            gobBrunchId[gob] = branchId;
        }

        public GraphicalObjectBase Get(ulong localId)
        {
            GraphicalObjectBase value;
            // An unknown id returns null instead of throwing.
            table.TryGetValue(localId, out value);
            return value;
        }

        public GraphicalObjectBase[] GetAllObjects()
        {
            return table.Values.ToArray<GraphicalObjectBase>();
        }


        public ulong GetNextLocalId()
        {
            ulong localId = 0;
            // Skips ids in the table, ids already handed out and the id of the left power rail.
            // Example: 0 and 1 in the table and 2 reserved give 3, or 4 if 3 is the left power
            // rail id.
            while (this.table.ContainsKey(localId)
                || reservedLocalIdList.Contains(localId)
                || localId == Common.ReservedIdLeftPowerRail)            
            {
                localId++;
            }

            // Reaching this id means every lower id is taken, so the search throws instead of
            // handing it out.
            if (localId == Common.SubTreeTempNetworkId)
            {
                throw new Exception(string.Format("The maximum number of elements to import is reached, this id: '{0}' reserved by the system", localId));
            }

            reservedLocalIdList.Add(localId);

            return localId;
        }

        public long GetBranchId(GraphicalObjectBase gob)
        {
            // Objects added through Add without a branch id give -1.
            if (gobBrunchId.TryGetValue(gob, out ulong branchId))
            {
                return (long) branchId;
            }
            else
            {
                return -1;
            }
        }
    }
}
