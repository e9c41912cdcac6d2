namespace Calneren.Silverlight.BiggestBox.IndexPart.NetflixServiceReference
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;
    using System.Data.Services.Common;

    /// <summary>
    /// The context of the film catalogue's OData service.
    /// </summary>
    public class NetflixCatalog : DataServiceContext
    {
        public NetflixCatalog(Uri serviceRoot)
            : base(serviceRoot)
        {
            this.IgnoreMissingProperties = true;
        }

        /// <summary>
        /// Gets the genres.
        /// </summary>
        public DataServiceQuery<Genre> Genres
        {
            get { return base.CreateQuery<Genre>("Genres"); }
        }
    }

    /// <summary>
    /// A genre of the catalogue.
    /// </summary>
    [DataServiceKey("Name")]
    public class Genre : INotifyPropertyChanged
    {
        public Genre()
        {
            this.Titles = new DataServiceCollection<Title>(null, TrackingMode.None);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }

        public DataServiceCollection<Title> Titles { get; set; }
    }

    /// <summary>
    /// A title of the catalogue.
    /// </summary>
    [DataServiceKey("Id")]
    public class Title : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public BoxArt BoxArt { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        public string Rating { get; set; }

        public int? ReleaseYear { get; set; }

        public string ShortName { get; set; }
    }

    /// <summary>
    /// The box art of a title.
    /// </summary>
    public class BoxArt
    {
        public string SmallUrl { get; set; }
    }
}
