/*
 * Loads a remote XAP and shows its root visual in place of a progress display. The constructor
 * reads InitParams into LoaderInfo and starts an asynchronous download of XapPath.
 * LoadProgressChanged updates the bar as data arrives. When the download finishes, LoadCompleted
 * loads every manifest AssemblyPart and keeps the one whose Source equals XapAssemblyName. It then
 * uses reflection on the composition host type: it reads the static MefHost property, calls
 * SetSilverlightHost and then GetRootVisual. Any failure is routed to LoadFailed.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Resources;
using Calneren.Silverlight.ApplicationLoader.Models;

namespace Calneren.Silverlight.ApplicationLoader.Views
{
    public partial class UserControlOne : UserControl
    {
        LoaderInfo _params;
        SilverlightHost _silverlightHost;

        public UserControlOne ()
        {
            this.InitializeComponent ();

            // LoaderInfo throws when required keys are missing; this call is outside the try, so
            // that exception leaves the constructor.
            _params = new LoaderInfo(Application.Current.Host.InitParams); 

            try {
                WebClient webClient = new WebClient ();

                webClient.OpenReadCompleted += new OpenReadCompletedEventHandler (LoadCompleted);
                webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler (LoadProgressChanged);

                // download the remote XAP...
                webClient.OpenReadAsync (new Uri (_params.XapPath, UriKind.RelativeOrAbsolute));
            } catch (Exception e) {
                LoadFailed (e);
            }
        }

        /// <summary>
        /// Chaining to this() starts the download before _silverlightHost is assigned;
        /// LoadCompleted reads the field only when the download completes.
        /// </summary>
        public UserControlOne(SilverlightHost host) : this()
        {
            _silverlightHost = host;
        } // END: ctor

        internal void LoadCompleted (object sender, OpenReadCompletedEventArgs e)
        {
            if (e.Error != null) {
                LoadFailed (e.Error);
            } else {

                try {
                    Assembly downloadedXapSilverlightApplicationAssembly = null;

                    // The manifest is read from e.Result, and each part is then extracted from
                    // that same stream.
                    foreach (DeploymentAssemblyPart assemblyPart in DeploymentUtility.ListDeploymentAssemblyParts(e)) {

                        StreamResourceInfo xapStreamInfo =
                     new StreamResourceInfo (e.Result, "application/binary");

                        Uri uri = new Uri (assemblyPart.Source, UriKind.Relative);
                        StreamResourceInfo partStreamInfo =
                            Application.GetResourceStream (xapStreamInfo, uri);

                        AssemblyPart assembly = new AssemblyPart ();

                        // An exact string match is required, so a Source of "App.dll" matches only
                        // a parameter of exactly "App.dll".
                        if (assemblyPart.Source == _params.XapAssemblyName) {
                            downloadedXapSilverlightApplicationAssembly = assembly.Load (partStreamInfo.Stream);
                        } // END: if
                        else {
                            assembly.Load (partStreamInfo.Stream);
                        } // END: else
                    } // END: foreach AssemblyPart

                    // Reached with null when the manifest lists no parts or no Source matched.
                    if (downloadedXapSilverlightApplicationAssembly == null) {
                        throw new Exception("The Silverlight application in the downloaded XAP could not be found.");
                    }

                    // Passing true makes GetType throw when the type name is not found; the catch
                    // below reports it.
                    Type downloadedXapSilverlightApplicationType = downloadedXapSilverlightApplicationAssembly.GetType(_params.XapAssemblyCompositionHost, true);
                    var mefHostProperty = downloadedXapSilverlightApplicationType.GetProperty("MefHost", BindingFlags.Public | BindingFlags.Static);
                    if (mefHostProperty == null) throw new NullReferenceException("The expected Composition Host property was not found.");
                    var rootVisualMethod = downloadedXapSilverlightApplicationType.GetMethod("GetRootVisual");
                    if (rootVisualMethod == null) throw new NullReferenceException("The expected Composition Host method was not found.");

                    // MefHost is static, so the target argument is ignored; Type.EmptyTypes serves
                    // as an empty index list.
                    var mefHostObject = mefHostProperty.GetValue(mefHostProperty, Type.EmptyTypes);
                    if (mefHostObject == null) throw new NullReferenceException("The expected Composition Host instance was not found.");
                    var silverlightHostMethod = downloadedXapSilverlightApplicationType.GetMethod("SetSilverlightHost");
                    if (silverlightHostMethod == null) throw new NullReferenceException("The expected Composition Host method was not found.");

                    // The host is passed in before GetRootVisual is called.
                    silverlightHostMethod.Invoke(mefHostObject, new object[] {_silverlightHost});

                    // The cast throws if the result is not a UserControl, and that exception is
                    // caught below.
                    UserControl downloadedRootVisual = (UserControl)rootVisualMethod.Invoke(mefHostObject, Type.EmptyTypes);
                    if (downloadedRootVisual == null) throw new NullReferenceException("The expected Composition Host Root Visual was not found.");

                    GridOne.Children.Clear ();
                    GridOne.Children.Add (downloadedRootVisual);
                } catch (Exception ex) {
                    LoadFailed (ex);
                } // END: catch Exception
                finally {
                    // Closes the download stream on both success and failure; this branch is not
                    // reached when e.Error is set.
                    e.Result.Close ();
                } // END: finally
            } // END: if-then-else
        } // END: LoadCompleted

        internal void LoadFailed (Exception e)
        {
            Progress.Value = 0.0;
            // Alpha 255 with red 255 gives an opaque red bar to mark the failure.
            Progress.Background = new SolidColorBrush (Color.FromArgb (255, 255, 0, 0));
            ProgressText.Text = e.Message;
        } // END: LoadFailed

        internal void LoadProgressChanged (object sender, DownloadProgressChangedEventArgs e)
        {
            Progress.Value = e.ProgressPercentage;
            // Integer division truncates, so 1536 bytes shows as 1kb.
            ProgressText.Text = (e.BytesReceived / 1024) + "kb / " + (e.TotalBytesToReceive / 1024) + "kb";
        } // END: LoadProgressChanged
    } // END: class
} // END: namespace
