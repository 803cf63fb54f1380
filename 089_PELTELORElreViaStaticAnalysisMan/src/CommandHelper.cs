/*
 * Loads the primary project, then every project flagged as providing a language model, and saves
 * all open editors. The loop keeps a work list and repeats until no unvisited project remains. A
 * separate helper brings the first message view to the front when a frame exists.
 */
using System;
using System.Linq;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	internal abstract class CommandHelper
	{
		private static readonly Guid GUID_MESSAGEVIEWFACTORY = new Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}");
		
		public static void CompleteLanguageModel() 
		{
			IProject pro = APEnvironment.Engine.Projects.PrimaryProject;
			if (pro != null)
			{
				//Fill hashtable with unvisited projects.
				Hashtable unvisitedProjects = new Hashtable();
				// Keys are project handles and values are visited flags, where false means still
				// to be loaded.
				unvisitedProjects[pro.Handle] = false;
				
				//Visit all unvisited projects.
				while (true)
				{
					//Get project that needs to visited.
					int iHandleUnvisitedProject = -1;
					// Each pass picks the first unvisited entry. If no entry is false, the handle
					// stays -1 and the loop ends.
					foreach (DictionaryEntry item in unvisitedProjects)
					{
						if (!(bool) item.Value)
						{
							iHandleUnvisitedProject = (int) item.Key;
							break;
						}
					}
					
					//If no project to visit, break.
					if (iHandleUnvisitedProject < 0)
						break;

					//Visit project
					IProject unvisitedProject = APEnvironment.Engine.Projects.GetProjectByHandle(iHandleUnvisitedProject);
					APEnvironment.ObjectMgr.FinishLoadProject(unvisitedProject.Handle);
					// The project is marked visited before the scan, and the ContainsKey check
					// keeps known handles from being queued again, so each project is loaded once.
					unvisitedProjects[unvisitedProject.Handle] = true;

					//Add all unvisited projects that provide a language model
					foreach (IProject unvisitedIToplevelProject in APEnvironment.Engine.Projects.Projects)
					{
						if (unvisitedIToplevelProject.HasAttribute(ProjectAttributes.ProvidesLanguageModel) && !unvisitedProjects.ContainsKey(unvisitedIToplevelProject.Handle))					
							unvisitedProjects[unvisitedIToplevelProject.Handle] = false;
					}
				}
				
				// save open editors
				foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
					editor.Save(true);
			}
		}
		
        public static void ActivateMessageView()
        {
            // Without a frame there are no views, so nothing is activated.
            if (APEnvironment.Engine.Frame != null) 
            {
                var messageViews = APEnvironment.Engine.Frame.GetViews(GUID_MESSAGEVIEWFACTORY);
                if (messageViews.Count() > 0) 
                    APEnvironment.Engine.Frame.ActiveView = messageViews.First();
            }
        }
	};
}
