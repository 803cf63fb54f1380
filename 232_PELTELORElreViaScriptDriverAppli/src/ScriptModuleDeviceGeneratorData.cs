/*
 * Exposes a device generator declaration to scripts as four lists: generated devices, IOs,
 * instance references and device parameters. Each list is rebuilt from the declaration on every
 * read by wrapping its entries in the matching script type. Parameters are kept per target in the
 * declaration; here they are flattened into one list, with each entry remembering its target key.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    public class ScriptModuleDeviceGeneratorData : IScriptModuleDeviceGeneratorData
    {
        #region implementation

        private IDevGenDecl m_Decl;

        #endregion

        #region constructors

        public ScriptModuleDeviceGeneratorData(IDevGenDecl decl)
        {
            m_Decl = decl;
        }

        #endregion

        #region IScriptModuleDeviceGeneratorData Members

        /// <summary>
        /// Each read maps every generated device declaration to a new wrapper and converts the
        /// result into a script list.
        /// </summary>
        public IList<IScriptModuleGeneratedDevice> generated_devices
        {
            get
            {
                return SDH.CreatePythonListOfTpye<IScriptModuleGeneratedDevice>(
                    Fun.Map<IGenDevDeviceDecl, ScriptModuleGeneratedDevice>(
                        decl => new ScriptModuleGeneratedDevice(decl), m_Decl.GeneratedDevices));
            }
        }

        public IList<IScriptModuleGeneratedIO> generated_ios
        {
            get
            {
                return SDH.CreatePythonListOfTpye<IScriptModuleGeneratedIO>(
                    Fun.Map<IGenDevIODecl, ScriptModuleGeneratedIO>(
                        decl => new ScriptModuleGeneratedIO(decl), m_Decl.GeneratedIOs));
            }
        }

        public IList<IScriptModuleGeneratedInstRef> generated_inst_refs
        {
            get 
            {
                return SDH.CreatePythonListOfTpye<IScriptModuleGeneratedInstRef>(
                    Fun.Map<IGenDevInstRefDecl, ScriptModuleGeneratedInstRef>(
                        decl => new ScriptModuleGeneratedInstRef(decl), m_Decl.GeneratedInstRefs));
            }
        }

        /// <summary>
        /// Parameters are grouped in a dictionary keyed by target ID; the groups are merged into
        /// one flat list, and the key is passed into each wrapper so the script can still see which
        /// target a parameter belongs to.
        /// </summary>
        public IList<IScriptModuleGeneratedDeviceParameter> generated_device_parameters
        {
            get 
            {
                List<IScriptModuleGeneratedDeviceParameter> lstGenDevParams = new List<IScriptModuleGeneratedDeviceParameter>();

                // Order follows the dictionary's key enumeration, then each group's own order; for
                // keys "A" with two entries and "B" with one, the list holds A1, A2, B1.
                foreach(string stKey in m_Decl.GeneratedParameters.Keys)
                    lstGenDevParams.AddRange(Fun.Map<IGenDevParameterDecl, ScriptModuleGeneratedDeviceParameter>(
                        decl => new ScriptModuleGeneratedDeviceParameter(decl, stKey), m_Decl.GeneratedParameters[stKey]));

                return SDH.CreatePythonListOfTpye<IScriptModuleGeneratedDeviceParameter>(lstGenDevParams); 
            }
        }

        #endregion

        #region IEquatable<IScriptModuleDeviceGeneratorData> Members

        /// <summary>
        /// Equal only to another instance of this class whose wrapped declaration is equal; null
        /// and other implementations give false.
        /// </summary>
        public bool Equals(IScriptModuleDeviceGeneratorData other)
        {
            if (!(other is ScriptModuleDeviceGeneratorData))
                return false;

            return (other as ScriptModuleDeviceGeneratorData).m_Decl.Equals(m_Decl);
        }

        #endregion
    }
}
