// Stand-in of the host (IDE core) type IVarRef: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A resolved reference to a variable of an application (its address and type). (Members are added as parts need them.)</summary>
    public interface IVarRef
    {
        /// <summary>Where the variable lies; null when the reference could not be placed.</summary>
        IAddressInfo AddressInfo { get; }

        System.Guid ApplicationGuid { get; }

        /// <summary>The expression that is watched.</summary>
        IExpression WatchExpression { get; }

        bool GetFlag(VarRefFlag flag);
    }
}
