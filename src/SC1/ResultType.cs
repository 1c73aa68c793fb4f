namespace SC1
{
    /// <summary>
    /// What WheelHighlight_SC.ShowResult shows; the round's result is the only kind.
    /// </summary>
    public enum ResultType { RESULT }
}
