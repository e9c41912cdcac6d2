namespace Calneren.Mvvm.Models
{
    /// <summary>
    /// A <see cref="LightMessage{T}"/> that carries a navigation URI.
    /// </summary>
    /// <typeparam name="T">The type of the content.</typeparam>
    public class LightNavigationMessage<T> : LightMessage<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightNavigationMessage{T}"/> class.
        /// </summary>
        /// <param name="navigationUri">The navigation URI.</param>
        /// <param name="content">The content.</param>
        public LightNavigationMessage(string navigationUri, T content)
            : base(content)
        {
            this.NavigationUri = navigationUri;
        }

        /// <summary>
        /// Gets the navigation URI.
        /// </summary>
        public string NavigationUri { get; private set; }
    }
}
