namespace WpfExtension.Enums
{
    /// <summary>
    /// How a new page comes in: at once, or fading in.
    /// </summary>
    public enum PageTransitionType
    {
        None,
        Fade
    }
}
