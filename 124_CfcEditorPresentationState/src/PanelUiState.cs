namespace CfcEditor.Presentation.State;

/// <summary>
/// UI state object owned by the simulation panel.
/// </summary>
public sealed record PanelUiState
{
    /// <summary>
    /// A record with settable properties: saving and later mutating the same instance changes what
    /// the store returns, since the object itself is kept.
    /// </summary>
    public bool IsVariablesTableVisible { get; set; } = false;

    /// <summary>
    /// Grid.RowDefinitions[0].Star / Grid.RowDefinitions[2].Star
    /// </summary>
    public double? SplitterRatio { get; set; } = null;
}
