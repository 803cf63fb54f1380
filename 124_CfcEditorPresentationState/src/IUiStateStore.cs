namespace CfcEditor.Presentation.State;

/// <summary>
/// Abstraction over the backing storage for component UI state.
///
/// The current implementation (<see cref="InMemoryUiStateStore"/>) is in-memory and
/// lives for the lifetime of the application process.
/// </summary>
public interface IUiStateStore
{
    /// <summary>
    /// Implementations are expected to return null for a missing entry rather than throw, matching
    /// LoadAsync's documented contract.
    /// </summary>
    Task<T?> GetAsync<T>(Guid componentId, string stateKey, CancellationToken ct = default)
        where T : class;

    Task SetAsync<T>(Guid componentId, string stateKey, T state, CancellationToken ct = default)
        where T : class;

    Task ClearComponentAsync(Guid componentId, CancellationToken ct = default);
}
