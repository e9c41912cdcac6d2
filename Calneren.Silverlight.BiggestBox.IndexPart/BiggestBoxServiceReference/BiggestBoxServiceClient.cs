namespace Calneren.Silverlight.BiggestBox.IndexPart.BiggestBoxServiceReference
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;

    /// <summary>
    /// The completion of <see cref="BiggestBoxServiceClient.CalculatePiAsync(int)"/>.
    /// </summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class CalculatePiCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public CalculatePiCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// Gets the digits; throws when the call failed.
        /// </summary>
        public string Result
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (string)this.results[0];
            }
        }
    }

    /// <summary>
    /// The event-based client of <see cref="BiggestBoxService"/>.
    /// </summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class BiggestBoxServiceClient : ClientBase<BiggestBoxService>, BiggestBoxService
    {
        private BeginOperationDelegate onBeginCalculatePiDelegate;
        private EndOperationDelegate onEndCalculatePiDelegate;
        private SendOrPostCallback onCalculatePiCompletedDelegate;

        public BiggestBoxServiceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public event EventHandler<CalculatePiCompletedEventArgs> CalculatePiCompleted;

        IAsyncResult BiggestBoxService.BeginCalculatePi(int digits, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginCalculatePi(digits, callback, asyncState);
        }

        string BiggestBoxService.EndCalculatePi(IAsyncResult result)
        {
            return base.Channel.EndCalculatePi(result);
        }

        public void CalculatePiAsync(int digits)
        {
            this.CalculatePiAsync(digits, null);
        }

        public void CalculatePiAsync(int digits, object userState)
        {
            if (this.onBeginCalculatePiDelegate == null)
            {
                this.onBeginCalculatePiDelegate = (inValues, callback, asyncState) => ((BiggestBoxService)this).BeginCalculatePi((int)inValues[0], callback, asyncState);
                this.onEndCalculatePiDelegate = (result) => new object[] { ((BiggestBoxService)this).EndCalculatePi(result) };
                this.onCalculatePiCompletedDelegate = this.OnCalculatePiCompleted;
            }
            base.InvokeAsync(this.onBeginCalculatePiDelegate, new object[] { digits }, this.onEndCalculatePiDelegate, this.onCalculatePiCompletedDelegate, userState);
        }

        private void OnCalculatePiCompleted(object state)
        {
            if (this.CalculatePiCompleted != null)
            {
                var e = (InvokeAsyncCompletedEventArgs)state;
                this.CalculatePiCompleted(this, new CalculatePiCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
    }
}
