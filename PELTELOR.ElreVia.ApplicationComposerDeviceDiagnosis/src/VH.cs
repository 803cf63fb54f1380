// Written for this build: part of 003's own code that was not shipped (its visualization helper).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// The visualization helpers of the device diagnosis: finding and copying the templates, the frames of the devices (each
    /// showing a template with its interface variable <see cref="VISUINTERFACE_DDI"/> bound to the device's element of the
    /// global diagnosis array) and the lines between them (copies of the page template's line element).
    /// </summary>
    public static class VH
    {
        /// <summary>The element of the diagnosis page template that the connecting lines are copied from.</summary>
        public const string ELEM_VISULINE = "DDG_Line";

        /// <summary>The background element of the diagnosis page template (sized to the page).</summary>
        public const string ELEM_VISUBOX = "DDG_Background";

        /// <summary>The interface variable of a device template (the device's diagnosis info).</summary>
        public const string VISUINTERFACE_DDI = "ddi";

        /// <summary>The visualization of the path as seen from the object (Guid.Empty: the project); null when there is none.</summary>
        public static IVisualObject FindVisu(DDGArgs args, int nProj, Guid gdApp, string stPath)
        {
            int nFoundProj;
            Guid gdFound;
            if (string.IsNullOrEmpty(stPath) || args.VisuSearcher == null || !args.VisuSearcher.FindVisualization(stPath, nProj, gdApp, out nFoundProj, out gdFound))
                return null;
            return GH.Resolve<IVisualObject>(nFoundProj, gdFound);
        }

        /// <summary>The visualization of the path in the application, else in the POU pool (and the libraries).</summary>
        public static IVisualObject FindVisuInAppOrPool(DDGArgs args, int nProj, Guid gdApp, string stPath)
        {
            return FindVisu(args, nProj, gdApp, stPath) ?? FindVisu(args, nProj, Guid.Empty, stPath);
        }

        /// <summary>A copy of the visualization (written to an archive and read back): a new object, not yet in a project.</summary>
        public static IVisualObject CopyVisuObj(IVisualObject vo)
        {
            using (var stream = new MemoryStream())
            {
                IArchiveWriter writer = APEnvironment.CreateNewBinaryArchiveWriter();
                writer.Initialize(stream, Encoding.UTF8);
                writer.Save(vo);
                stream.Seek(0, SeekOrigin.Begin);
                IArchiveReader reader = APEnvironment.CreateNewBinaryArchiveReader();
                reader.Initialize(stream);
                return (IVisualObject)reader.Load();
            }
        }

        /// <summary>The element of the name (ignoring case); null when there is none.</summary>
        public static IVisualElem3 FindElemByName(IVisualObject vo, string stName)
        {
            return vo == null ? null : vo.VisualElemList.FirstOrDefault(e => GH.StrEqIC(e.InstanceName, stName)) as IVisualElem3;
        }

        /// <summary>Places the line element from one point to the other (its rectangle spans them).</summary>
        public static void PlaceLine(IVisualElem3 line, int x1, int y1, int x2, int y2)
        {
            if (line != null)
                line.SetRect(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
        }

        /// <summary>Adds a new line (a copy of the template's line element) from one point to the other.</summary>
        public static void CreateLine(VisuTemplates vt, IVisualObject vo, int x1, int y1, int x2, int y2)
        {
            IVisualElem15 line = vt.CreateLine(MakeVisuElementNameUnique(ELEM_VISULINE, vo));
            PlaceLine(line, x1, y1, x2, y2);
            line.OwningObjectGuid = vo.MetaObject.ObjectGuid;
            line.Identification = Guid.NewGuid();
            line.Id = GetVisualElemId(vo);
            vo.VisualElemList.Add(line);
        }

        /// <summary>A creator of frames in the rectangle.</summary>
        public static IFrameCreator2 CreateFrameCreator(DDGArgs args, Rectangle rect)
        {
            IFrameCreator2 creator = args.VisuFactory.CreateFrameCreator();
            creator.Rectangle = rect;
            return creator;
        }

        /// <summary>
        /// Lets the frames of the creator show the template, its interface variable bound to the expression; false when there
        /// is no template or it has no such variable.
        /// </summary>
        public static bool SetFrameContainedVisu(DDGArgs args, IFrameCreator2 creator, IVisualObject template, string stVariable, string stExpression)
        {
            if (template == null || !VisuInterfaceVars(template).Any(v => GH.StrEqIC(v.Name, stVariable)))
                return false;
            string stVisu = args.VisuSearcher.GetVisualizationPathWithContext(template.MetaObject.ProjectHandle, template.MetaObject.ObjectGuid, args.ProjectHandle, args.AppGuid);
            creator.SetContainedVisu(stVisu, new Dictionary<string, string> { { stVariable, stExpression } });
            return true;
        }

        /// <summary>The name, made unique among the names of the visualization's elements (name, name_1, ...).</summary>
        public static string MakeVisuElementNameUnique(string stName, IVisualObject vo)
        {
            return GH.UniqueName(stName, vo.VisualElemList.Select(e => e.InstanceName).Where(n => n != null).ToList());
        }

        /// <summary>A number for a new element: one more than the highest of the visualization's elements.</summary>
        public static int GetVisualElemId(IVisualObject vo)
        {
            return vo.VisualElemList.OfType<IVisualElem15>().Select(e => e.Id).DefaultIfEmpty(0).Max() + 1;
        }

        /// <summary>The variables of the visualization's interface.</summary>
        public static IEnumerable<IVisualInterfaceVariable2> VisuInterfaceVars(IVisualObject vo)
        {
            IVisualInterfaceService3 service = APEnvironment.CreateVisualInterfaceService();
            service.Initialize(vo);
            return service.GetVariables(GetVariablesRequest.Local).OfType<IVisualInterfaceVariable2>().ToList();
        }

        /// <summary>The visualizations of the project and its libraries (by the names they are reached by).</summary>
        public static IEnumerable<Tuple<string, IVisualObject>> GetAvailableVisualizations(DDGArgs args, int nProj, Guid gdApp)
        {
            IInputAssistantCategory inProject = APEnvironment.CreateAvailableVisualizationsInProjectInputAssistantCategory();
            IInputAssistantCategory inLibraries = APEnvironment.CreateAvailableVisualizationsInLibrariesInputAssistantCategory();
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (IInputAssistantItem item in Fun.Join(inProject.GetItems(false, nProj, gdApp), inLibraries.GetItems(false, nProj, gdApp)))
            {
                IVisualObject visu = FindVisu(args, nProj, gdApp, item.QualifiedName);
                if (visu != null && names.Add(item.QualifiedName))
                    yield return Tuple.Create(item.QualifiedName, visu);
            }
        }
    }
}
