namespace ALDARIO.Combivis.Base.Scope.V2
{
    /// <summary>
    /// Vertical cursor positioned relative to the trigger time.
    /// </summary>
    public interface IScopeCursor
    {
        bool Enabled { get; set; }
        int Value { get; set; } // Offset to trigger i.E. -50ms  is left from trigger, position is Global.Display.Trigger - Value   
    }
}
