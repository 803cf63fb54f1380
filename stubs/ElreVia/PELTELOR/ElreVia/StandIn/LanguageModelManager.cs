// Stand-in of the host (IDE core) type LanguageModelManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The language model manager of the stand-in host (a system instance). There is no compiler, so
    /// no application has a precompiled state; the models put are kept (as XML) until removed.
    /// </summary>
    [TypeGuid("{A4E2B8C1-6D3F-4A75-8B9E-0C1D2E3F4A56}")]
    [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
    public class LanguageModelManager : ILanguageModelManager21
    {
        readonly List<string> _languageModels = new List<string>();

        public IConverterToIEC GetConverterToIEC(bool bWithTypePrefix, bool bWithRadixPrefix, DisplayMode displayMode)
        {
            return new ConverterToIEC(bWithRadixPrefix, displayMode);
        }

        public IPreCompileContext GetPrecompileContext(Guid applicationGuid)
        {
            return null;
        }

        /// <summary>There is no compiler: no signature has a precompiled state.</summary>
        public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature)
        {
            return null;
        }

        /// <summary>There is no compiler: no application has a scope.</summary>
        public IScope CreateScope(ISignature signature, Guid applicationGuid)
        {
            return null;
        }

        /// <summary>There is no compiler: no variable can be resolved.</summary>
        public IVarRef GetVarReference(Guid applicationGuid, string stInstancePath, string stExpression, int nProjectHandle, Guid objectGuid)
        {
            return null;
        }

        /// <summary>There is no compiler: no application has a compiled state.</summary>
        public ICompileContext GetCompileContext(Guid applicationGuid)
        {
            return null;
        }

        /// <summary>There is no compiler: compiling changes nothing.</summary>
        /// <summary>Tells the BeforeCompile handlers; there is no compiler behind it.</summary>
        public void Compile(Guid applicationGuid)
        {
            BeforeCompile?.Invoke(this, new CompileEventArgs(applicationGuid));
        }

        public event CompileEventHandler BeforeCompile;

        /// <summary>There is no compiled state to drop.</summary>
        public void ForceRebuildAll(Guid applicationGuid)
        {
        }

        /// <summary>Nothing is downloaded in the stand-in.</summary>
        public void ClearDownloadContext(Guid applicationGuid)
        {
        }

        public void PutLanguageModel(ILanguageModelProvider provider, bool bSynchronous)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");
            string stModel = provider.GetLanguageModel();
            lock (_languageModels)
            {
                _languageModels.Add(stModel);
            }
        }

        /// <summary>Removes the models whose elements name the object (attribute object-id or id).</summary>
        /// <summary>The stand-in scanner gives no comment, pragma or white-space tokens, whatever the flags.</summary>
        public IScanner CreateScanner(string stText, bool bComments, bool bPragmas, bool bAttributes, bool bWhitespace)
        {
            return new Scanner(stText);
        }

        public void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid)
        {
            lock (_languageModels)
            {
                _languageModels.RemoveAll(stModel => NamesObject(stModel, objectGuid));
            }
        }

        static bool NamesObject(string stModel, Guid objectGuid)
        {
            XElement root;
            try
            {
                root = XElement.Parse(stModel);
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
            return root.DescendantsAndSelf().Any(e => IsGuid(e.Attribute("object-id"), objectGuid) || IsGuid(e.Attribute("id"), objectGuid));
        }

        static bool IsGuid(XAttribute attr, Guid guid)
        {
            Guid value;
            return attr != null && Guid.TryParse(attr.Value, out value) && value == guid;
        }
    }
}
