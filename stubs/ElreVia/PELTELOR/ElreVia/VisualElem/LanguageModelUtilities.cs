// Stand-in of the host (IDE core) type LanguageModelUtilities: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>Look-ups in the language model of the primary project's active application.</summary>
    public static class LanguageModelUtilities
    {
        static IPreCompileContext2 Context
        {
            get
            {
                IProject project = SystemInstances.EngineOrNull?.Projects.PrimaryProject;
                if (project == null)
                    return null;
                var languageModelManager = ComponentManager.Singleton.TryGetSystemInstance<ILanguageModelManager>();
                return languageModelManager?.GetPrecompileContext(project.ActiveApplication) as IPreCompileContext2;
            }
        }

        /// <summary>The signature of that name, or null when there is none (or no language model).</summary>
        public static object FindSignatureGlobally(string stName)
        {
            return Context?.FindSignature(stName)?.FirstOrDefault();
        }

        /// <summary>The signatures that extend the signature, directly or through others.</summary>
        public static IEnumerable<ISignature> GetAllSubSignatures(ISignature signature)
        {
            IPreCompileContext2 context = Context;
            if (context == null)
                yield break;
            var pending = new Queue<ISignature>(context.FindSubSignatures(signature));
            var seen = new HashSet<ISignature>();
            while (pending.Count > 0)
            {
                ISignature sub = pending.Dequeue();
                if (!seen.Add(sub))
                    continue;
                yield return sub;
                foreach (ISignature next in context.FindSubSignatures(sub))
                    pending.Enqueue(next);
            }
        }
    }
}
