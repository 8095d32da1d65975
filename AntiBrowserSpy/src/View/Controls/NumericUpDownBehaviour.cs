namespace AntiBrowserSpy.View.Controls
{
    /// <summary>
    /// What NumericUpDownControl does past either end of its range: Flow wraps round to the other
    /// end, Limit stops at the end.
    /// </summary>
    public enum NumericUpDownBehaviour
    {
        Flow,
        Limit
    }
}
