namespace HideSeek
{
    /// <summary>
    /// The news feed web view; only its show event is used.
    /// </summary>
    public class NewsFeedWebView
    {
        public static event System.Action onWillShow = delegate {};
    }
}
