using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using TM = PELTELOR.ElreVia.TestManager.AutomationPlatform;


namespace PELTELOR.ElreVia.TestDrvAutomationPlatform
{
    /// <summary>
    /// Wraps one plug-in's information for display in a list; instances sort by their display text.
    /// </summary>
    internal class PluginListItem : IComparable<PluginListItem>
    {
        private readonly Core.Components.PlugInInformation _info;

        /// <summary>
        /// Only created from GetAvailablePlugins, which never passes a plug-in that has no resolved
        /// version.
        /// </summary>
        private PluginListItem(Core.Components.PlugInInformation info)
        {
            Trace.Assert(info != null);
            _info = info;
        }

        static private Core.Components.ComponentManager CM
        {
            get { return Core.Components.ComponentManager.Singleton; }
        }

        /// <summary>
        /// Lazily yields one item per cached plug-in whose version can be resolved against the
        /// active profile's constraint; plug-ins with no versions, no constraint or no matching
        /// version are skipped silently.
        /// </summary>
        internal static IEnumerable<PluginListItem> GetAvailablePlugins()
        {
            foreach (Guid guid in CM.PlugInCache.GetPlugInsFast()) {
                IEnumerable<Version> versions = CM.PlugInCache.GetPlugInVersionsFast(guid);
                if (versions == null)
                    continue;

                Core.Components.VersionConstraint constraint = CM.ActiveProfile.GetVersionConstraint(guid);
                if (constraint == null)
                    continue;

                // Picks the single version the profile allows, so each plug-in appears at most
                // once even when several versions are cached.
                Version version = constraint.FindVersionFast(versions);
                if (version == null)
                    continue;

                Core.Components.PlugInName name = new Core.Components.PlugInName(guid, version);
                Core.Components.PlugInInformation info = CM.PlugInCache.GetPlugInInformation(name);
                yield return new PluginListItem(info);
            }
        }

        /// <summary>
        /// Orders by the full display text in the current culture, so items with equal titles fall
        /// back to version and then Guid order.
        /// </summary>
        public int CompareTo(PluginListItem other)
        {
            // Assumes other is not null; a null argument throws here.
            return StringComparer.CurrentCulture.Compare(ToString(), other.ToString());
        }

        public override string ToString()
        {
            return string.Format("{0} ({1}, Guid {2})", _info.Title, _info.Name.Version, _info.Name.Guid);
        }

        /// <summary>
        /// The Guid comes first so the text before " # " identifies the plug-in; the title in
        /// parentheses is only there for readers.
        /// </summary>
        public string GetDocumentString()
        {
            return string.Format("{0} # ({1})", _info.Name.Guid, _info.Title);
        }
    }


    /// <summary>
    /// Abstract base class for all automation platform test cases.
    /// </summary>
    /// <remarks>
    /// Single test cases are derived from <see cref="AutomationPlatformTestExample"/> and its siblings, and test cases from the test case factory 
    /// are instances of <see cref="AutomationPlatformFactoryTestExample"/> (which is internal).
    /// </remarks>
    public abstract class AbstractAutomationPlatformTest : TM.IAutomationPlatformTestCase
    {
        /// <summary> The test case title which is displayed in the Testmanager Editor. </summary>
        public abstract string Title { get; }

        /// <summary> Executes a single test case. </summary>
        public abstract string Execute(TM.IAutomationPlatformTestContext context);

        /// <summary>
        /// Determines whether the test case is active.
        /// </summary>
        /// <remarks>
        /// An inactive test case cannot be executed.
        /// </remarks>
        public virtual bool Active
        {
            get { return true; }
        }

        /// <summary>
        /// Shared arrays returned directly by Categories; callers must not modify them, as every
        /// test case sees the same instance.
        /// </summary>
        private static readonly string[] SINGLECATS = new string[] { "Example", "Single" };
        internal static readonly string[] MULTICATS = new string[] { "Example", "Multi"       };

        /// <summary>
        /// Gets the categories of this test case.
        /// </summary>
        public virtual IEnumerable<string> Categories
        {
            get 
            {
                return SINGLECATS;
            }
        }
    }

   
    /// <summary>
    /// A single automation platform test case.
    /// </summary>
    public class AutomationPlatformTestExample : AbstractAutomationPlatformTest,
        TM.IStandaloneAutomationPlatformTestCase
    {
        /// <summary> 
        /// The result of <see cref="TestDrvAutomationPlatform.Properties.Resources.APTestExample"/>.
        /// </summary>
        public override string Title
        {
            get { return Properties.Resources.APTestExample; }
        }

        /// <summary>
        /// Executes a single automation platform test case. 
        /// </summary>
        /// <remarks>
        /// The example test just runs successfully without doing anything else.
        /// </remarks>
        public override string Execute(TM.IAutomationPlatformTestContext context)
        {
            return Properties.Resources.APTestExampleOk;
        }
    }

