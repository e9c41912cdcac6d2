using System;
using System.Data.Services.Client;
using System.Windows;
using Calneren.Silverlight.BiggestBox.IndexPart.NetflixServiceReference;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ServiceContext
{
    /// <summary>
    /// Loads the genres of the film catalogue of the site the application came from.
    /// </summary>
    public static class NetflixContext
    {
        /// <summary>
        /// Gets the genres, filled by <see cref="LoadGenres"/>.
        /// </summary>
        public static DataServiceCollection<Genre> NetflixGenres { get; private set; }

        /// <summary>
        /// Loads the genres and hands the completion to the callback.
        /// </summary>
        /// <param name="callback">The callback.</param>
        public static void LoadGenres(EventHandler<LoadCompletedEventArgs> callback)
        {
            var context = new NetflixCatalog(new Uri(Application.Current.Host.Source, "../../Services/Catalog.svc/"));

            NetflixGenres = new DataServiceCollection<Genre>(context);
            NetflixGenres.LoadCompleted += callback;
            NetflixGenres.LoadAsync(context.Genres);
        }
    }
}
