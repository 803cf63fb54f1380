using CommunityToolkit.Mvvm.Messaging;
using CfcEditor.Application.Messaging;

namespace CfcEditor.Presentation.State;

/// <summary>
/// Cleanup subscriber responsible for removing persisted UI state
/// when a component is permanently removed from the solution.
/// </summary>
public sealed class UiStateCleaner : IRecipient<ComponentRemovedMessage>
{
    private readonly IUiStateService _uiState;

    public UiStateCleaner(IUiStateService uiState, IMessenger messenger)
    {
        _uiState = uiState;
        // Registering in the constructor means cleanup only happens once this object has been
        // created.
        messenger.Register<ComponentRemovedMessage>(this);
    }

    public void Receive(ComponentRemovedMessage message)
    {
        // The returned task is discarded, so any exception from clearing is not observed here;
        // with the in-memory store the task is already completed.
        _ = _uiState.ClearComponentAsync(message.ComponentUId);
    }
}
