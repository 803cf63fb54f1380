// Written for this build: 002's own code that was not shipped, the other half of its CFC object helpers COH (COH.cs calls it): the elements of the mapped IOs at a module call.
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    public static partial class COH
    {
        /// <summary>
        /// An IO that the instance maps to a target (neither void nor missing) is drawn at a newly created module call as an
        /// input element (an input IO) or an output element (an output IO) showing the target (the text of the mapping's
        /// connection), connected to the pin of the IO's variable; a pin that is connected already is left as it is. IOs
        /// without a mapping are served by IO calls instead.
        /// </summary>
        private static void CreateIOInputOrOutputIfNecessary(IGeneratorArgs args, IDecl modFB, IModuleInstanceObject mio, IModuleIoDecl2 io,
            bool bModCallNewlyCreated, CFCGenModuleCall modCall, CFCGenProgram cfcProg, ICFCImplementationObject cfcImpl)
        {
            if (!bModCallNewlyCreated)
                return;
            IIoMapping mapping = Fun.Find(m => GH.StrEqI(m.DeclId, io.Id), mio.IoMapping);
            if (mapping == null || mapping.Connection == null || mapping.Connection is IIoVoidConnection || mapping.Connection is IIoMissingConnection)
                return;
            string stTarget = mapping.Connection.ToString();
            if (string.IsNullOrEmpty(stTarget))
                return;
            ICFCElement modElem;
            int pinIndex;
            ICFCConnection existingConnection;
            ICFCPin pin = FindExistingPinForVariable(args, modFB, io.VarInstancePath, cfcProg, modCall, cfcImpl, out modElem, out pinIndex, out existingConnection);
            if (pin == null)
                return;
            bool bInput = io.Dir == EModuleIo.Input;
            if (!bInput)
                existingConnection = Fun.Find(c => c.SourcePin == pin, Fun.Cast<ICFCConnection>(Fun.Filter<object>(i => i is ICFCConnection, Fun.Cast<object>(cfcImpl.Items))));
            if (existingConnection != null)
                return;
            GenericAction genAct = CreateBoxAndConnectToPinAction(args, stTarget, mio, cfcProg, modElem, pinIndex, pin, bInput);
            genAct.Redo();
            args.UndoManager.AddAction(genAct);
        }
    }
}
