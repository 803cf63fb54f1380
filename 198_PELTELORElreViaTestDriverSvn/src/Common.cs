/*
 * Collects shared helpers for the Subversion test actions: cached access to the SVN reporter and
 * project services, primary-project lookups, conversions from stored values to Subversion
 * revisions, and factories for URL and check-out controls. Those controls also accept TestManager
 * expressions. All service access goes through APEnvironment, so the first use of any helper here
 * triggers its dependency injection.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.ExecutionControllerLogic;

using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.TestDriverSvn.Properties;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Object_Types;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Execution.Variables;
using PELTELOR.ElreVia.TestManager.Factories;


namespace PELTELOR.ElreVia.TestDriverSvn
{
    static class Common
    {
        internal const string IGNORE_ON_COMMIT= "ignore-on-commit";

        private static ISvnProjectServices9 _svnProjectServices;

        // the reporter to use for displaying the results
        private static ISvnReporter _reporter;
        /// <summary>
        /// Created on first read and reused on later reads, so results from different actions end
        /// up in the same message view.
        /// </summary>
        internal static ISvnReporter Reporter
        {
            get
            {
                if (_reporter == null)
                {
                    _reporter = APEnvironment.SvnIntegration.UIServices.CreateSvnMessageViewReporter(Resources.TestDriverSvnOperation);
                }

                return _reporter;
            }
        }

        // Extension method for ISvnRevision
        internal static string ToStringOrEmtpy(this ISvnRevision revision)
        {
            return (revision == null) ? "" : CommandHelper.ToCommandParameterRepresentation(revision);
        }

        // Extension method for object
        internal static string ToStringOrEmtpy(this object instance)
        {
            // The trailing ?? also covers a ToString override that returns null, so the result is
            // never null.
            return (instance == null) ? "" : instance.ToString() ?? "";
        }

        internal static ISvnProjectServices9 ProjectServices
        {
            get
            {
                if (_svnProjectServices == null)
                {
                    // The cast throws InvalidCastException if the integration's project services
                    // do not implement ISvnProjectServices9; the result is kept after the first
                    // successful read.
                    _svnProjectServices = (ISvnProjectServices9)APEnvironment.SvnIntegration.ProjectServices;
                }
                return _svnProjectServices;
            }
        }

        internal static ISvnCommonServices CommonServices
        { get { return APEnvironment.SvnIntegration.CommonServices; } }

        internal static ISvnIntegrationCommandHelper2 CommandHelper
        { get { return (ISvnIntegrationCommandHelper2)APEnvironment.SvnIntegration; } }

        internal static IProject PrimaryProject
        {
            get
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;

                if (project == null)
                {
                    // PrimaryProjectHandle and PrimaryProjectId both go through this getter, so
                    // they throw the same exception when no project is loaded.
                    throw new InvalidOperationException(Resources.ErrorNoProjectCurrentlyLoaded);
                }

                return project;
            }
        }

        internal static int PrimaryProjectHandle
        { get { return PrimaryProject.Handle; } }

        // only the primary project is supported
        internal static ISvnObjectId PrimaryProjectId
        { get { return CommonServices.CreateObjectId(PrimaryProjectHandle, default(Guid)); } }

        internal static Guid GuidForType(Type type)
        { return TypeGuidAttribute.FromType(type).Guid; }

        internal static ISvnRevision ConvertRevision(DateTime revision)
        { return CommonServices.CreateRevision(revision); }

        internal static ISvnRevision ConvertRevision(long revision)
        { return CommonServices.CreateRevision(revision); }

        /// <summary>
        /// Builds a new head revision on every read, whereas S_HEAD_REVISION below creates one once
        /// and reuses it.
        /// </summary>
        internal static ISvnRevision HeadRevision
        { get { return CommonServices.CreateRevision(SvnRevisionType.Head); } }

        internal static readonly Lazy<ISvnRevision> S_HEAD_REVISION =
            new Lazy<ISvnRevision>(() => CommonServices.CreateRevision(SvnRevisionType.Head));

        internal static readonly Lazy<ISvnRevision> S_ZERO_REVISION =
            new Lazy<ISvnRevision>(() => CommonServices.CreateRevision(0L));

        /// <summary>
        /// Maps a stored revision value to an ISvnRevision: null gives defaultValue, a DateTime
        /// gives a date revision, and anything else goes through Convert.ToInt64. For example, 42
        /// or the string "42" become revision 42, -1 returns the cached head revision, and a value
        /// Convert.ToInt64 cannot handle throws.
        /// </summary>
        internal static ISvnRevision ToSvnRevision(object revision, ISvnRevision defaultValue = null)
        {
            if (revision == null)
            {
                return defaultValue;
            }
            else if (revision is DateTime)
            {
                return CommonServices.CreateRevision(((DateTime)revision));
            }
            else // everything else is handled as long
            {
                var intermediateResult = Convert.ToInt64(revision);

                if (intermediateResult == -1)
                {
                    return S_HEAD_REVISION.Value;
                }
                else
                {
                    return CommonServices.CreateRevision(intermediateResult);
                }
            }
        }

        public static ITestDataAccess CreateTestDataAccess(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
        {
            var result = APEnvironment.CreateTestDataAccess();
            // Binding the action here lets callers use the accessor straight away without setting
            // TestAction themselves.
            result.TestAction = action;
            return result;
        }

        public static ISvnCheckOutControl2 CreateCheckoutControl()
        {
            var result = APEnvironment.CreateSvnCheckOutControl();

            // The validator is hooked into the nested URL control, so the check-out control
            // accepts text that is not a plain URL when that text holds a TestManager expression.
            result.RepositoryUrlControl.AdditionallyAllowedTextValidator = CheckForTestManagerExpression;
            return result;
        }

        public static ISvnRepositoryUrlControl CreateRepositoryUrlControl()
        {
            var result = APEnvironment.CreateSvnRepositoryUrlControl();

            result.AdditionallyAllowedTextValidator = CheckForTestManagerExpression;
            return result;
        }

        /// <summary>
        /// Accepts any text containing a curly brace, for example "{BaseUrl}/trunk", and returns
        /// the recognition message. Text without braces, such as a plain URL, is not accepted and
        /// gets an empty message. stText must not be null, since Contains is called on it directly.
        /// </summary>
        public static void CheckForTestManagerExpression(string stText, out bool bAccepted, out string stMessage)
        {
            if (stText.Contains('{') || stText.Contains('}'))
            {
                bAccepted = true;
                stMessage = Resources.TestManagerExpressionRecognized;
            }
            else
            {
                bAccepted = false;
                stMessage = "";
            }
        }
    }
}
