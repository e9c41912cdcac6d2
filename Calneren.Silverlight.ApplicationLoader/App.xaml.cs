/*
 * Starts the application and shows the loader view as its root visual, passing the plugin host so
 * the view can later hand it to the downloaded application. The constructor subscribes lambdas to
 * Startup and UnhandledException before InitializeComponent runs. Application_Startup and
 * Application_UnhandledException hold the same logic as these lambdas.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Calneren.Silverlight.ApplicationLoader
{
    public partial class App : Application
    {
        public App ()
        {
            this.Startup += (s, args) => {
                this.RootVisual = new Views.UserControlOne (this.Host);
            };
            
            this.UnhandledException += (s, args) => {
                // While a debugger is attached the exception is left unhandled so the debugger
                // sees it.
                if (System.Diagnostics.Debugger.IsAttached) return;

                // Marking the exception handled keeps the plugin running.
                args.Handled = true;
                // The browser report is queued on the dispatcher, with args passed through as the
                // delegate's argument.
                Deployment.Current.Dispatcher.BeginInvoke(new Action<ApplicationUnhandledExceptionEventArgs>(delegate (ApplicationUnhandledExceptionEventArgs e) {
                    try {
                        string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                        // Double quotes become single quotes and CRLF becomes a literal \n, so the
                        // text stays inside one JavaScript string literal.
                        errorMsg = errorMsg.Replace ('"', '\'').Replace ("\r\n", @"\n");

                        System.Windows.Browser.HtmlPage.Window.Eval ("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
                    } catch (Exception) {
                    }
                }), args);
            };
            
            this.InitializeComponent ();
        }

        void Application_Startup (object s, StartupEventArgs args)
        {
            this.RootVisual = new Views.UserControlOne (this.Host);
        }

        static void Application_UnhandledException (object s, ApplicationUnhandledExceptionEventArgs args)
        {
            if (System.Diagnostics.Debugger.IsAttached) return;

            args.Handled = true;
            Deployment.Current.Dispatcher.BeginInvoke(new Action<ApplicationUnhandledExceptionEventArgs>(delegate (ApplicationUnhandledExceptionEventArgs e) {
                try {
                    string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                    errorMsg = errorMsg.Replace ('"', '\'').Replace ("\r\n", @"\n");

                    System.Windows.Browser.HtmlPage.Window.Eval ("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
                } catch (Exception) {
                }
            }), args);
        } // END: Application_UnhandledException
    } // END: class
} // END: namespace
