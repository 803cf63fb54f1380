// Stand-in of the host (IDE core) type IRiscFrontEnd: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// A RISC code generator: the compiler sets it up with the device's target settings (which name its back
    /// end), initializes it with its code adapter and hands it the POUs; it walks their statements through the
    /// code adapter and has the back end emit the instructions.
    /// </summary>
    public interface IRiscFrontEnd : ICodegenerator7
    {
        /// <summary>Creates the back end the target settings name and sets both up.</summary>
        void Setup(ITargetSettings targetSettings);

        /// <summary>Generates the code of the POU (its prolog, body and epilog) and sets it as the POU's compiled code.</summary>
        void Generate(ICompiledPOU cpou, bool bKeepCodeList);

        /// <summary>Generates an expression statement (its value is not used).</summary>
        bool Generate(IExpressionStatement expstat);

        /// <summary>Generates the statements of the sequence one after the other.</summary>
        void Generate(ISequenceStatement seq);

        /// <summary>Whether the compiled code keeps its listing lines.</summary>
        bool GenerateDisassembleCode { get; set; }
    }
}
