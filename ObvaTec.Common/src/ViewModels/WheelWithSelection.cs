namespace ObvaTec.Common.ViewModels
{
    using Cirrious.CrossCore.UI;
    using Cirrious.MvvmCross.ViewModels;
    
    /// <summary>
    /// Wheel with selection.
    /// </summary>
    public class WheelWithSelection : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// The ED wheel view model.
        /// </summary>
        private EDWheelViewModel _edWheelViewModel;

        /// <summary>
        /// The element.
        /// </summary>
        private string _element;

        /// <summary>
        /// The position element.
        /// </summary>
        private int _positionElement;

        /// <summary>
        /// The is selected.
        /// </summary>
        private bool _isSelected;
    
        private int _attentionLevel;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="WheelWithSelection"/> class.
        /// </summary>
        /// <param name="wheelViewModel">Wheel view model.</param>
        /// <param name="wheelElement">Wheel element.</param>
        /// <param name="positionElement">Position element.</param>
        public WheelWithSelection(EDWheelViewModel wheelViewModel, string wheelElement, int positionElement, MvxColor backgroundColor, int attentionLevel)
        {
            this._edWheelViewModel = wheelViewModel;
            this._element = wheelElement;
            this._positionElement = positionElement;
            this._isSelected = false;
            this.BackgroundColor = backgroundColor;
            this.AttentionLevel = attentionLevel;
        }

        /// <summary>
        /// Gets or sets the element.
        /// </summary>
        /// <value>The element.</value>
        public string Element
        {
            get
            {
                return this._element;
            }

            set
            {
                this._element = value;
            }
        }

        /// <summary>
        /// Gets or sets the position element.
        /// </summary>
        /// <value>The position element.</value>
        public int PositionElement
        {
            get
            {
                return this._positionElement;
            }

            set
            {
                this._positionElement = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this element is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                // incrementamos el nivel de atención
                if (this._attentionLevel == 2)
                {
                    this._attentionLevel = 0;
                }
                else
                {
                    this._attentionLevel++;
                }
                
                this._isSelected = value;
                this.RaisePropertyChanged(() => this.IsSelected);
                this.RaisePropertyChanged(() => this.AttentionColor);
                this._edWheelViewModel.OnWheelSelected(this);
            }
        }
    
        /// <summary>
        /// Gets or sets the attention level.
        /// </summary>
        /// <value>The attention level.</value>
        public int AttentionLevel
        {
            get
            {
                return this._attentionLevel;
            }

            set
            {
                this._attentionLevel = value;
            }
        }

        /// <summary>
        /// Gets the attention color.
        /// </summary>
        /// <value>The attention color.</value>
        public MvxColor AttentionColor
        {
            get
            {
                // 0 = default
                // 1 = yellow
                // 2 = red
                if (this.AttentionLevel == 1)
                {
                    return new MvxColor(245, 245, 0, 255);
                }

                if (this.AttentionLevel == 2)
                {
                    return MvxColors.Red;
                }

                return this.BackgroundColor;
            }
        }

        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        /// <value>The color of the background.</value>
        public MvxColor BackgroundColor { get; set; }
    }
}
