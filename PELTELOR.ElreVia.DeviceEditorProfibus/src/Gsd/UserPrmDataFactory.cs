// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the default user parameters of a GSD file's slave and modules).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// Makes the default user parameter bytes of a slave and of its modules from a GSD file: the constant bytes at their
    /// offsets, then the default value of each referenced user parameter definition written into its place. The length is
    /// the one the file gives (User_Prm_Data_Len, Ext_Module_Prm_Data_Len) or else the end of the last part. The fail-safe
    /// (F) parameters are made the same way from the F_ keywords. Null when there are none.
    /// </summary>
    internal class UserPrmDataFactory
    {
        readonly GsdFile _gsdFile;
        readonly ErrorLog _errorLog;

        public UserPrmDataFactory(GsdFile gsdFile, ErrorLog errorLog)
        {
            if (gsdFile == null)
                throw new ArgumentNullException("gsdFile");
            _gsdFile = gsdFile;
            _errorLog = errorLog;
        }

        /// <summary>The slave's user parameters (User_Prm_Data when the file gives no definitions).</summary>
        public byte[] GetUsrPrmData()
        {
            if (_gsdFile.ExtUserPrmDataConst.Count == 0 && _gsdFile.ExtUserPrmDataRef.Count == 0 && _gsdFile.UserPrmData != null)
                return Fit(_gsdFile.UserPrmData, _gsdFile.UserPrmDataLen);
            return Build(_gsdFile.ExtUserPrmDataConst, _gsdFile.ExtUserPrmDataRef, _gsdFile.UserPrmDataLen);
        }

        /// <summary>The slave's fail-safe parameters.</summary>
        public byte[] GetFPrmData()
        {
            return Build(_gsdFile.FExtUserPrmDataConst, _gsdFile.FExtUserPrmDataRef, -1);
        }

        /// <summary>The module's user parameters.</summary>
        public byte[] GetModuleUsrPrmData(Module module)
        {
            return Build(module.ExtUserPrmDataConst, module.ExtUserPrmDataRef, module.ExtModulePrmDataLen);
        }

        /// <summary>The module's fail-safe parameters (null for a module that is not fail-safe).</summary>
        public byte[] GetModuleFPrmData(Module module)
        {
            return Build(module.FExtUserPrmDataConst, module.FExtUserPrmDataRef, module.FExtModulePrmDataLen);
        }

        byte[] Build(SortedDictionary<int, byte[]> constants, SortedDictionary<int, int> references, int nLength)
        {
            int nEnd = 0;
            List<KeyValuePair<int, ExtUserPrmData>> definitions = new List<KeyValuePair<int, ExtUserPrmData>>();
            foreach (KeyValuePair<int, byte[]> constant in constants)
                nEnd = Math.Max(nEnd, constant.Key + constant.Value.Length);
            foreach (KeyValuePair<int, int> reference in references)
            {
                ExtUserPrmData definition = _gsdFile.GetExtUserPrmData(reference.Value);
                if (definition == null)
                    continue;
                definitions.Add(new KeyValuePair<int, ExtUserPrmData>(reference.Key, definition));
                nEnd = Math.Max(nEnd, reference.Key + definition.ByteLength);
            }
            if (nLength < 0)
                nLength = nEnd;
            if (nLength == 0)
                return null;
            if (nEnd > nLength)
            {
                if (_errorLog != null)
                    _errorLog.Add(_gsdFile.FileName, 0, string.Format("The user parameters reach byte {0}, beyond their length {1}: they are cut.", nEnd, nLength));
            }
            byte[] data = new byte[nLength];
            foreach (KeyValuePair<int, byte[]> constant in constants)
            {
                int nCount = Math.Min(constant.Value.Length, nLength - constant.Key);
                if (nCount > 0)
                    Array.Copy(constant.Value, 0, data, constant.Key, nCount);
            }
            foreach (KeyValuePair<int, ExtUserPrmData> reference in definitions)
            {
                if (reference.Key + reference.Value.ByteLength <= nLength)
                    reference.Value.WriteDefault(data, reference.Key);
            }
            return data;
        }

        static byte[] Fit(byte[] data, int nLength)
        {
            if (nLength < 0 || nLength == data.Length)
                return data.Length == 0 ? null : data;
            if (nLength == 0)
                return null;
            byte[] fitted = new byte[nLength];
            Array.Copy(data, fitted, Math.Min(nLength, data.Length));
            return fitted;
        }
    }
}
