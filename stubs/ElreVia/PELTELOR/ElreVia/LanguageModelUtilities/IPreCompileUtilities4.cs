// Stand-in of the host (IDE core) type IPreCompileUtilities4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Helpers over the precompiled model and the libraries, fourth version.</summary>
    public interface IPreCompileUtilities4 : IPreCompileUtilities3
    {
        /// <summary>
        /// Whether the project <paramref name="lookFor"/> is reached from <paramref name="lookIn"/> through library references;
        /// the references of the way are pushed on <paramref name="itemPath"/>.
        /// </summary>
        bool GetItemPathFromProjectRec(Stack<ILibManItem> itemPath, IProject lookIn, Guid gdApp, IProject lookFor);

        bool GetItemPathFromProjectRec(Stack<ILibManItem> itemPath, IProject lookIn, Guid gdApp, IProject lookFor, IGetLibInformation libInfo);

        IGetLibInformation CreateBufferLibInfo();

        IGetLibInformation CreateLibInfo();

        /// <summary>The variable of that name of the signature; null when it has none (<paramref name="owner"/>: the signature).</summary>
        IVariable FindVar(ISignature2 signature, string stName, out ISignature owner);

        IEvaluationContext CreateContext3(int nProjectHandle, int nContextProjectHandle, Guid objectGuid, IGetLibInformation libInfo);

        IConstantEvaluator CreateConstantEvaluator(IEvaluationContext context);

        /// <summary>The evaluation context of a signature of the project (273 calls it).</summary>
        IEvaluationContext GetContextFromSignature(int nProjectHandle, ISignature signature);

        /// <summary>The signature of the named type, or null (273 calls it).</summary>
        ISignature2 FindTypeSignature2(IEvaluationContext context, string stType);
    }
}
