namespace ObvaTec.Common.ViewModels
{
    using ObvaTec.Common.Model;
    using ObvaTec.Common.Services;
    using ObvaTec.Common.Services.Saml;
    using Cirrious.MvvmCross.ViewModels;
    using Cirrious.MvvmCross.Plugins.Network.Reachability;
    
    /// <summary>
    /// Web view model.
    /// </summary>
    public class WebViewModel : BaseViewModel
    {
        /// <summary>
        /// The _url.
        /// </summary>
        private string _url;

        /// <summary>
        /// The _title.
        /// </summary>
        private string _title;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObvaTec.Common.ViewModels.WebViewModel"/> class.
        /// </summary>
        /// <param name="reachability">Reachability.</param>
        /// <param name="careSamlLoginFactory">Saml login factory.</param>
        /// <param name="appSettings">Application settings.</param>
        public WebViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
        }

        protected override void InitFromBundle(Cirrious.MvvmCross.ViewModels.IMvxBundle parameters)
        {
            if (parameters.Data.ContainsKey("URL"))
            {
                this.Url = parameters.Data["URL"];
            }

            if (parameters.Data.ContainsKey("Title"))
            {
                this.Title = parameters.Data["Title"];
            }
            
            base.InitFromBundle(parameters);
        }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string Url
        {
            get
            {
                return this._url;
            }

            set
            {
                this._url = value;
                this.RaisePropertyChanged(() => this.Url);
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get
            {
                return this._title;
            }

            set
            {
                this._title = value;
                this.RaisePropertyChanged(() => this.Title);
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>The cancel command.</value>
        public IMvxCommand CancelCommand
        {
            get
            {
                return new MvxCommand(() => this.Close(this));
            }
        }
    }
}
