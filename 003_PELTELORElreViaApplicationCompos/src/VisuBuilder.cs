using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// This class provides methods for building the diagnosis visualizations.
    /// </summary>
    public class VisuBuilder
    {
        private IGeneratorArgs m_Args;
        private DDGArgs m_ddgArgs;
        private int m_nProj;
        private Guid m_gdApp;
        private IGenSettings m_Settings;
        private IDiagDeviceHolder m_Root;

        private int m_VEStartIndex;
        private int m_MinHeight;

        //query members for vertical positioning
        private int m_CurY;
        private int m_OldLineY;

        //query members for horizontal positioning
        private int m_CurX;
        private int m_OldLineX;
        private int m_PLCX;
        private int m_MaxLineXPre;

        /// <summary>
        /// Constructor of the visu builder
        /// </summary>
        /// <param name="args"> IGeneratorArgs passed into the generate method by Hardware Tree</param>
        /// <param name="ddgArgs">Structure encapsulating all major generation related variables</param>
        /// <param name="root">Diagnosis root</param>
        /// <param name="gdApp">Application guid</param>
        public VisuBuilder(IGeneratorArgs args, DDGArgs ddgArgs, IDiagDeviceHolder root, Guid gdApp)
        {
            m_Args = args;
            m_ddgArgs = ddgArgs;
            m_Settings = (IGenSettings)args.Settings;
            m_nProj = args.ProjectHandle;
            m_gdApp = gdApp;
            m_Root = root;
            
        }

        /// <summary>
        /// Generates a visulization for a diagnosis structure of devices
        /// </summary>
        /// <returns> the guid of the generated visu object</returns>
        public Guid CreateVisu()
        {
            Guid gdNewVisu = CreateToplevelPage();
            m_MinHeight = m_Settings.HeightVisu;

            m_CurY = 0;

            VisuTemplates templates = new VisuTemplates(m_ddgArgs, m_nProj, m_gdApp, m_Settings);

            IVisualObject vo = GH.Resolve<IVisualObject>(m_nProj, gdNewVisu);
            using (ModifyObjectWrapper<IVisualObject> modVisu = new ModifyObjectWrapper<IVisualObject>(vo))
            {
                // Elements before this index belong to the copied page template; only those added
                // after it are placed, reordered and sized below.
                m_VEStartIndex = vo.VisualElemList.Count;

                if (!CreatePLCFrame(modVisu.Obj, templates)) return Guid.Empty;
                // The controller column's right edge; wrapped rows restart just right of it and
                // the page-height line in SizeVisuBackground is drawn at this x.
                m_PLCX = m_CurX;

                int x0 = m_CurX;
                foreach (IDiagDevice item in m_Root.SubDevices)
                {
                    if (item is IDiagDeviceHolder)
                    {
                        // Reset per top-level holder so each bus row advances the cursor by its
                        // own tallest frame, not an earlier row's.
                        int maxHeight = 0;
                        if (!CreateBusStackAndChildFrames(modVisu.Obj, templates, item as IDiagDeviceHolder, ref maxHeight))
                            return Guid.Empty;

                        m_CurY += maxHeight + m_Settings.Spacing;
                        // Each top-level holder starts its row at the controller's right edge,
                        // below the previous one.
                        m_CurX = x0;
                    }
                }

                // The page is never smaller than the configured height or the controller template
                // height, even with no sub-devices.
                SizeVisuBackground(modVisu.Obj, m_Settings.WidthVisu, Math.Max(m_MinHeight, m_CurY));
                // Runs last because it mirrors every element added since m_VEStartIndex; elements
                // added after this call would not be reordered.
                RevertVisuElemOrder(modVisu.Obj);
            }
            
            return gdNewVisu;
        }

        /// <summary>
        /// Reverts the visual element order of a visualization object.
        /// </summary>
        public void RevertVisuElemOrder(IVisualObject vo)
        {
            IVisualElemList veList = vo.VisualElemList;
            int count = veList.Count;
            // Swaps element i with its mirror position inside the generated range only. Example:
            // start 3, count 9 swaps 3↔8, 4↔7, 5↔6. A pair is swapped only when both are
            // IVisualElem15, so other elements keep their place.
            for (int i = m_VEStartIndex; i < (veList.Count + m_VEStartIndex) / 2; i++)
            {
                if (veList[count + m_VEStartIndex - i - 1] is IVisualElem15 &&
                    veList[i] is IVisualElem15)
                {
                    IVisualElem15 vestart = veList[count + m_VEStartIndex - i - 1] as IVisualElem15;
                    IVisualElem15 vereverse = veList[i] as IVisualElem15;

                    // Remove then Insert keeps the list length at count, so the mirror index stays
                    // valid for later iterations.
                    veList.Remove(vestart);
                    veList.Insert(i, vestart);

                    veList.Remove(vereverse);
                    veList.Insert(count + m_VEStartIndex - i - 1, vereverse);
                }
            }
        }
                
        /// <summary>
        /// Creates a new diagnosis visu object as sibling of the device/object, copies all visu content (interface, all visual elements) from the
        /// "master copy" of the target device to the newly created object.
        /// </summary>
        /// <returns>The guid of the new visu object</returns>
        public Guid CreateToplevelPage()
        {
            //copy visu to toplevel page
            IVisualObject vo = VH.CopyVisuObj( VH.FindVisuInAppOrPool(m_ddgArgs, m_nProj, m_gdApp, m_Settings.DDGVisuTemp) );

            // The page is added under the application and named after the root device plus
            // "_Diagnosis", made unique so a repeated run does not clash with an existing page.
            Guid cg = APEnvironment.ObjectMgr.AddObject(m_nProj, m_gdApp, Guid.NewGuid(), vo, 
                              GH.MakeNameUnique(m_nProj, m_gdApp, m_Root.Device.MetaObject.Name + "_Diagnosis"), -1);

            // Re-resolved from the object manager because the added object is addressed by the
            // returned guid from here on.
            vo = GH.Resolve<IVisualObject>(m_nProj, cg);

            //add auto-gen-property
            vo = CH.AddAutoGenProperty<IVisualObject>(vo);

            return cg;
        }

        /// <summary>
        /// Adjusts the size of the background elemnt of the visu object to fit all frames onto it.
        /// </summary>
        /// <param name="vo">Diagnosis visu object</param>
        /// <param name="width">The width of the background element for the visu</param>
        /// <param name="height">The height of the background element for the visu</param>
        public void SizeVisuBackground(IVisualObject vo, int width, int height)
        {
            IVisualElem bgElem = VH.FindElemByName(vo, VH.ELEM_VISUBOX);
            (bgElem).SetRect(0, 0, width, height);

            IVisualElem3 lineElem = VH.FindElemByName(vo, VH.ELEM_VISULINE);
            // Draws the line running the full page height at the controller's right edge.
            VH.PlaceLine(lineElem, m_PLCX, 0, m_PLCX, height);
        }

        /// <summary>
        /// Creates the diagnosis frame for the PLC.
        /// </summary>
        /// <param name="vo">The diagnosis visu object</param>
        /// <param name="vt">Visu templates</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool CreatePLCFrame(IVisualObject vo, VisuTemplates vt)
        {
            IVisualObject vt1 = vt.GetTemp(DiagFBType.IDevice, false, true);

            // The page must at least fit the controller frame; CreateVisu later compares this
            // against the final row y.
            m_MinHeight = Math.Max(vt1.Size.Height, m_MinHeight);
            // Everything else is laid out to the right of the controller frame, which always sits
            // at the origin.
            m_CurX = vt1.Size.Width;
            return CreateDeviceDiagFrame(vo, vt1, vt.DetailsTemp, m_Root, new Rectangle(0, 0, vt1.Size.Width, vt1.Size.Height));
        }

        /// <summary>
        /// Create a device diag UI frame for a diag device and all its subdevices recursively arranged in order of device rack slots.
        /// </summary>
        /// <param name="vo">The diagnosis visu object</param>
        /// <param name="vt">The visu template</param>
        /// <param name="ddh">The diag holder being buildt</param>
        /// <param name="maxHeight">Needed for recuctions of linebreaks during generation</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool CreateBusStackAndChildFrames(IVisualObject vo, VisuTemplates vt, IDiagDeviceHolder ddh, ref int maxHeight)
        {
            IVisualObject vt1 = vt.GetTemp(ddh.FBType, false, false);

            if (CreateDeviceDiagFrame(vo, vt1, vt.DetailsTemp, ddh, new Rectangle(m_CurX, m_CurY, vt1.Size.Width, vt1.Size.Height)))
            {
                maxHeight = Math.Max(maxHeight, vt1.Size.Height);
            }
            else
            {
                return false;
            }

            // A holder with exactly one bus or stack child is chained on the same row instead of
            // opening a new row, so nested single buses read left to right.
            if (ddh.SubDevices.Count == 1)
            {
                IDiagDevice ch = ddh.SubDevices[0];
                if (ch is IDiagDeviceHolder)
                {
                    if (DDH.IsBus(ch) || DDH.IsStack(ch))
                    {
                        m_CurX += vt1.Size.Width;
                        if (!CreateBusStackAndChildFrames(vo, vt, ch as IDiagDeviceHolder, ref maxHeight))
                            return false;
                        return true;
                    }
                }
            }

            bool localLineBreaks = false;

            // Right limit for the first connector's return run; each later device replaces it with
            // its own right edge.
            m_MaxLineXPre = m_Settings.WidthVisu - m_Settings.Spacing * 3 / 4;

            // Connector start is the horizontal centre of this holder's frame, on the row boundary
            // below it.
            m_OldLineX = m_CurX + vt1.Size.Width / 2;
            m_CurX += +m_Settings.Spacing;
            // Sub-devices go to a new row one spacing below the tallest frame so far.
            m_CurY += maxHeight + m_Settings.Spacing;
            // The line start sits one spacing above the new row, i.e. on the bottom edge of the
            // row above.
            m_OldLineY = m_CurY - m_Settings.Spacing;

            foreach (IDiagDevice dev in ddh.SubDevices)
            {
                // The third argument is where child modules wrap back to;
                // CreateDeviceAndChildFrames replaces it when the device itself wraps.
                if (!CreateDeviceAndChildFrames(vo, vt, dev, m_CurX + vt1.Size.Width, false, true, ref maxHeight, ref localLineBreaks))
                    return false;

                m_CurX += m_Settings.Spacing;
            }
            
            return true;
        }

        /// <summary>
        /// Create a device diag UI frame for a diag device and all its subdevices recursively.
        /// </summary>
        /// <param name="vo">The diagnosis visu object</param>
        /// <param name="vt">The visu template</param>
        /// <param name="dd">The diag device being buildt</param>
        /// <param name="fatherX">The top left x coordinate of the passed diag device.</param>
        /// <param name="bChild">A boolean indicating whether the passed device is a child</param>
        /// <param name="bRecursive">A boolean indicating whether child device shold be build recursively</param>
        /// <param name="maxHeight">Needed for recuctions of linebreaks during generation</param>
        /// <param name="bLocalLineBreaks">Needed for recuctions of linebreaks during generation</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool CreateDeviceAndChildFrames(IVisualObject vo, VisuTemplates vt, IDiagDevice dd, int fatherX, bool bChild, bool bRecursive, ref int maxHeight, ref bool bLocalLineBreaks)
        {
            // Children always use the child template regardless of their FB type; the type only
            // chooses the template for top-level devices.
            IVisualObject vt1 = vt.GetTemp(dd.FBType, bChild, false);

            // For a top-level device the full width it and all its nested children need is summed
            // first to decide whether to wrap before placing it.
            if (!bChild)
            {
                //compute max x coordinate of child modules
                int maxX = m_CurX + vt1.Size.Width;

                if (dd is IDiagDeviceHolder)
                {
                    foreach (IDiagDevice ch in AllAncestorSubdevices(dd as IDiagDeviceHolder))
                    {
                        IVisualObject vtc = vt.GetTemp(ch.FBType, true, false);
                        maxX += vtc.Size.Width;

                    }
                }

                // Wraps only when not already at the row start, the group would pass the right
                // margin, and the cursor is past the page middle; narrower groups near the left
                // stay on the row and wrap their children instead.
                if (m_CurX > m_PLCX + m_Settings.Spacing && maxX > (m_Settings.WidthVisu - m_Settings.Spacing) && m_CurX > m_Settings.WidthVisu / 2)
                {
                    m_CurX = m_PLCX + m_Settings.Spacing;
                    m_CurY += maxHeight + m_Settings.Spacing;

                    // Children of a wrapped device wrap back under the device's right edge on the
                    // new row.
                    fatherX = m_CurX + vt1.Size.Width;
                }

                //compute max x coordinate of this module and child modules
                int curMaxX = m_CurX + vt1.Size.Width;

                if (dd is IDiagDeviceHolder)
                {
                    foreach (IDiagDevice ch in AllAncestorSubdevices(dd as IDiagDeviceHolder))
                    {
                        IVisualObject vtc = vt.GetTemp(ch.FBType, true, false);
                        if (curMaxX + vtc.Size.Width <= (m_Settings.WidthVisu - m_Settings.Spacing))
                        {
                            curMaxX += vtc.Size.Width;
                        }
                    }
                }

                // Horizontal line
                DrawConnection(vt, vo, m_OldLineX, m_OldLineY, m_CurX + vt1.Size.Width / 2, m_CurY, Math.Min(m_MaxLineXPre, m_Settings.WidthVisu - m_Settings.Spacing * 3 / 4));
                m_OldLineX = m_CurX + vt1.Size.Width / 2;
                m_OldLineY = m_CurY;
                // The next connector that returns to a new row turns at this device's right edge.
                m_MaxLineXPre = curMaxX;
            }
            else
            {
                // A child that would cross the right margin moves below the previous child,
                // starting again at the parent's right edge.
                if (m_CurX + vt1.Size.Width > (m_Settings.WidthVisu - m_Settings.Spacing))
                {
                    // Always true for a positive height, so maxHeight is set to this child's
                    // height on each wrap.
                    if (m_CurY + 2 * vt1.Size.Height > m_CurY + maxHeight)
                    {
                        maxHeight = vt1.Size.Height;
                    }
                    m_CurX = fatherX;
                    m_CurY += vt1.Size.Height;
                    bLocalLineBreaks = true;
                }
            }

            //create frame
            if (CreateDeviceDiagFrame(vo, vt1, vt.DetailsTemp, dd, new Rectangle(m_CurX, m_CurY, vt1.Size.Width, vt1.Size.Height)))
            {
                m_CurX += vt1.Size.Width;
                maxHeight = Math.Max(maxHeight, vt1.Size.Height);
            }
            else
            {
                return false;
            }
            

            //recurse to childs
            if (bRecursive && dd is IDiagDeviceHolder)
            {
                // Children are flattened to every depth, so nested modules are placed in one run
                // beside their top-level device; the recursion passes bRecursive false so they are
                // not placed twice.
                foreach (IDiagDevice ch in AllAncestorSubdevices(dd as IDiagDeviceHolder))
                {
                    if (!CreateDeviceAndChildFrames(vo, vt, ch, fatherX, true, false, ref maxHeight, ref bLocalLineBreaks))
                        return false;
                }
            }

            // After any child wrapped, the next top-level device starts a fresh row at the
            // controller edge so it does not overlap the wrapped children.
            if (!bChild & bLocalLineBreaks)
            {
                m_CurX = m_PLCX;
                m_CurY += maxHeight + m_Settings.Spacing;
                bLocalLineBreaks = false;
            }

            return true;
        }

        /// <summary>
        /// Returns a listif all child devices recursively.
        /// </summary>
        /// <param name="ddh">The diag holder of which the childs are needed.</param>
        /// <returns>List of childs</returns>
        private IEnumerable<IDiagDevice> AllAncestorSubdevices(IDiagDeviceHolder ddh)
        {
            // Breadth-first: the list grows while iterated, so holders appended later are expanded
            // too. Returns an empty list for a holder without sub-devices.
            List<IDiagDevice> childs = new List<IDiagDevice>(ddh.SubDevices);
            
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i] is IDiagDeviceHolder)
                    childs.AddRange((childs[i] as IDiagDeviceHolder).SubDevices);
            }

            return childs;
        }

        /// <summary>
        /// Creates the connecting lines between diagnosis frames depending on average case, case module order is smaller than preceeding module order
        /// and case module order is higher than preceeding module order.
        /// </summary>
        /// <param name="vt">The visu templates</param>
        /// <param name="vo">The visu object</param>
        /// <param name="xs">Start x-coordinate of the connection</param>
        /// <param name="ys">Start y-coordinate of the connection</param>
        /// <param name="xe">End x-coordinate of the connection</param>
        /// <param name="ye">End y-coordinate of the connection</param>
        /// <param name="maxX">Maximum x-coordinate of the connection when it returns to a new row</param>
        private void DrawConnection(VisuTemplates vt, IVisualObject vo, int xs, int ys, int xe, int ye, int maxX)
        {
            int fullLine1 = m_Settings.Spacing;
            int quarterLine1 = fullLine1 / 4;
            int threeQarterLine1 = 3 * fullLine1 / 4;
            // Routes depend on relative position: a lower row to the left goes out to maxX, down,
            // back to the controller edge and across; a lower row to the right drops and steps
            // across; the same row runs a quarter spacing above. A target above the start draws
            // nothing.
            if (ys < ye)
            {
                if (xs >= xe)
                {
                    VH.CreateLine(vt, vo, xs, ys, xs, ys - quarterLine1);
                    // Example with spacing 40: quarter 10, three quarters 30, so the run goes 10
                    // above the start and returns 30 above the target row before its last drop.
                    VH.CreateLine(vt, vo, xs, ys - quarterLine1, maxX + quarterLine1, ys - quarterLine1);
                    VH.CreateLine(vt, vo, maxX + quarterLine1, ys - quarterLine1, maxX + quarterLine1, ye - threeQarterLine1);
                    VH.CreateLine(vt, vo, maxX + quarterLine1, ye - threeQarterLine1, m_PLCX + threeQarterLine1, ye - threeQarterLine1);
                    VH.CreateLine(vt, vo, m_PLCX + threeQarterLine1, ye - threeQarterLine1, m_PLCX + threeQarterLine1, ye - quarterLine1);
                    VH.CreateLine(vt, vo, m_PLCX + threeQarterLine1, ye - quarterLine1, xe, ye - quarterLine1);
                    VH.CreateLine(vt, vo, xe, ye - quarterLine1, xe, ye);
                    return;
                }
                else
                {
                    VH.CreateLine(vt, vo, xs, ys, xs, ye - quarterLine1);
                    VH.CreateLine(vt, vo, xs, ye - quarterLine1, xe, ye - quarterLine1);
                    VH.CreateLine(vt, vo, xe, ye - quarterLine1, xe, ye);
                    return;
                }
            }
            else if (ys == ye)
            {
                VH.CreateLine(vt, vo, xs, ys, xs, ys - quarterLine1);
                VH.CreateLine(vt, vo, xs, ys - quarterLine1, xe, ye - quarterLine1);
                VH.CreateLine(vt, vo, xe, ye - quarterLine1, xe, ye);
                return;
            }
        }

        /// <summary>
        /// This method creates the UI frame for a diag device on the page of the passed visu object.
        /// </summary>
        /// <param name="vo">The device diag visu object</param>
        /// <param name="voTemp">The device visu template</param>
        /// <param name="voDetailsTemp">The details visu template</param>
        /// <param name="ddev">Resolved device of the device diagnosis frame</param>
        /// <param name="rect">Position and size of the device diagnosis frame</param>
        /// <returns>True if the device frame was created, false otherwise</returns>
        private bool CreateDeviceDiagFrame(IVisualObject vo, IVisualObject voTemp, IVisualObject voDetailsTemp, IDiagDevice ddev, Rectangle rect)
        {
            if (voDetailsTemp != null)
            {
                // The details frame is offset by one spacing from the device frame's top-left and
                // uses the details template's own size.
                IFrameCreator2 ifcDet = VH.CreateFrameCreator(m_ddgArgs, new Rectangle(rect.X + m_Settings.Spacing, rect.Y + m_Settings.Spacing, voDetailsTemp.Size.Width, voDetailsTemp.Size.Height));

                // Both frames bind the DDI interface to this device's element of the global
                // diagnosis array, so the same template shows each device's own instance.
                if (VH.SetFrameContainedVisu(m_ddgArgs, ifcDet, voDetailsTemp, VH.VISUINTERFACE_DDI, Generator.STR_GLOBAL_ARRAY + "[" + ddev.FBArrayNumber.ToString() + "]"))
                {
                    // Details failures are ignored; only the main frame decides the return value.
                    IVisualElem15 ve = ((IVisualElem15)ifcDet.CreateVisualElement(VH.MakeVisuElementNameUnique(ddev.Device.MetaObject.Name + "_Details", vo)));
                    ve.OwningObjectGuid = vo.MetaObject.ObjectGuid;
                    ve.Identification = Guid.NewGuid();
                    ve.Id = VH.GetVisualElemId(vo);
                    vo.VisualElemList.Add(ve);
                }
            }

            //create frame
            IFrameCreator2 ifc = VH.CreateFrameCreator(m_ddgArgs, rect);

            if (VH.SetFrameContainedVisu(m_ddgArgs, ifc, voTemp, VH.VISUINTERFACE_DDI, Generator.STR_GLOBAL_ARRAY + "[" + ddev.FBArrayNumber.ToString() + "]"))
            {
                IVisualElem15 ve = ((IVisualElem15)ifc.CreateVisualElement(VH.MakeVisuElementNameUnique(ddev.Device.MetaObject.Name, vo)));
                ve.OwningObjectGuid = vo.MetaObject.ObjectGuid;
                ve.Identification = Guid.NewGuid();
                ve.Id = VH.GetVisualElemId(vo);
                vo.VisualElemList.Add(ve);
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// This class encapsulates all templates for a diagnosis visu object (PLC, Bus, Stack, Parent, Child).
    /// </summary>
    public class VisuTemplates
    {
        private IVisualObject m_PlcTemp; //templates
        private IVisualObject m_BusTemp;
        private IVisualObject m_StackTemp;
        private IVisualObject m_ParentDevTemp;
        private IVisualObject m_ChildDevTemp;
        private IVisualObject m_DetailsTemp;

        private IVisualElemCreator2 m_LineCreator;

        /// <summary>
        /// Constructor for a set of visu templates
        /// </summary>
        /// <param name="args">DDG arguments</param>
        /// <param name="nProj">Compile project handle</param>
        /// <param name="gdApp">Application guid</param>
        /// <param name="settings">Generation settings</param>
        public VisuTemplates(DDGArgs args, int nProj, Guid gdApp, IGenSettings settings)
        {
            m_PlcTemp = VH.FindVisuInAppOrPool(args, nProj, gdApp, settings.PLCTemp);
            m_BusTemp = VH.FindVisuInAppOrPool(args, nProj, gdApp, settings.BusTemp);
            m_StackTemp = VH.FindVisuInAppOrPool(args, nProj, gdApp, settings.StackTemp);
            m_ParentDevTemp = VH.FindVisuInAppOrPool(args, nProj, gdApp, settings.ParentDeviceTemp);
            m_ChildDevTemp = VH.FindVisuInAppOrPool(args, nProj, gdApp, settings.ChildDeviceTemp);
            m_DetailsTemp = VH.FindVisuInAppOrPool(args, nProj, gdApp, settings.DetailsTemp);

            IVisualObject vtp = VH.FindVisuInAppOrPool(args, nProj, gdApp, settings.DDGVisuTemp);
            m_LineCreator = args.VisuFactory.CreateInstance(VH.FindElemByName(vtp, VH.ELEM_VISULINE)) as IVisualElemCreator2;
        }

        public IVisualElem15 CreateLine(string stInstName)
        {
            IVisualElem15 veLn = (IVisualElem15)m_LineCreator.CreateVisualElement(stInstName);
            return veLn;
        }

        public IVisualObject DetailsTemp
        {
            get { return m_DetailsTemp; }
        }


        /// <summary>
        /// This function selects the appropriate visu template for a diagnosis device.
        /// </summary>
        /// <param name="type">FBtype of some passed diag device</param>
        /// <param name="bChild">Determines whether the passed device is a child device</param>
        /// <param name="bPLC">Determines whether the passed device is a toplevel CPU device</param>
        /// <returns>The visu template for the device</returns>
        public IVisualObject GetTemp(DiagFBType type, bool bChild, bool bPLC)
        {
            if (bPLC)
            {
                return m_PlcTemp;
            }
            else
            {
                if (bChild)
                {
                    return m_ChildDevTemp;
                }

                // The checks run bus, stack, device, so a type carrying several flags gets the
                // first match; any other type falls back to the child template.
                if ((type & DiagFBType.IBus) != 0)
                {
                    return m_BusTemp;
                }
                else if ((type & DiagFBType.IStack) != 0)
                {
                    return m_StackTemp;
                }
                else if ((type & DiagFBType.IDevice) != 0)
                {
                    return m_ParentDevTemp;
                }

                return m_ChildDevTemp;
            }
        }
    }
}
