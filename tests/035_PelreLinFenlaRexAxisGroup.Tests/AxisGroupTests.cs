using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.ProjectCompare;
using PelreLin.FenlaRex.AxisGroup.AXKinematics;
using PelreLin.FenlaRex.AxisGroup.Itf;
using Xunit;
using AG = PelreLin.FenlaRex.AxisGroup.AxisGroupObject.AxisGroupObject;
using StandInOnlineManager = PELTELOR.ElreVia.StandIn.OnlineManager;

namespace PelreLin.FenlaRex.AxisGroup.Tests
{
    /// <summary>The jobs of 035, through its classes as the component model gives them to the host.</summary>
    public class AxisGroupTests
    {
        static readonly Guid OBJECT_FACTORY = new Guid("{BCA0E2DD-C3E8-4016-8E4C-06279C2B1CEF}");
        static readonly Guid POSITION_HELPER = new Guid("{E7ACE942-B71B-43E5-B60D-952AA78F4452}");
        static readonly Guid LANGUAGE_MODEL_SERVICE = new Guid("{9AAE4F18-BDCF-46A1-A424-3DA8377660C3}");
        static readonly Guid KINEMATIC_COMPARER = new Guid("{454CAABA-C6A9-46FE-A991-92C36E99CEC2}");
        static readonly Guid KINEMATIC_PRINTER = new Guid("{1889C955-D0CB-4691-AF55-CC70E734EE86}");
        static readonly Guid NAVIGATOR_EXTENSION = new Guid("{4F29F112-C00D-4663-BA3E-A4F1A6E54B25}");

        static IObjectFactory Factory => ComponentManager.Singleton.CreateInstance<IObjectFactory>(OBJECT_FACTORY);

        /// <summary>An axis group made by the object factory (with a kinematic mapping axis X to "Axis1"), added under the application.</summary>
        static Guid AddAxisGroup(int nProject, Guid gdApp, string stName)
        {
            var ag = (AG)Factory.Create();
            ag.Kinematic = ag.CreateKinematic(stName);
            ag.Kinematic.AddParameterValue(Constants.AXIS_X, Constants.AXIS_X_PARA_ID, "Axis1");
            ag.Kinematic.AddParameterValue(Constants.MAX_VELOCITY_LIMIT, 8, "500");
            return SystemInstances.ObjectMgr.AddObject(nProject, gdApp, Guid.NewGuid(), ag, stName, -1);
        }

        [Fact]
        public void AddObject_CreatesNumberedAxisGroupsUnderTheApplicationOfAMotionController()
        {
            var project = Host.NewProject();
            Guid gdApp = Host.ControllerWithApplication(project.Handle, Host.MOTION_TYPE, Host.MOTION_ID, out _);

            Assert.True(Factory.AcceptsParentObject(Host.Read(project.Handle, gdApp)));
            Guid gdFirst = AddAxisGroup(project.Handle, gdApp, "AxisGroup1");
            var second = (IDiaAxisGroupObject)Factory.Create();

            var first = (IDiaAxisGroupObject)Host.Read(project.Handle, gdFirst);
            Assert.Equal(1u, first.Id);
            Assert.Equal("AxisGroup1", first.FBInstanceName);
            Assert.Equal(2u, second.Id);
        }

        [Fact]
        public void AddObject_RefusesParentsOutsideTheApplicationOfAMotionController()
        {
            var project = Host.NewProject();
            Guid gdPlainApp = Host.ControllerWithApplication(project.Handle, Host.PLAIN_TYPE, Host.PLAIN_ID, out _);
            Host.ControllerWithApplication(project.Handle, Host.MOTION_TYPE, Host.MOTION_ID, out Guid gdMotion);

            Assert.False(Factory.AcceptsParentObject(Host.Read(project.Handle, gdPlainApp)));
            Assert.False(Factory.AcceptsParentObject(Host.Read(project.Handle, gdMotion)));
            Assert.False(Factory.AcceptsParentObject(null));
        }

