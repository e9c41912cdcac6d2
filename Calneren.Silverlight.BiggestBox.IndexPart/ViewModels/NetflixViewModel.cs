/*
 * Drives a genre and title browser backed by the Netflix OData service. In design mode the
 * constructor fills three sample genres and five sample titles, then returns without calling the
 * service. At run time it starts an asynchronous genre load through NetflixContext and fills
 * NetflixGenres in the callback. Selecting a genre loads that genre's Titles collection; its
 * completion handler keeps requesting pages and republishes NetflixTitles each time. Load failures
 * set IsServiceError and ServiceErrorMessage, and the two IsLoading flags bracket the requests.
 */
using Calneren.Extensions;
using Calneren.Mvvm.ViewModels;
using Calneren.Silverlight.BiggestBox.IndexPart.NetflixServiceReference;
using Calneren.Silverlight.BiggestBox.IndexPart.ServiceContext;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Services.Client;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ViewModels
{
    public class NetflixViewModel : ViewModelBase
    {
        #region Constructors

        public NetflixViewModel()
        {
            // The design-time branch gives the designer fixed data, and the early return skips the
            // service load entirely.
            if (IsInDesignMode)
            {
                var model = new List<Genre>() { 
                    new Genre() { Name = "Genre 1" },
                    new Genre() { Name = "Genre 2" },
                    new Genre() { Name = "Genre 3" }
                };

                this.NetflixGenres = new ObservableCollection<Genre>(model);

                var boxArt = new BoxArt() { SmallUrl = "/Calneren.Silverlight.BiggestBox.IndexPart;Component/Bitmaps/NetflixDummyImage.png" };

                var titles = new ObservableCollection<Title>();
                titles.Add(
                    new Title() { 
                        Id = "ID01-1",
                        BoxArt = boxArt,
                        Name = "Title One",
                        Rating = "PG-13",
                        ReleaseYear = 1983,
                        ShortName = "Title1-1"
                    });
                titles.Add(
                    new Title()
                    {
                        Id = "ID02-1",
                        BoxArt = boxArt,
                        Name = "Title Two",
                        Rating = "NR",
                        ReleaseYear = 1898,
                        ShortName = "Title2-1"
                    });
                titles.Add(
                    new Title()
                    {
                        Id = "ID03-1",
                        BoxArt = boxArt,
                        Name = "Title Three",
                        Rating = "NR",
                        ReleaseYear = 1933,
                        ShortName = "Title3-1"
                    });
                titles.Add(
                    new Title()
                    {
                        Id = "ID04-1",
                        BoxArt = boxArt,
                        Name = "Title Four",
                        Rating = "R",
                        ReleaseYear = 2001,
                        ShortName = "Title4-1"
                    });
                titles.Add(
                    new Title()
                    {
                        Id = "ID05-1",
                        BoxArt = boxArt,
                        Name = "Title Five",
                        Rating = "G",
                        ReleaseYear = 1997,
                        ShortName = "Title5-1"
                    });

                this.NetflixTitles = new ObservableCollection<Title>(titles);

                return;
            }
            
            // Set before the request so the view can show progress. The callback clears it whether
            // the load succeeded or failed.
            this.IsLoadingGenres = true;

            NetflixContext.LoadGenres((object s, LoadCompletedEventArgs args) =>
            {
                this.IsLoadingGenres = false;

                if (args.Error != null)
                {
                    this.IsServiceError = true;
                    this.ServiceErrorMessage = args.Error.Message;
                }

                // Runs even after an error, so NetflixGenres is rebuilt from whatever
                // NetflixContext.NetflixGenres holds at that point.
                this.NetflixGenres = NetflixContext.NetflixGenres.ToObservableCollection();
            });
        }

        #endregion

        #region Properties

        private bool _isLoadingGenres;
        public bool IsLoadingGenres
        {
            get { return _isLoadingGenres; }
            set
            {
                _isLoadingGenres = value;
                RaisePropertyChanged("IsLoadingGenres");
            }
        }

        private bool _isLoadingTitles;
        public bool IsLoadingTitles
        {
            get { return _isLoadingTitles; }
            set
            {
                _isLoadingTitles = value;
                RaisePropertyChanged("IsLoadingTitles");
            }
        }

        private ObservableCollection<Genre> _netflixGenres;
        public ObservableCollection<Genre> NetflixGenres
        {
            get { return _netflixGenres; }
            set
            {
                _netflixGenres = value;

                // A null value is still stored, but no notification is raised, so bindings keep
                // showing the previous list.
                if (_netflixGenres == null) return;

                RaisePropertyChanged("NetflixGenres");
            }
        }

        private Genre _selectedGenre;
        /// <summary>
        /// These two fields remember the collection and the handler attached by the last selection,
        /// so both can be detached when the selection changes.
        /// </summary>
        private DataServiceCollection<Title> _titles;
        private EventHandler<LoadCompletedEventArgs> _titlesLoadCompleted;
        public Genre NetflixSelectedGenre
        {
            get { return _selectedGenre; }
            set
            {
                _selectedGenre = value;
                RaisePropertyChanged("NetflixSelectedGenre");

                // Clearing the selection, or choosing a genre whose Titles is null, stops here
                // after the notification, and the titles already shown stay.
                if (_selectedGenre == null || _selectedGenre.Titles == null) return;

                var titles = _selectedGenre.Titles;

                // The handler of the previous selection is removed before a new one is attached,
                // so each completion runs only the handler of the genre now selected.
                if (_titles != null) _titles.LoadCompleted -= _titlesLoadCompleted;
                _titles = titles;
                _titlesLoadCompleted = (s, args) =>
                {
                    this.IsLoadingTitles = false;

                    if (args.Error != null)
                    {
                        this.IsServiceError = true;
                        this.ServiceErrorMessage = args.Error.Message;
                    }

                    // While the service reports a continuation and fewer than 250 titles are held,
                    // the next page is requested, and its completion runs this same handler again.
                    // With pages of 100, the counts are 100, then 200, then 300, so loading stops
                    // after the third page.
                    if (titles.Continuation != null && titles.Count() < 250)
                    {
                        titles.LoadNextPartialSetAsync();
                    }

                    // Rebuilt after every page and filtered to titles with box art, so the list
                    // grows page by page.
                    this.NetflixTitles = new ObservableCollection<Title>(titles.Where(i => i.BoxArt != null));
                };
                titles.LoadCompleted += _titlesLoadCompleted;

                // The handler is attached before LoadAsync starts, so the completion cannot go
                // unhandled. The flag is cleared on the first completion, even if further pages
                // follow.
                this.IsLoadingTitles = true;
                titles.LoadAsync();
            }
        }

        private ObservableCollection<Title> _netflixTitles;
        public ObservableCollection<Title> NetflixTitles
        {
            get { return _netflixTitles; }
            set
            {
                _netflixTitles = value;
                RaisePropertyChanged("NetflixTitles");
            }
        }

        #endregion
    }
}
