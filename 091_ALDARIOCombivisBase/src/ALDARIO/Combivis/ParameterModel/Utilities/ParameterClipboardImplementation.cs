/*
 * Copies parameter list entries to the Windows clipboard and reads them back. The entries are
 * wrapped in a ClipBoardParameterHelper together with the source editor GUID and stored under a
 * data format named after this class's type GUID. Copying can keep the text already on the
 * clipboard. Reading turns entries back into parameters where possible. Every clipboard failure is
 * swallowed, so callers see an empty result or nothing copied rather than an exception.
 */
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.ParameterList.Clipboard;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.ParameterModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.ParameterModel.Utilities
{
    [TypeGuid("{D4E93987-AB41-4136-84D3-DA06A58EDC5D}")]
    class ParameterClipboardImplementation : IParameterClipboard
    {
        /// <summary>
        /// The string form of this GUID is the clipboard format name used for writing, for testing
        /// and for reading, so the three always agree.
        /// </summary>
        private static Guid TYPEGUID = TypeGuidAttribute.FromType(typeof(ParameterClipboardImplementation)).Guid;

        public void SetParameter(IKEBDeviceParameter parameter, Guid sourceEditorGuid, bool preserveClipBoardTextContent = true)
        {
            SetParameters(new IKEBDeviceParameter[] { parameter }, sourceEditorGuid, preserveClipBoardTextContent);
        }

        public void SetParameters(IEnumerable<IKEBDeviceParameter> parameters, Guid sourceEditorGuid, bool preserveClipBoardTextContent = true)
        {
            // Each parameter becomes a list entry built with an empty string, so single and bulk
            // copies share one write path.
            SetParameterListEntries(parameters.Select(p => ParameterListUtilities.CreateParameterEntry(p, "")), sourceEditorGuid, preserveClipBoardTextContent);
        }

        public bool HasParameters()
        {
            return Clipboard.ContainsData(TYPEGUID.ToString());
        }

        public IEnumerable<IKEBDeviceParameter> GetParameters()
        {
            IEnumerable<IKEBDeviceParameter> parameters = new List<IKEBDeviceParameter>();
            try
            {
                if (HasParameters())
                {
                    // Only entries of type IDefaultParameterListEntry give a parameter. Any other
                    // entry kinds in the clipboard data are dropped.
                    parameters = GetParameterListEntries().OfType<IDefaultParameterListEntry>().Select(entry => entry.ListParameter);
                }
            }
            catch(Exception)
            { //Nothing needs to be done                 
            }
            return parameters;
        }

        public IEnumerable<IParameterListEntry> GetParameterListEntries()
        {
            try
            {
                // The resolve handler is attached only while the clipboard data is deserialized,
                // and the finally block always detaches it, even on failure.
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                // If the data is missing or is not a ClipBoardParameterHelper, the exception is
                // caught and an empty sequence is returned.
                IEnumerable<IParameterListEntry> entries = ((ClipBoardParameterHelper)Clipboard.GetData(TYPEGUID.ToString())).GetEntries();
                return entries;
            }
            catch(Exception)
            { //Nothing needs to be done                 
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            }
            return Enumerable.Empty<IParameterListEntry>();
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // The prefix match ignores case. The request is answered with the first loaded
            // assembly that has the same prefix, whatever its full name. Returning null leaves
            // resolution unchanged.
            if (args.Name.ToLowerInvariant().StartsWith("valronex"))
            {
                return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName.ToLowerInvariant().StartsWith("valronex"));
            }
            return null;
        }

        public void SetParameterListEntries(IEnumerable<IParameterListEntry> entries, Guid sourceEditorGuid, bool preserveClipBoardTextContent = true)
        {
            try
            {
                DataObject dataObject = new DataObject();
                // Existing text is copied into the new data object first because SetDataObject
                // replaces the whole clipboard. If the text cannot be read, only the parameters
                // are stored.
                if (preserveClipBoardTextContent && Clipboard.ContainsText())
                {
                    try
                    {
                        dataObject.SetText(Clipboard.GetText());
                    }
                    catch(Exception)
                    { //Nothing needs to be done                         
                    }
                }
                dataObject.SetData(TYPEGUID.ToString(), GetClipBoardHelper(entries, sourceEditorGuid));
                Clipboard.SetDataObject(dataObject);
            }
            catch(Exception)
            { //Nothing needs to be done                 
            }
        }

        public IClipBoardParameterHelper GetClipBoardHelper(IEnumerable<IParameterListEntry> entries, Guid sourceEditorGuid)
        {
            return new ClipBoardParameterHelper(entries, sourceEditorGuid);
        }
    }
}
