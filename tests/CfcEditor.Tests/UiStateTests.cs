using CfcEditor.Application.Messaging;
using CfcEditor.Presentation.State;
using CommunityToolkit.Mvvm.Messaging;
using Xunit;

namespace CfcEditor.Tests;

public class UiStateTests
{
    [Fact]
    public async Task PanelStateIsKeptPerComponentAndClearedWhenComponentIsRemoved()
    {
        var service = new UiStateService(new InMemoryUiStateStore());
        var messenger = new StrongReferenceMessenger();
        _ = new UiStateCleaner(service, messenger);
        Guid removed = Guid.NewGuid(), kept = Guid.NewGuid();
        await service.SaveAsync(removed, "panel", new PanelUiState { IsVariablesTableVisible = true });
        await service.SaveAsync(kept, "panel", new PanelUiState { SplitterRatio = 0.5 });

        messenger.Send(new ComponentRemovedMessage(removed));

        Assert.Null(await service.LoadAsync<PanelUiState>(removed, "panel"));
        Assert.Equal(0.5, (await service.LoadAsync<PanelUiState>(kept, "panel"))!.SplitterRatio);
    }

    [Fact]
    public async Task EntryOfAnotherTypeUnderTheSameKeyIsAMiss()
    {
        var service = new UiStateService(new InMemoryUiStateStore());
        var id = Guid.NewGuid();
        await service.SaveAsync(id, "panel", new PanelUiState());

        Assert.Null(await service.LoadAsync<string>(id, "panel"));
    }
}
