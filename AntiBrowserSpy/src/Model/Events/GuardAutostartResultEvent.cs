namespace AntiBrowserSpy.Model.Events
{
    /// <summary>
    /// Carries the user's decision whether the guard should be started automatically.
    /// </summary>
    public class GuardAutostartResultEvent
    {
        public bool EnableAutostart { get; set; }

        /// <summary>
        /// True means the user chose to start the guard automatically; the value is only fixed
        /// through this constructor or the public setter.
        /// </summary>
        public GuardAutostartResultEvent(bool enableAutostart)
        {
            EnableAutostart = enableAutostart;
        }
    }
}
