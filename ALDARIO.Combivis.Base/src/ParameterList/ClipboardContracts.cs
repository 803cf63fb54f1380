// Written for this build: the parameter clipboard contracts of part 091, from their callers.
using System;
using System.Collections.Generic;
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.Base.ParameterList.Clipboard
{
    /// <summary>What the clipboard holds for copied list entries.</summary>
    public interface IClipBoardParameterHelper
    {
        /// <summary>The editor the entries were copied from.</summary>
        Guid SourceEditorGuid { get; set; }

        /// <summary>New entries rebuilt from what was copied.</summary>
        IEnumerable<IParameterListEntry> GetEntries();
    }

    /// <summary>Copies device parameters and list entries to and from the clipboard.</summary>
    public interface IParameterClipboard
    {
        void SetParameter(IKEBDeviceParameter parameter, Guid sourceEditorGuid, bool preserveClipBoardTextContent = true);
        void SetParameters(IEnumerable<IKEBDeviceParameter> parameters, Guid sourceEditorGuid, bool preserveClipBoardTextContent = true);
        bool HasParameters();
        IEnumerable<IKEBDeviceParameter> GetParameters();
        IEnumerable<IParameterListEntry> GetParameterListEntries();
        void SetParameterListEntries(IEnumerable<IParameterListEntry> entries, Guid sourceEditorGuid, bool preserveClipBoardTextContent = true);
        IClipBoardParameterHelper GetClipBoardHelper(IEnumerable<IParameterListEntry> entries, Guid sourceEditorGuid);
    }
}
