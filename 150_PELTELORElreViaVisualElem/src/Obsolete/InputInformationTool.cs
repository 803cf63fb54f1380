/*
 * Keeps a lazily created single instance that caches, per element type name and ignoring case,
 * whether the element's description tree has any type node with an "Input" attribute. Creating the
 * instance subscribes it to the engine's primary-project-switched event. On a switch it
 * unsubscribes and clears the static instance, so the next Singleton access builds a new tool with
 * an empty cache. Reset empties the cache but keeps the current instance.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
#pragma warning disable 612,618

namespace PELTELOR.ElreVia.VisualElem.Obsolete
{
    internal class InputInformationTool
    {
        #region Singleton

        /// <summary>
        /// Internal constructor used only for system initialization
        /// </summary>
        private InputInformationTool()
        {
            // Guards against a second construction while an instance is still stored in
            // s_Instance.
            if (null != s_Instance)
                throw new InvalidOperationException("Only one instance of the PELTELOR.VisualElem.InputInformationTool allowed");

            IEngine engine = APEnvironment.Engine;

            engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
        }

        /// <summary>
        /// Singleton property to access the InputInformationTool instance from anywhere
        /// </summary>
        public static InputInformationTool Singleton
        {
            get
            {
                if (null == s_Instance)
                {
                    s_Instance = new InputInformationTool();
                }
                return s_Instance;
            }
        }

        private static InputInformationTool s_Instance = null;

        #endregion

        public bool HasConfigurableInputs(IVisualElem elem)
        {
            // The cache key is the type name, so the first element checked for a type decides the
            // answer for every element of that type until Reset or a project switch.
            if (m_HasInputInfo.ContainsKey(elem.TypeName) == false)
            {
                m_HasInputInfo[elem.TypeName] = DoesHaveConfigurableInput(elem);
            }
            return (bool)m_HasInputInfo[elem.TypeName];
        }

		/// <summary>
		/// Resets the cached input information
		/// </summary>
		public void Reset()
		{
			m_HasInputInfo.Clear();
		}		

        #region Implementation
        
        private CaseInsensitiveHashtable m_HasInputInfo = new CaseInsensitiveHashtable();

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            APEnvironment.Engine.Projects.PrimaryProjectSwitched -=
                new PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);

            // Dropping the instance discards its cache; the next Singleton call creates a fresh
            // tool, which subscribes again.
            InputInformationTool.s_Instance = null;
        }

        private bool DoesHaveConfigurableInput(IVisualElem elem)
        {
            // A missing description tree counts as having no configurable input.
            if (elem == null || elem.DescriptionTree == null)
                return false;

            foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
            {
                // Returns on the first matching node, so the remaining type nodes are not visited.
                if (node.Attributes.HasAttribute("Input"))
                    return true;
            }

            return false;
        }

        #endregion
    }
}
