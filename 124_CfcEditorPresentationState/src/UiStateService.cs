namespace CfcEditor.Presentation.State;

/// <summary>
/// Standard implementation of <see cref="IUiStateService"/>.
/// It is currently a thin wrapper that delegates to the underlying <see cref="IUiStateStore"/>.
/// When this service is registered as a singleton in the DI container, a single instance
/// is shared across the application.
/// </summary>
public sealed class UiStateService : IUiStateService
{
    private readonly IUiStateStore _store;

    public UiStateService(IUiStateStore store)
    {
        // Failing fast here keeps every later delegating call free of null checks on the store.
        _store = store ?? throw new ArgumentNullException(nameof(store));
    }

    /// <summary>
    /// Validation of keys, state and cancellation happens in the store, so this service adds no
    /// checks of its own.
    /// </summary>
    public Task<T?> LoadAsync<T>(Guid componentId, string stateKey, CancellationToken ct = default)
        where T : class => _store.GetAsync<T>(componentId, stateKey, ct);

    public Task SaveAsync<T>(Guid componentId, string stateKey, T state, CancellationToken ct = default)
        where T : class => _store.SetAsync(componentId, stateKey, state, ct);

    public Task ClearComponentAsync(Guid componentId, CancellationToken ct = default)
        => _store.ClearComponentAsync(componentId, ct);
}
