namespace Assets.Scripts.Utility
{
    /// <summary>
    /// A window mode offered on the graphics page, with the term that names it.
    /// </summary>
    public class GraphicsMode
    {
        public bool FullScreen;
        public string Term;
    }
}
