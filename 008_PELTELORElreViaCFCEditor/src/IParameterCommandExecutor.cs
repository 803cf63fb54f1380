namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Interface for command executors in the assignment editor
    /// </summary>
    public interface IParameterCommandExecutor : ICommandExecutor
    {
        /// <summary>
        /// Property to get the parameter presenter.
        /// </summary>
        ICFCParameterPresenter Presenter
        { get; }
    }
}
