/*
 * Fills EtherCAT input/output variable entries from device parameters. SetDataType picks the type
 * string, and the two SetVariableName overloads build the dotted instance name and, under the new
 * naming, a comment chaining GUIDs and ids. CheckSkipFMMU reports whether an FMMU shares its
 * physical start address with a sync channel of type 5. The instance overload also reads the
 * _bNewNaming flag and OverwriteParamName from the class.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EtherCATExportXML
    {
        static private void SetDataType(Ethercat.EthercatSlaveData slavedata, IParameter param, EthercatInOutput newVariable) 
        {
            if (slavedata.bCeateIoLinkAsArray)
            {
				IConnector c = ((param as IParameter8).GetAssociatedConnector);
                if (slavedata.bIsModularSlave)
                {
					if (c.ModuleType == 162 || c.ModuleType == 163)
					{
						// Rounds the bit size up to whole bytes, so 12 bits gives (12+7)/8 = 2
						// bytes and "ARRAY [0..1] OF BYTE"; the return skips the base-type checks
						// below.
						newVariable.stDataType = string.Format("ARRAY [0..{0}] OF {1}", ((newVariable.iBitSize + 7) / 8) - 1, "BYTE");
						return;
					}
                }
            }

            // If neither branch applies, stDataType is left as it was.
            if (param is IDataElement2 && (param as IDataElement2).HasBaseType)
            {
                newVariable.stDataType = param.BaseType;
            }
            else if (param.HasSubElements && param.SubElements.Count>0 && param.SubElements[0] is IDataElement2 && (param.SubElements[0] as IDataElement2).HasBaseType)
            {
                // The array length comes from the sub-element count and its type from the first
                // sub-element only, so 4 sub-elements of base type T give "ARRAY [0..3] OF T".
                newVariable.stDataType = string.Format("ARRAY [0..{0}] OF {1}", param.SubElements.Count - 1, param.SubElements[0].BaseType);
            }
        }

        private void SetVariableName(Ethercat.EthercatSlaveData slavedata, IParameter param, EthercatInOutput newVariable)
        {
            string nameWithDevice = slavedata.stName;
			IConnector c = (param as IParameter8).GetAssociatedConnector;
            if (_bNewNaming)
            {
                // new version also uses the comments for additional information
                string comment = slavedata.objectGuid.ToString();

                // for modular slaves we need to look the object up
                if (slavedata.bIsModularSlave)
                {
                    if (c.ModuleType == 68 || c.ModuleType == 162 || c.ModuleType == 163)
                    {
                        IMetaObject 
                            metaObject = c.GetDeviceObject().MetaObject;
                        nameWithDevice += "." + metaObject.Name;
                        comment += "." + metaObject.ObjectGuid.ToString();
                    }
                }

                // for PDO parameters we put the PDO mapping in the instance name
                PDOITEM pdoitem = FindPdoItemForChannel(slavedata, param.Id);
                // A found PDO item puts its name between the device part and the parameter part of
                // the name; its parameter id goes into the comment only when non-negative.
                if (pdoitem != null)
                {
                    if (pdoitem.lParameterId >= 0)
                    {
                        comment += "." + pdoitem.lParameterId.ToString();
                    }

                    nameWithDevice += "." + pdoitem.Name;
                }

                // The comment ends up as slave GUID, optional module GUID, optional PDO parameter
                // id and then the parameter id, joined by dots.
                comment += "." + param.Id.ToString();
                newVariable.stName = nameWithDevice + SetVariableName(slavedata, c, param);
                newVariable.stComment = comment;
            }
            else
            {
                // The older naming appends the module name for fewer module types than the new
                // naming and sets no comment.
                if (slavedata.bIsModularSlave)
                {
                    if (c.ModuleType == 162 || c.ModuleType == 163)
                    {
                        IMetaObject
                            metaObject = c.GetDeviceObject().MetaObject;
                        nameWithDevice += "." + metaObject.Name;
                    }
                }
                newVariable.stName = nameWithDevice + SetVariableName(slavedata, c, param);
            }
        }

        internal string SetVariableName(Ethercat.EthercatSlaveData slavedata, IConnector con, IParameter param)
        {
            if (slavedata.bCeateIoLinkAsArray)
			{
				if (con.ModuleType == 162 || con.ModuleType == 163)
				{
					// This fixed suffix goes with the byte array type that SetDataType gives these
					// module types.
					return ".Data";
				}
			}
			// A non-empty OverwriteParamName replaces the visible name for every parameter.
			if (!string.IsNullOrEmpty(OverwriteParamName))
			{
				return "." + OverwriteParamName;
			}
			return "." + param.VisibleName;
        }

        internal bool CheckSkipFMMU(ETCStructMMUChannel fmmu, ETCStructSyncChannel[] syncs)
        {
            bool bIgnore = false;
            if (syncs != null)
            {
                // The loop has no break, so the result is true if any sync channel matches; null
                // syncs give false.
                foreach (ETCStructSyncChannel sync in syncs)
                {
                    if (sync.uiPhysStartAdr == fmmu.uiPhysStartAdr && sync.byType==5)
                    {
                        bIgnore = true;
                    }
                }
            }
            return bIgnore;
        }
    }
}
