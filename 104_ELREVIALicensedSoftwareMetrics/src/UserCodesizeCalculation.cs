/*
 * Computes the byte size of the user code in a compiled application set. For every signature and
 * its direct sub-signatures, it looks up the compiled POU and adds its code size when the
 * signature passes three tests. Code from a project object needs an existing, non-hidden object;
 * code from a library must not be signed with a listed certificate; and every exclusion filter
 * must accept it. Library verdicts are cached per path for one calculation. Construction ends the
 * process if any exclusion filter's plug-in lacks the required key flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.LicensedSoftwareMetrics
{
    class UserCodesizeCalculation
    {
        /// <summary>
        /// Maps a library path to whether its code is excluded; cleared at the start of every
        /// calculation, so each run looks libraries up again.
        /// </summary>
        readonly Dictionary<string, bool> _htOurLibraries;

        /// <summary>
        /// Filters that can veto code as user code; code counts only if all of them accept it.
        /// </summary>
        readonly IEnumerable<ILicensedCodeExclusionFilter> _licensedCodeExclusionFilters;

        /// <summary>
        /// Thumbprints of certificates, compared ignoring case; code from libraries signed with one
        /// of them is never counted.
        /// </summary>
        static readonly HashSet<string> NoUserLibraryThumbprints = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
        {
            //Certificate subtype SimpleLibraryCertificate
            "3E96C9B61010CBDC3186021A1CAA64946DDCAAF3" //Elrevia Standard/Component Development Package
            ,"AA7F1DDE0F87636B14C677DB79D5ACD952832233" //Elrevia Link/Component Development Package
        };

        /// <summary>
        /// Read from an environment variable; when it is null or empty, the debug logging does
        /// nothing.
        /// </summary>
        readonly string _stLogFilePath;

        internal UserCodesizeCalculation()
        {
            _htOurLibraries = new Dictionary<string, bool>();
            _stLogFilePath = Environment.GetEnvironmentVariable("AP_DEBUG_USERCODE_ANALYZATION");
            _licensedCodeExclusionFilters = APEnvironment.CreateLicensedCodeExclusionFilter();
            // Runs in the constructor, so a filter whose plug-in lacks the key flag ends the
            // process before any size is computed.
            AssertTrustworthImplementors();
        }

        public bool UpToDate
        {
            get { return true; }
        }

        public int CalculateCodeSize(ILMCompiledApplicationSet compiledApplicationSet)
        {
            // Clears the library cache so verdicts from an earlier calculation are not reused.
            PrepareUserCodeCalculation();

            int iSize = 0;
            
            foreach (ISignature ms in compiledApplicationSet.SignatureSet)
            {
                ICompiledPOU cpou = compiledApplicationSet.GetCompiledPOUById(ms.Id);
                if (IsUserCode(ms, cpou, compiledApplicationSet, out int size))
                {
                    iSize += size;
                }

                // Only one level of sub-signatures is visited. For example, a signature with 100
                // bytes of user code and sub-signatures of 20 and 30 bytes adds 150.
                foreach (ISignature mssub in ms.SubSignatures)
                {
                    cpou = compiledApplicationSet.GetCompiledPOUById(mssub.Id);
                    if (IsUserCode(mssub, cpou, compiledApplicationSet, out int size3))
                    {
                        iSize += size3;
                    }

                }
            }

            return iSize;
        }

        private bool IsUserCode(ISignature sign, ICompiledPOU cpou, ILMCompiledApplicationSet compiledApplicationSet, out int iPouCodeSize)
        {
            // Stays 0 unless the signature is accepted, so callers can ignore the size when false
            // is returned.
            iPouCodeSize = 0;

            // Don't count code from hidden objects (i.e. LibManager visu manager)

            if (string.IsNullOrEmpty(sign.LibraryPath))
            {
                // Consider code from an application object hidden
                if (!APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, sign.MessageGuid))
                    return false;

                // Code with no library path comes from a project object, found in the primary
                // project by the signature's message GUID. It counts only if that object exists
                // and its type does not implement IHiddenObject.
                IMetaObjectStub o = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, sign.MessageGuid);
                if (typeof(IHiddenObject).IsAssignableFrom(o.ObjectType))
                    return false;
            }
            else if (IsCodeFromOurLibrary(sign.LibraryPath))
            {
                // Library code signed with a listed certificate is rejected before its compiled
                // code is checked.
                return false;
            }

            // Code with no compiled location is not counted even if every other test passes; the
            // null-conditional chain also covers a missing POU or missing compiled code.
            if ((cpou?.CompiledCode?.Location != null) && (IsUserCode(sign, cpou, compiledApplicationSet)))
            {
                iPouCodeSize = cpou.CompiledCode.CodeSize;
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool IsUserCode (ISignature sign, ICompiledPOU cpou, ILMCompiledApplicationSet compiledApplicationSet)
        {
            // With no filters, every signature that reaches this point counts; otherwise the first
            // filter returning false decides.
            if (_licensedCodeExclusionFilters.Any())
            {
                foreach (ILicensedCodeExclusionFilter tempUserCodeExclusionFilter in _licensedCodeExclusionFilters)
                {
                    if (tempUserCodeExclusionFilter.IsUserCode(sign, cpou, compiledApplicationSet) == false)
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return true;
            }
        }

        private bool IsCodeFromOurLibrary(string stLibraryPath)
        {
            bool isOurLibrary;
            // Only the first lookup of a path in each calculation queries the library manager.
            if (_htOurLibraries.TryGetValue(stLibraryPath, out isOurLibrary))
            {
                return isOurLibrary;
            }

            IManagedLibraryRepository ilr;
            IManagedLibrary library = APEnvironment.ManagedLibraryMgr.FindLibrary(stLibraryPath, out ilr) as IManagedLibrary;
            IManagedLibrary6 library6 = library as IManagedLibrary6;
            // A library that cannot be found, is not an IManagedLibrary6, or has no certificate
            // stays false, so its code counts as user code.
            if (library6?.Certificate != null && NoUserLibraryThumbprints.Contains(library6.Certificate.Thumbprint))
            {
                isOurLibrary = true;
            }

            // Negative verdicts are cached too, so such libraries are not searched for again
            // during this calculation.
            _htOurLibraries[stLibraryPath] = isOurLibrary;
            return isOurLibrary;
        }

        private void PrepareUserCodeCalculation()
        {
            _htOurLibraries.Clear();
        }

        private void AssertTrustworthImplementors()
        {
            if (_licensedCodeExclusionFilters.Any())
            {
                foreach (ILicensedCodeExclusionFilter tempLicensedCodeExclusionFilter in _licensedCodeExclusionFilters)
                {
                    // Reads the first TypeGuidAttribute declared on the filter's type; if the type
                    // has none, the index throws here, inside the constructor.
                    Guid guidOfImplementorType = ((TypeGuidAttribute)tempLicensedCodeExclusionFilter.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
                    // Ends the process unless the type's owning plug-in carries the flag
                    // LicensedCodeExclusionFilter.
                    CodeAccessSecurity.AssertTypeHasKeyFlag(guidOfImplementorType, "LicensedCodeExclusionFilter");
                }
            }
        }

        /// <summary>
        /// Calls to a method marked Conditional are removed unless REAL_DEBUG is defined where the
        /// call is compiled.
        /// </summary>
        [Conditional("REAL_DEBUG")]
        private void DeleteLogFile()
        {
            if (string.IsNullOrEmpty(_stLogFilePath) == false)
            {
                AuthFile.Delete(_stLogFilePath + "UserCode.txt");
                AuthFile.Delete(_stLogFilePath + "NoUserCode.txt");
            }
        }

        [Conditional("REAL_DEBUG")]
        private void Log(string stFile, string stLine)
        {
            if (string.IsNullOrEmpty(_stLogFilePath) == false)
            {
                AuthFile.AppendAllLines(_stLogFilePath + stFile, new string[] { stLine });
            }
        }

        private string GetSignatureName(ISignature sign, ILMCompiledApplicationSet compiledApplicationSet)
        {
            string stFullyQualifiedName = string.Empty;

            // A parent ID of -1 means the signature has no parent. For example, OrgName "Start"
            // under parent "FB_Motor" gives "FB_Motor.Start", while an unresolved parent leaves
            // just "Start".
            if (-1 != sign.ParentSignatureId)
            {
                ISignature signParent = compiledApplicationSet.GetSignatureById(sign.ParentSignatureId);
                if (null != signParent)
                    stFullyQualifiedName = signParent.OrgName + ".";
            }

            return stFullyQualifiedName + sign.OrgName;
        }

        [Conditional("REAL_DEBUG")]
        private void LogUserCode(ISignature sign, ILMCompiledApplicationSet compiledApplicationSet, int size)
        {
            string text = string.Format("{0} ({1}): {2} bytes", this.GetSignatureName(sign, compiledApplicationSet), sign.LibraryPath, size);
        }

        [Conditional("REAL_DEBUG")]
        private void LogNoUserCode(ISignature sign, ILMCompiledApplicationSet compiledApplicationSet, string stInfoText)
        {
            string text = this.GetSignatureName(sign, compiledApplicationSet) + " (" + sign.LibraryPath + "): " + stInfoText;
        }

    }
}