        [Fact]
        public void Window_AddObjectOffersTheAxisGroupOnlyBelowTheApplication_AndTheObjectManagerRefusesOneAtTheTop()
        {
            var project = Host.NewProject();
            Host.ControllerWithApplication(project.Handle, Host.MOTION_TYPE, Host.MOTION_ID, out _);
            var frame = ComponentManager.Singleton.CreateInstance<IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
            SystemInstances.Engine.Frame = frame;
            try
            {
                INavigatorControl navigator = frame.GetViews().OfType<INavigatorControl>().Single(n => n.StructuredViewGuid == new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"));
                var tree = (Control)navigator;
                Func<ISVNode, string[]> offered = node =>
                {
                    navigator.SelectedSVNodes = node == null ? new ISVNode[0] : new[] { node };
                    tree.ContextMenuStrip.Show(tree, Point.Empty);
                    tree.ContextMenuStrip.Close();
                    return ((ToolStripMenuItem)tree.ContextMenuStrip.Items[0]).DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
                };
                Assert.DoesNotContain(Factory.Name, offered(null));
                Assert.Contains(Factory.Name, offered(SystemInstances.ObjectMgr.GetStructuredView(project.Handle, navigator.StructuredViewGuid).Children.SelectMany(n => n.Children).Single(n => n.Name == "App")));
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Form.Dispose();
            }

            var refused = Assert.Throws<AddObjectConstraintException>(() => SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), Factory.Create(), "AxisGroup1", -1));
            Assert.Equal("The object 'AxisGroup1' may not be added at the top of the project.", refused.Message);
        }

        [Fact]
        public void Editor_ParameterChangesAreWrittenToTheObjectAndClearedValuesFallBack()
        {
            var project = Host.NewProject();
            Guid gdApp = Host.ControllerWithApplication(project.Handle, Host.MOTION_TYPE, Host.MOTION_ID, out _);
            Guid gdAg = AddAxisGroup(project.Handle, gdApp, "AxisGroup1");
            var service = new ObjectParamService(gdAg, project.Handle);

            service.UpdateParameter(Constants.AXIS_Y, Constants.AXIS_Y_PARA_ID, "Axis2");
            service.UpdateParameter(Constants.AXIS_X, Constants.AXIS_X_PARA_ID, "");
            service.UpdateParameter(Constants.MAX_VELOCITY_LIMIT, 8, "");
            service.Release(true, null);

            var stored = (IDiaAxisGroupObject)Host.Read(project.Handle, gdAg);
            Assert.Equal("Axis2", stored.Kinematic.Params.Single(p => p.Name == Constants.AXIS_Y).Value);
            Assert.False(stored.Kinematic.ContainsParameter(Constants.AXIS_X));
            Assert.Equal("", stored.Kinematic.Params.Single(p => p.Name == Constants.MAX_VELOCITY_LIMIT).Value);
            var reader = new ObjectParamService(gdAg, project.Handle);
            Assert.Equal("Axis2", reader.GetAxisParaValue(Constants.AXIS_Y));
            Assert.Equal("", reader.GetAxisParaValue(Constants.AXIS_Z));
            Assert.Equal(Constants.MAX_JERK_PARAMETER_DEFAULT_VALUE.ToString(), reader.GetKineParaValue(Constants.MAX_JERK_LIMIT));
        }

        [Fact]
        public void Editor_ReplaceInAnAxisMappingChangesOnlyTheTextAtItsColumn()
        {
            var project = Host.NewProject();
            Guid gdApp = Host.ControllerWithApplication(project.Handle, Host.MOTION_TYPE, Host.MOTION_ID, out _);
            Guid gdAg = AddAxisGroup(project.Handle, gdApp, "AxisGroup1");
            var service = new ObjectParamService(gdAg, project.Handle);
            service.UpdateParameter(Constants.AXIS_Y, Constants.AXIS_Y_PARA_ID, "AB_AB");
            var item = new AxisMappingItem(gdApp, null, service, Constants.AXIS_Y, "Axis Y: ", Constants.AXIS_Y_PARA_ID);

            Assert.True(item.Replace(3, 2, "C"));
            service.Release(true, null);

            Assert.Equal("AB_C", item.AxisValue);
            var stored = (IDiaAxisGroupObject)Host.Read(project.Handle, gdAg);
            Assert.Equal("AB_C", stored.Kinematic.Params.Single(p => p.Name == Constants.AXIS_Y).Value);
        }

