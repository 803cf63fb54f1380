/*
 * Runs one configured automation-platform test in two phases that share this object. First it
 * resolves each listed assembly, either as a plug-in GUID or as a file path, and collects test
 * cases from it by reflection. Each assembly analysis is reported to the script runner as an
 * action under one test case named by the title. Then it runs the collected cases in order and
 * reports each one as its own test case, passing this context to every case. An exception escaping
 * the collection phase is rethrown, so no case runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.AutomationPlatform;
using PELTELOR.ElreVia.Core.Components;
using System.Reflection;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TestDrvAutomationPlatform
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This class is coupled.")]
    public class AutomationPlatformTestContext : IAutomationPlatformTestContext
    {
        private readonly AutomationPlatformTest _testData;
        private readonly ITestScriptRunner _scriptRunner;
        private readonly IExecutionContext _context;
        private readonly string _stTitle;
        /// <summary>
        /// Counts cases already reported by ExecuteTestCases, including skipped and failed ones, so
        /// while a case executes it equals that case's zero-based position in the collected list.
        /// </summary>
        private int _runningNumber;
        /// <summary>
        /// Compared case-insensitively, so a case tagged "UI" matches a configured "ui"; filled
        /// only when category filtering is enabled.
        /// </summary>
        private readonly HashSet<string> _categories = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        
        public AutomationPlatformTestContext(string stTitle, AutomationPlatformTest testData, ITestScriptRunner scriptRunner, IExecutionContext context)
        {
            _testData = testData;
            _scriptRunner = scriptRunner;
            _context = context;
            _stTitle = stTitle;
            if (_testData.CategoryFilterEnabled )
            {
                foreach (string category in _testData.Categories)
                {
                    _categories.Add(category);
                }
                // The empty-string entry lets a case whose category list contains an empty string
                // match; cases with no categories at all are decided separately in
                // ExecuteTestCases.
                if (_testData.IncludeEmptyCategory )
                {
                    _categories.Add(String.Empty);
                }
            }
        }

        internal void Execute()
        {
            // The whole collection phase is reported as one test case, and each assembly becomes a
            // nested action inside it.
            ITestScriptTestCase testAcceptor = _scriptRunner.OnTestCaseEnter(_stTitle);
            List<Tuple<IAutomationPlatformTestCase, IAutomationPlatformTestCaseFactory>> stepAssemblies = new List<Tuple<IAutomationPlatformTestCase, IAutomationPlatformTestCaseFactory>>();
            TestState state = TestState.Passed;
            string stInfo = String.Empty;
            try
            {
                foreach (string asmName in _testData.Assemblies)
                {
                    GetTestCasesFrom(asmName, stepAssemblies, ref state, ref stInfo);
                }
            }
            catch (TestFailedException e)
            {
                state = TestState.Error;
                stInfo += e.Message;
                // Rethrowing skips ExecuteTestCases below, while the finally block still reports
                // the collection step as Error.
                throw;
            }
            catch (Exception e) 
            {
                state = TestState.Error;
                stInfo += e.Message;
                // Other exceptions are wrapped, so callers only see TestFailedException.
                throw new TestFailedException(e.Message, e);
            }
            finally
            {
                _scriptRunner.OnTestStepExit(testAcceptor, state, stInfo, null);
            }
            ExecuteTestCases(stepAssemblies);
        }

        private void GetTestCasesFrom(string assemblyName, List<Tuple<IAutomationPlatformTestCase, IAutomationPlatformTestCaseFactory>> collector, ref TestState outerState, ref string stOuterInfo)
        {
            // Blank entries and entries starting with '#' count as comment lines and are dropped
            // without any report.
            if (string.IsNullOrWhiteSpace(assemblyName) || assemblyName.TrimStart().StartsWith("#"))
            {
                return;
            }
            TestState state = TestState.Passed;
            string stInfo = String.Empty;

            ITestAction scriptAction = _scriptRunner.OnTestActionEnter(
                Properties.Resources.DefaultTitle,
                "Analzying test assembly.",
                String.Format(Properties.Resources.AnalyzingTestAssemblyX0, assemblyName), null
            );
            try
            {
                // Canceled and Skip are both reported as Skipped with the cancelled text, and no
                // types are loaded.
                if (_scriptRunner.Canceled)
                {
                    state = TestState.Skipped;
                    stInfo = Properties.Resources.TestCancelled;
                    return;
                }
                if (_scriptRunner.Skip)
                {
                    state = TestState.Skipped;
                    stInfo = Properties.Resources.TestCancelled;
                    return;
                }

                Assembly asm = FindAssembly(assemblyName, ref stInfo);
                // An empty stInfo means FindAssembly gave no reason, which counts as Skipped,
                // while a reason counts as Error. Neither sets outerState, so cases from the other
                // assemblies still run.
                if (asm == null)
                {
                    if (string.IsNullOrEmpty(stInfo))
                    {
                        state = TestState.Skipped;
                    }
                    else
                    {
                        state = TestState.Error;
                    }
                    return;
                }
                int count = 0;
                foreach (Type type in asm.GetTypes())
                {
                    if (type.IsAbstract || type.IsInterface)
                    {
                        continue;
                    }
                    // The standalone check comes first, so a type implementing both interfaces is
                    // added once, as a standalone case with no factory. Activator.CreateInstance
                    // needs a public parameterless constructor, and any failure goes to the catch
                    // below.
                    if (typeof(IStandaloneAutomationPlatformTestCase).IsAssignableFrom(type))
                    {
                        IAutomationPlatformTestCase test = (IAutomationPlatformTestCase)Activator.CreateInstance(type);
                        collector.Add(Tuple.Create(test, (IAutomationPlatformTestCaseFactory)null));
                        count++;
                    }
                    else if (typeof(IAutomationPlatformTestCaseFactory).IsAssignableFrom(type))
                    {
                        IAutomationPlatformTestCaseFactory testFactory = (IAutomationPlatformTestCaseFactory)Activator.CreateInstance(type);
                        // Each case yielded by the factory is paired with that factory so
                        // ExecuteTestCases can apply its Active and SkipSuccessiveCasesOnFailure
                        // settings.
                        foreach (IAutomationPlatformTestCase stepAssembly in testFactory)
                        {
                            collector.Add(Tuple.Create(stepAssembly, testFactory));
                            count++;
                        }
                    }
                }
                stInfo = string.Format(Properties.Resources.X0TestCasesFoundInX1fromX2, count, asm.FullName, asm.CodeBase);
                return;
            }
            catch (Exception e)
            {
                // Only an exception marks the outer collection step as Error. Its message is
                // appended to the outer info only once, so the same message from several
                // assemblies is not repeated. Collection then moves on to the next assembly.
                outerState = state = TestState.Error;
                stInfo = e.Message;
                if(!stOuterInfo.Contains(stInfo) )
                {
                    stOuterInfo += stInfo;
                }
            }
            finally
            {
                _scriptRunner.OnTestStepExit(scriptAction, state, stInfo, null);
            }
        }

        private Assembly FindAssembly(string assemblyName, ref string stInfo)
        {
            string[] args = assemblyName.Split('#');
            if(args.Length == 0)
            {
                return null;
            }
            // Text after the first '#' is a trailing note: "Tests.dll # smoke" yields "Tests.dll".
            string stArg = args[0].Trim();
            if(string.IsNullOrEmpty(stArg) )
            {
                return null;
            }

            string stName = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stArg, _scriptRunner, _stTitle);
            Guid guid;
            // A value that parses as a GUID is resolved as an installed plug-in; anything else is
            // treated as a file path.
            if (Guid.TryParse(stName, out guid))
            {
                var available = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(guid);
                if(available == null)
                {
                    stInfo = string.Format(Properties.Resources.PlugInIsNotInstalled, assemblyName);
                    return null;
                }
                VersionConstraint constraint = APEnvironment.Profile.GetVersionConstraint(guid);
                Version selectedVersion = null;
                // The profile's version constraint picks one of the installed versions; with no
                // constraint, or no matching version, the plug-in counts as not in the profile.
                if (constraint != null)
                {
                    selectedVersion = constraint.FindVersionFast(available);
                }
                if (selectedVersion == null)
                {
                    stInfo = string.Format(Properties.Resources.PlugInIsNotInProfile, assemblyName);
                    return null;
                }
                
                PlugInName pn = new PlugInName(guid, selectedVersion);
                var info = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(pn);
                foreach(var entry in info.TypeInfosFast)
                {
                    // Returns the assembly of the type behind the first type-info entry; later
                    // entries are not consulted.
                    return APEnvironment.GetType(entry.TypeGuid).Assembly;
                }
                stInfo = string.Format(Properties.Resources.PluginHasNoComponents, assemblyName);
                return null;

            }
            try
            {
                // Assembly.LoadFile expects an absolute path; a relative one throws, and its
                // message becomes stInfo.
                return Assembly.LoadFile(stName);
            }
            catch (Exception e)
            {
                stInfo = e.Message;
                return null;
            }
        }

        private void ExecuteTestCases(List<Tuple<IAutomationPlatformTestCase, IAutomationPlatformTestCaseFactory>> testCases)
        {
            // Holds the factory of the most recent failed case. For example, if factory F has
            // SkipSuccessiveCasesOnFailure and its case A fails, its next case B is skipped, and
            // skipping leaves this unchanged, so C is skipped too.
            IAutomationPlatformTestCaseFactory lastFailedStepFactory = null;
            foreach (Tuple<IAutomationPlatformTestCase, IAutomationPlatformTestCaseFactory> data in testCases)
            {
                IAutomationPlatformTestCase testCase = data.Item1;
                IAutomationPlatformTestCaseFactory factory = data.Item2;
                TestState state = TestState.Passed;
                string stInfo = "";
                // Every case is reported, including skipped ones, because the skip path leaves
                // from inside the try and the finally block still runs.
                ITestScriptTestCase scriptTestCase = _scriptRunner.OnTestCaseEnter(testCase.Title ?? "");
                try
                {
                    // Skip conditions only accumulate, so any single one is enough to skip the
                    // case.
                    bool skip = _scriptRunner.Canceled || _scriptRunner.Skip ;
                    if (factory != null)
                    {
                        if(! factory.Active)
                        {
                            skip = true;
                        }
                        if ( factory == lastFailedStepFactory && factory.SkipSuccessiveCasesOnFailure)
                        {
                            skip = true;
                        }
                    }
                    if( !testCase.Active)
                    {
                        skip = true;
                    }
                    if (_testData.CategoryFilterEnabled)
                    {
                        var testCaseCategories = testCase.Categories;
                        // A case with no categories passes the filter only when
                        // IncludeEmptyCategory is set.
                        if (testCaseCategories == null || !testCaseCategories.Any() )
                        {
                            if (!_testData.IncludeEmptyCategory)
                            {
                                skip = true;
                            }
                        } 
                        else if (!testCaseCategories.Any(_categories.Contains))
                        {
                            // A categorised case is skipped when none of its categories is in the
                            // filter set.
                            skip = true;
                        }
                    }

                    if (skip)
                    {
                        state = TestState.Skipped;
                        stInfo = Properties.Resources.TestSkipped;
                        // The continue still runs the finally block, so the skipped case is
                        // reported and counted, and lastFailedStepFactory keeps its value.
                        continue;
                    }

                    // A null result is stored as empty info. A passing case clears
                    // lastFailedStepFactory, so later cases of the failed factory run again.
                    stInfo = testCase.Execute(this) ?? "";
                    lastFailedStepFactory = null;
                }
                catch(TestFailedException e)
                {
                    state = TestState.Error;
                    stInfo = e.Message;
                    // For a standalone case, factory is null, so its failure clears any earlier
                    // failed factory.
                    lastFailedStepFactory = factory;
                }
                catch (Exception e)
                {
                    state = TestState.Error;
                    stInfo = e.Message;
                    lastFailedStepFactory = factory;
                }
                finally
                {
                    _scriptRunner.OnTestStepExit(scriptTestCase, state, stInfo, null);
                    // Incremented after the report, which keeps RunningNumber equal to the current
                    // case's index while that case executes.
                    _runningNumber++;
                }
            }
        }

        public ITestScriptAutomationPlatformTest Element
        {
            get { return _testData; }
        }

        public ITestScriptRunner ScriptRunner
        {
            get { return _scriptRunner; }
        }

        public IExecutionContext ExecutionContext
        {
            get { return _context; }
        }

        public int RunningNumber
        {
            get { return _runningNumber; }
        }
    }
}
