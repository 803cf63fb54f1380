namespace CfcEditor.Presentation.State;

/// <summary>
/// Interface for UI components that participate in component-scoped UI state management.
/// </summary>
public interface IUiStateParticipant
{
    /// <summary>
    /// Loads UI state of the current component.
    /// </summary>
    Task LoadStateAsync(Guid componentId, CancellationToken ct = default);

    /// <summary>
    /// Saves UI state of the current component.
    /// </summary>
    Task SaveStateAsync(Guid componentId, CancellationToken ct = default);
}
