namespace CfcEditor.Presentation.State;

/// <summary>
/// Central, lifecycle-aware service for managing component-level UI state.
///
/// Each component instance gets an isolated namespace identified by its <c>ComponentId</c>,
/// which prevents collisions when multiple instances of the same component coexist.
///
/// Lifecycle hooks are exposed through <see cref="CfcEditor.Application.Messaging.ComponentRemovedMessage"/>.
/// The presentation-layer <c>UiStateCleaner</c> subscribes to that message and calls
/// <see cref="ClearComponentAsync"/> automatically, so UI components do not need to
/// handle cleanup themselves.
/// </summary>
public interface IUiStateService
{
    /// <summary>
    /// Reads a state entry of type <typeparamref name="T"/> for the given component and key.
    /// Returns <c>null</c> when no such entry exists yet.
    /// </summary>
    Task<T?> LoadAsync<T>(Guid componentId, string stateKey, CancellationToken ct = default)
        where T : class;

    /// <summary>
    /// Persists a state entry of type <typeparamref name="T"/> for the given component,
    /// overwriting any prior entry under the same key.
    /// </summary>
    Task SaveAsync<T>(Guid componentId, string stateKey, T state, CancellationToken ct = default)
        where T : class;

    /// <summary>
    /// Clears all state entries for the given component.
    /// </summary>
    Task ClearComponentAsync(Guid componentId, CancellationToken ct = default);
}
