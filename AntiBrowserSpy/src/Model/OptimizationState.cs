namespace AntiBrowserSpy.Model
{
    public enum OptimizationState
    {
        Open,
        Running,
        Finished
    }
}
