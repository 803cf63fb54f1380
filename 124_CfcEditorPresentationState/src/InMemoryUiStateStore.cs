using System.Collections.Concurrent;

namespace CfcEditor.Presentation.State;

/// <summary>
/// Thread-safe, in-memory implementation of <see cref="IUiStateStore"/>.
/// State is stored in nested <see cref="ConcurrentDictionary{TKey,TValue}"/> instances
/// and lives only for the lifetime of the application process.
/// </summary>
public sealed class InMemoryUiStateStore : IUiStateStore
{
    // Outer key: ComponentId  →  inner key: StateKey  →  stored object (cast to T on read)
    private readonly ConcurrentDictionary<Guid, ConcurrentDictionary<string, object>> _store = new();

    public Task<T?> GetAsync<T>(Guid componentId, string stateKey, CancellationToken ct = default) where T : class
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(stateKey);
        ct.ThrowIfCancellationRequested();

        // A stored value of a different type yields null rather than throwing, so two callers
        // reusing one key with different types each see a miss for the other's entry.
        if (_store.TryGetValue(componentId, out var inner) &&
            inner.TryGetValue(stateKey, out var raw) &&
            raw is T typed)
        {
            return Task.FromResult<T?>(typed);
        }

        return Task.FromResult<T?>(null);
    }

    public Task SetAsync<T>(Guid componentId, string stateKey, T state, CancellationToken ct = default) where T : class
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(stateKey);
        ArgumentNullException.ThrowIfNull(state);
        ct.ThrowIfCancellationRequested();

        // GetOrAdd creates a component's inner dictionary on first save; the indexer then
        // overwrites any earlier entry under the same key.
        _store
            .GetOrAdd(componentId, _ => new ConcurrentDictionary<string, object>())[stateKey] = state;

        return Task.CompletedTask;
    }

    public Task ClearComponentAsync(Guid componentId, CancellationToken ct = default)
    {
        ct.ThrowIfCancellationRequested();
        // Clearing an unknown component does nothing and does not throw, so repeated removal
        // messages are harmless.
        _store.TryRemove(componentId, out _);
        return Task.CompletedTask;
    }
}
