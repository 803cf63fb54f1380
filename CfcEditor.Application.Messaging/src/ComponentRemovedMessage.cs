namespace CfcEditor.Application.Messaging;

/// <summary>
/// Sent through the messenger when a component is permanently removed from the solution.
/// </summary>
public sealed record ComponentRemovedMessage(Guid ComponentUId);