        [Fact]
        public void Editor_PositionsNameTheAxisMappingOrParameterTheyPointAt()
        {
            var project = Host.NewProject();
            Guid gdApp = Host.ControllerWithApplication(project.Handle, Host.MOTION_TYPE, Host.MOTION_ID, out _);
            var ag = (AG)Host.Read(project.Handle, AddAxisGroup(project.Handle, gdApp, "AxisGroup1"));
            var positions = ComponentManager.Singleton.CreateInstance<IDiaAxisGroupPositionHelper>(POSITION_HELPER);

            long mapping = positions.Create(AxisGroupPositionPart.SINGLE_AXIS, Constants.AXIS_X_PARA_ID, 2).PositionRegular;
            Assert.Equal("Position: axis mapping AxisX, column 3".Replace("AxisX", Constants.AXIS_X), ag.GetPositionText(mapping));
            long whole = positions.Create(AxisGroupPositionPart.None, 0, 0).PositionRegular;
            Assert.Equal("Position: axis group AxisGroup1", ag.GetPositionText(whole));
            int nLen = 0;
            Assert.Equal("Axis1", ag.GetContentString(ref mapping, ref nLen, false));
            Assert.Null(ag.GetPositionText(positions.Create(AxisGroupPositionPart.PARAM, 99, 0).PositionRegular));
        }