    /// <summary>
    /// A single inactive automation platform test case.
    /// </summary>
    /// <remarks>
    /// See <see cref="TM.IAutomationPlatformTestCase.Active"/> for further details.
    /// </remarks>
    public class AutomationPlatformInactiveTestExample : AbstractAutomationPlatformTest,
        TM.IStandaloneAutomationPlatformTestCase
    {
        /// <summary>
        /// Returns <see langword="false"/>, causing the testcase to be inactive.
        /// </summary>
        public override bool Active
        {
            get { return false; }
        }

        /// <summary> 
        /// The result of <see cref="TestDrvAutomationPlatform.Properties.Resources.APInactiveTestExample"/>
        /// </summary>
        public override string Title
        {
            get { return Properties.Resources.APInactiveTestExample; }
        }

        /// <summary>
        /// This test will never be executed.
        /// </summary>
        public override string Execute(TM.IAutomationPlatformTestContext context)
        {
            // Reaching this means the test manager ignored Active; the null return only matters in
            // builds where the assertion does not stop execution.
            Trace.Fail("Inactive test cases should never be called!");
            return null;
        }
    }

    /// <summary>
    /// A single automation platform test case which fails when it is executed.
    /// </summary>
    public class  AutomationPlatformFailingTestExample : AbstractAutomationPlatformTest,
        TM.IStandaloneAutomationPlatformTestCase
    {
        /// <summary> The result of <see cref="TestDrvAutomationPlatform.Properties.Resources.APFailingTestExample"/>. </summary>
        public override string Title
        {
            get { return Properties.Resources.APFailingTestExample; }
        }

        /// <summary>
        /// Fails with a message.
        /// </summary>
        public override string Execute(TM.IAutomationPlatformTestContext context)
        {
            // Signals failure through the exception rather than the return value, which is how a
            // failing result reaches the test manager.
            throw new TestManager.Execution.TestFailedException(Properties.Resources.APFailingTestExampleMessage);
        }
    }


    /// <summary>
    /// An automation platform test case produced by the test factory.
    /// </summary>
    internal class AutomationPlatformFactoryTestExample : AbstractAutomationPlatformTest
    {
        private readonly int _index;

        internal AutomationPlatformFactoryTestExample(int index)
        {
            _index = index;
        }

        /// <summary>
        /// Sets the category where the test case is displayed, in this case: MULTICATS = {"Example", "Multi"}.
        /// </summary>
        /// <remarks>
        /// See <see cref="AbstractAutomationPlatformTest.Categories"/> for further details.
        /// </remarks>
        public override IEnumerable<string> Categories
        {
            get
            {
                return MULTICATS;
            }
        }

        /// <summary>
        /// Gets the test case title.
        /// </summary>
        public override string Title
        {
            // The resource is a format string whose {0} receives the index, giving titles numbered
            // 0, 1 and 2.
            get { return string.Format(Properties.Resources.APFactoryTestExample, _index); }
        }

        /// <summary>
        /// Actually, no test must be executed.
        /// </summary>
        public override string Execute(TM.IAutomationPlatformTestContext context)
        {
            // An empty result string counts as a pass; this example deliberately does nothing.
            return "";
            
        }
    }

    /// <summary>
    /// Factory that exposes three generated test cases as one group and also enumerates them
    /// itself.
    /// </summary>
    public class AutomationPlatformTestFactory : TM.IAutomationPlatformTestCaseFactory, IEnumerable<TM.IAutomationPlatformTestCase>
    {
        /// <summary>
        /// The test factory is always active.
        /// </summary>
        public bool Active
        {
            get { return true; }
        }
        
        /// <summary>
        /// Determines whether the remaining test cases of the factory are skipped if one of its testcases fails.
        /// </summary>
        public bool SkipSuccessiveCasesOnFailure
        {
            // False, so a failing case does not stop the remaining cases of the group from
            // running.
            get { return false; }
        }

        /// <summary>
        /// Gets the title of the group holding the three test cases of this factory.
        /// </summary>
        public string GroupTitle
        {
            get { return Properties.Resources.APExampleTestFactory; }
        }

        public string Name
        {
            get { return Properties.Resources.APExampleTestFactory; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Creates new instances on every enumeration; cases are not reused between runs.
        /// </summary>
        public IEnumerator<TM.IAutomationPlatformTestCase> GetEnumerator()
        {
            yield return new AutomationPlatformFactoryTestExample(0);
            yield return new AutomationPlatformFactoryTestExample(1);           
            yield return new AutomationPlatformFactoryTestExample(2);           
        }
    }

}
