namespace AntiBrowserSpy.ViewModel.ViewModels.Interfaces
{
    /// <summary>
    /// An item that can flag that the user should act on it; the menu shows a hint when any does.
    /// </summary>
    public interface IHasInteractionNeededProperty
    {
        bool InteractionNeeded { get; set; }
    }
}