        [Fact]
        public void Print_KinematicLinesGroupTheMappedAxesBeforeTheParametersAndStopAtThePageEnd()
        {
            _ = Host.NewProject();
            var printer = ComponentManager.Singleton.CreateInstance<IDiaKinematicPrinter>(KINEMATIC_PRINTER);
            var kinematic = new AG(1).CreateKinematic("AxisGroup1");
            kinematic.AddParameterValue(Constants.MAX_VELOCITY_LIMIT, 8, "500");
            kinematic.AddParameterValue(Constants.AXIS_Z, Constants.AXIS_Z_PARA_ID, "Axis3");
            kinematic.AddParameterValue(Constants.AXIS_X, Constants.AXIS_X_PARA_ID, "Axis1");

            var lines = printer.CreateLinesKinematic(kinematic);

            Assert.Equal(5, lines.Count);
            Assert.Empty(printer.CreateLinesKinematic(new AG(2).CreateKinematic("Empty")));
            using (var bitmap = new Bitmap(400, 400))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 10))
            {
                Assert.All(lines, line => Assert.True(line.Print(g, new Rectangle(0, 0, 400, 400), font, Brushes.Black) > 0));
                Assert.Equal(-1, lines[1].Print(g, new Rectangle(0, 0, 400, 2), font, Brushes.Black));
            }
        }

        [Fact]
        public void Online_NavigatorMarksAxisGroupsOnlyWhileTheirApplicationIsLoggedIn()
        {
            var project = Host.NewProject();
            Guid gdApp = Host.ControllerWithApplication(project.Handle, Host.MOTION_TYPE, Host.MOTION_ID, out Guid gdPlc);
            Guid gdAg = AddAxisGroup(project.Handle, gdApp, "AxisGroup1");
            var extension = ComponentManager.Singleton.CreateInstance<INavigatorControlExtension>(NAVIGATOR_EXTENSION);
            NavigatorRenderingCallback render = extension.GetAdditionalRenderingCallback(null);
            IMetaObjectStub agStub = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, gdAg);
            IMetaObjectStub appStub = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, gdApp);
            string text = "AxisGroup1";
            Color fore = Color.Black, back = Color.White;
            FontStyle style = FontStyle.Regular;

            Icon[] offline = null;
            render(null, agStub, null, ref text, ref fore, ref back, ref style, ref offline);
            Assert.Null(offline);

            var onlineMgr = (StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
            onlineMgr.AttachApplication(new OnlineApplication(gdApp, gdPlc, null));
            try
            {
                var other = SystemIcons.Information;
                Icon[] online = { other };
                render(null, agStub, null, ref text, ref fore, ref back, ref style, ref online);
                Assert.Equal(2, online.Length);
                Assert.Same(other, online[0]);
                Assert.NotNull(online[1]);

                Icon[] app = null;
                render(null, appStub, null, ref text, ref fore, ref back, ref style, ref app);
                Assert.Null(app);
            }
            finally
            {
                onlineMgr.DetachApplication(gdApp);
            }
        }

        [Fact]
        public void Compile_PutsTheImplicitCallsOfTheAxisGroupsOfAMotionControllerOnly()
        {
            // The system event watcher, started by the host, composes its implicit call providers (loadable types under Mono).
            var project = Host.NewProject();
            Guid gdApp = Host.ControllerWithApplication(project.Handle, Host.MOTION_TYPE, Host.MOTION_ID, out _);
            Guid gdPlainApp = Host.ControllerWithApplication(project.Handle, Host.PLAIN_TYPE, Host.PLAIN_ID, out _);
            AddAxisGroup(project.Handle, gdApp, "AxisGroup1");
            var lmm = (PELTELOR.ElreVia.StandIn.LanguageModelManager)SystemInstances.LanguageModelMgr;

            Func<IDiaAxisGroupImplicitCallsProvider[]> put = () => lmm.StructuredProviders.OfType<IDiaAxisGroupImplicitCallsProvider>().ToArray();
            int nBefore = put().Length;
            lmm.Compile(gdPlainApp);
            Assert.Equal(nBefore, put().Length);
            lmm.Compile(gdApp);
            Assert.Equal(nBefore + 1, put().Length);
            Assert.Equal(gdApp, put().Last().AppGuid);
        }

        [Fact]
        public void LanguageModel_ParameterInitialisationCarriesThePositionOfTheParameter()
        {
            _ = Host.NewProject();
            var service = ComponentManager.Singleton.CreateInstance<IDiaLanguageModelService>(LANGUAGE_MODEL_SERVICE);
            var positions = ComponentManager.Singleton.CreateInstance<IDiaAxisGroupPositionHelper>(POSITION_HELPER);
            var kinematic = new AG(1).CreateKinematic("AxisGroup1");
            kinematic.AddParameterValue(Constants.AXIS_X, Constants.AXIS_X_PARA_ID, "Axis1");

            string code = service.ParamInitCode(AxisGroupPositionPart.AXIS_REF_4I, kinematic.Params[0]);

            long pos = positions.Create(AxisGroupPositionPart.AXIS_REF_4I, Constants.AXIS_X_PARA_ID, 0).PositionLM;
            Assert.Equal("{p " + pos + "}" + Constants.AXIS_X + ":= {p " + pos + "}Axis1", code);
            var back = positions.FromPosition(pos);
            Assert.Equal(AxisGroupPositionPart.AXIS_REF_4I, back.Part);
            Assert.Equal(Constants.AXIS_X_PARA_ID, back.Id);
        }

        [Fact]
        public void Compare_KinematicNodesListEveryMappingSlotAndAssignValuesToTheOtherSide()
        {
            var project = Host.NewProject();
            Guid gdApp = Host.ControllerWithApplication(project.Handle, Host.MOTION_TYPE, Host.MOTION_ID, out _);
            Guid gdLeft = AddAxisGroup(project.Handle, gdApp, "Left");
            var comparer = ComponentManager.Singleton.CreateInstance<IDiaKinematicComparer>(KINEMATIC_COMPARER);
            var left = (IDiaAxisGroupObject)Host.Read(project.Handle, gdLeft);

            Assert.True(comparer.Match(project.Handle, gdLeft));
            IDiffGenericNode contents = comparer.CreateKinematicContents(left);

            IDiffGenericNode mapping = contents.ChildNodes[0];
            Assert.Equal(Constants.AXIS_LIST.Count, mapping.ChildNodes.Count);
            var xValue = (IDiffGenericNodeWithSimpleValue)mapping.ChildNodes[0].ChildNodes[0];
            Assert.Equal("Axis1", xValue.Value);
            Assert.Equal(Constants.MAX_VELOCITY_LIMIT, contents.ChildNodes[1].ChildNodes.Single().GetString());

            var right = new AG(2);
            right.Kinematic = right.CreateKinematic("Right");
            xValue.AssignValue(right, xValue.Value);
            Assert.Equal("Axis1", right.Kinematic.Params.Single(p => p.Name == Constants.AXIS_X).Value);
        }

        [Fact]
        public void Compare_MatchesOnlyObjectsOfSupportedControllers()
        {
            // An axis group can't be added below a plain controller (its rule refuses it): its application stands for it.
            var project = Host.NewProject();
            Guid gdApp = Host.ControllerWithApplication(project.Handle, Host.PLAIN_TYPE, Host.PLAIN_ID, out _);
            var comparer = ComponentManager.Singleton.CreateInstance<IDiaKinematicComparer>(KINEMATIC_COMPARER);

            Assert.False(comparer.Match(project.Handle, gdApp));
            Assert.Throws<ArgumentException>(() => comparer.Match(project.Handle, Guid.Empty));
        }
    }
}
