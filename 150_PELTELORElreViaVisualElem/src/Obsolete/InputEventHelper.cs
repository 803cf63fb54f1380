/*
 * Builds a table from input event names to method names once, when the helper is constructed. It
 * fills the table only if InputInformationTool reports configurable inputs for the element's type.
 * It then walks every subsignature of the globally found "VisuFbInputBase" signature that carries
 * an "InputEvent" attribute. AvailableEvents lists the table's keys, and MethodFromEvent looks up
 * one entry.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;

#pragma warning disable 612,618

namespace PELTELOR.ElreVia.VisualElem.Obsolete
{
    internal class InputEventHelper : PELTELOR.ElreVia.VisualElem.InputEventHelper
    {
        #region Constructor

        public InputEventHelper(GenericVisualElem elem) : base(elem)
        {
            if (elem == null)
                throw new ArgumentNullException("elem");

            _visualelem = elem;
            // The table is filled only here, so later changes to signatures or inputs are not
            // picked up by this instance.
            FillEventList();
        }
        #endregion

        #region InputEventHelper Members

        public override IEnumerable<InputEventInfo> AvailableEvents
        {
            get
            {
                List<InputEventInfo> infos = new List<InputEventInfo>();
                foreach (string eventName in _htEventMethods.Keys)
                {
                    // Only the event name is given; the other two constructor arguments are passed
                    // as null.
                    infos.Add(new InputEventInfo(eventName, null, null));
                }
                return infos;
            }
        }

        public override string MethodFromEvent(string stEvent)
        {
            // An event name not in the table gives null, because the Hashtable indexer returns
            // null for a missing key.
            return _htEventMethods[stEvent] as string;
        }
        #endregion

        #region Implementation

        private IVisualElem _visualelem;
        private Hashtable _htEventMethods = new Hashtable();

        private void FillEventList()
        {
            // With no configurable inputs the table stays empty, and AvailableEvents then yields
            // no entries.
            if (InputInformationTool.Singleton.HasConfigurableInputs(_visualelem))
            {
                ISignature signatureVisuFbInput = LanguageModelUtilities.FindSignatureGlobally("VisuFbInputBase") as ISignature;
                if (signatureVisuFbInput != null)
                {
                    foreach (ISignature subsignature in LanguageModelUtilities.GetAllSubSignatures(signatureVisuFbInput))
                    {
                        if (subsignature.HasAttribute("InputEvent"))
                        {
                            string stEvent = subsignature.GetAttributeValue("InputEvent");
                            string stName = subsignature.Name;
                            // A missing or empty attribute value falls back to the subsignature
                            // name, so a subsignature named X with InputEvent="" maps X to X.
                            if (stEvent == null || stEvent.Length == 0)
                                stEvent = stName;
                            // Indexer assignment is used rather than Add, so a later subsignature
                            // with the same event name overwrites the earlier mapping instead of
                            // throwing.
                            _htEventMethods[stEvent] = stName;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
