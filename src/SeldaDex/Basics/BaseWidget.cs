namespace SeldaDex.Basics
{
    /// <summary>
    /// A view that is a part of another view (e.g. a box inside a window), refreshed by its owner.
    /// </summary>
    public class BaseWidget : BaseView
    {
    }
}
