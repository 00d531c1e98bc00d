/*
 * Presents an observation wheel of six categories. The constructor builds the categories with
 * their colors and element texts, then projects them into WheelSelectable: one list of selectable
 * WheelWithSelection entries per category, each entry holding a reference to this view model.
 * Position holds the category being shown; CommandShowElements sets it and starts it at 1.
 * Selection is toggled on the WheelWithSelection entries themselves, while OnWheelSelected copies
 * an entry's attention level back onto the matching element in ItemsWheel. Submitting only shows a
 * localized confirmation.
 */
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Portable.Services.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ObvaTec.Common.ViewModels
{
    public class EDWheelViewModel : BaseViewModel
    {
        #region Private fields
        /// <summary>
        /// Set by Init and returned unchanged by CurrentUserSex, with no admin check.
        /// </summary>
        private string _currentUserSex;
        private int _position;
        /// <summary>
        /// The categories. WheelSelectable is derived from them once in the constructor, so
        /// assigning a new list later leaves WheelSelectable as it was.
        /// </summary>
        private List<WheelItem> _itemsWheel;
        private List<IEnumerable> _wheelSelectable;
        private IMvxCommand _submitCommand;
        #endregion

        public EDWheelViewModel(IMvxReachability reachability,
            ICareSamlLoginFactory careSamlLoginFactory,
            IAppSettings appSettings,
            IEventRepository eventRepository,
            IEDMeasureService measureService) :
            base(reachability, careSamlLoginFactory, appSettings)
        {
            // Must run first, because the projection on the next line reads ItemsWheel, which is
            // null until AddDummyItems fills it.
            AddDummyItems();
            // Each category becomes a List of WheelWithSelection carrying the element text, the
            // category's Position and color, and the element's attention level. Each list is
            // stored as IEnumerable so the outer list can hold one untyped list per category; the
            // first category, for example, yields 11 entries.
            WheelSelectable = ItemsWheel.Select(x => x.Items.Select(y => new WheelWithSelection(this, y.Text, x.Position, x.SliceColor, y.AttentionLevel)).ToList() as IEnumerable).ToList();
        }

        public override string Title => "HoldWheel".Local();

        #region DummyItems
        /// <summary>
        /// Fills ItemsWheel with six fixed categories whose Position runs from 1 to 6. Each has an
        /// RGB slice color, an empty drawable name and a list of element texts whose attention
        /// level is left at its default.
        /// </summary>
        private void AddDummyItems()
        {
            ItemsWheel = new List<WheelItem>();
            ItemsWheel.Add(new WheelItem()
            {
                Position = 1,
                SliceColor = new MvxColor(226, 73, 75),
                SliceDrawable = string.Empty,
                Title = "Fysiske klager",
                Items = new List<WheelElementItem>
            {
                new WheelElementItem{Text="Afføring"},
                new WheelElementItem{Text="Svimmel"},
                new WheelElementItem{Text="Andenod"},
                new WheelElementItem{Text="Hævede ben"},
                new WheelElementItem{Text="Feber"},
                new WheelElementItem{Text="Træt"},
                new WheelElementItem{Text="Smerter"},
                new WheelElementItem{Text="Vandladning"},
                new WheelElementItem{Text="Syn/hørelse"},
                new WheelElementItem{Text="Forvirring"},
                new WheelElementItem{Text="Akut"}
                }
            });
            ItemsWheel.Add(new WheelItem()
            {
                Position = 2,
                SliceColor = new MvxColor(118, 190, 64),
                SliceDrawable = string.Empty,
                Title = "Psykisk – Socialt",
                Items = new List<WheelElementItem>()
                {
                    new WheelElementItem{Text="Passivitet"},
                    new WheelElementItem{Text="Tab"},
                    new WheelElementItem{Text="Tristhed"},
                    new WheelElementItem{Text="Hukommelse"},
                    new WheelElementItem{Text="Forvirret"},
                    new WheelElementItem{Text="Isolerer sig"},
                    new WheelElementItem{Text="Netværk"},
                    new WheelElementItem{Text="Beklagende"},
                    new WheelElementItem{Text="Søvn"}
                }
            });
            ItemsWheel.Add(new WheelItem()
            {
                Position = 3,
                SliceColor = new MvxColor(240, 131, 73),
                SliceDrawable = string.Empty,
                Title = "Medicin-indtagelse",
                Items = new List<WheelElementItem>
                {
                    new WheelElementItem{Text="Tager borgeren sin medicin"},
                    new WheelElementItem{Text="Gammel medicin i skabet"},
                    new WheelElementItem{Text="Tager borger medicin ved siden af"},
                    new WheelElementItem{Text="Nyudskrevet borger"},
                    new WheelElementItem{Text="Ny medicin"}
                }
            });
            ItemsWheel.Add(new WheelItem()
            {
                Position = 4,
                SliceColor = new MvxColor(13, 160, 227),
                SliceDrawable = string.Empty,
                Title = "Hverdagsaktiviteter",
                Items = new List<WheelElementItem>
                {
                    new WheelElementItem{Text="Usoigneret"},
                    new WheelElementItem{Text="Plettet påtøjet"},
                    new WheelElementItem{Text="Mobilitet"},
                    new WheelElementItem{Text="Sendeliggende"},
                    new WheelElementItem{Text="Øget behov for hjælp/hjælpemidler"},
                    new WheelElementItem{Text="Pludseligt fald i funktionsniveau"},
                    new WheelElementItem{Text="Fald"}
                }
            });
            ItemsWheel.Add(new WheelItem()
            {
                Position = 5,
                SliceColor = new MvxColor(230, 89, 149),
                SliceDrawable = string.Empty,
                Title = "Hjemmet",
                Items = new List<WheelElementItem>
                {
                    new WheelElementItem{Text="Forfald"},
                    new WheelElementItem{Text="Visne blomster"},
                    new WheelElementItem{Text="Gammel mad"},
                    new WheelElementItem{Text="Snavs"},
                    new WheelElementItem{Text="Ophobet affald"},
                    new WheelElementItem{Text="Løse tæpper"}
                }
            });
            ItemsWheel.Add(new WheelItem()
            {
                Position = 6,
                SliceColor = new MvxColor(251, 185, 38),
                SliceDrawable = string.Empty,
                Title = "Spise/drikke",
                Items = new List<WheelElementItem>
                {
                    new WheelElementItem{Text="Appetit"},
                    new WheelElementItem{Text="Kvalme"},
                    new WheelElementItem{Text="Køleskab"},
                    new WheelElementItem{Text="Hænger tøjet"},
                    new WheelElementItem{Text="Væskeindtag"},
                    new WheelElementItem{Text="Synkebesvær"},
                    new WheelElementItem{Text="Vægttab"},
                    new WheelElementItem{Text="Spises maden"},
                    new WheelElementItem{Text="Tandstatus"}
                }
            });
            RaisePropertyChanged(() => ItemsWheel);
            // Executing the command sets Position to 1 through its setter, so bindings get a
            // PropertyChanged for Position.
            CommandShowElements.Execute(1);
        }
        #endregion

        public void Init(string userid, string sex)
        {
            _currentUserSex = sex;
        }

        public string FormName => "HoldWheel".Local();

        /// <summary>
        /// A plain stored value with no wrapping or range check.
        /// </summary>
        public int CurrentBodyIndex { get; set; }

        public string CurrentUserSex
        {
            get { return _currentUserSex; }
        }

        public List<WheelItem> ItemsWheel
        {
            get { return _itemsWheel; }
            set
            {
                _itemsWheel = value;
                RaisePropertyChanged(() => ItemsWheel);
            }
        }

        /// <summary>
        /// Holds one entry per category, in ItemsWheel order; each entry is a List of
        /// WheelWithSelection typed as IEnumerable.
        /// </summary>
        public List<IEnumerable> WheelSelectable
        {
            get
            {
                return _wheelSelectable;
            }
            set
            {
                _wheelSelectable = value;
                RaisePropertyChanged(() => WheelSelectable);
            }
        }

        /// <summary>
        /// OnWheelSelected uses this as a zero-based index into ItemsWheel, so it must lie between
        /// 0 and the category count minus 1, which is 0 to 5 here.
        /// </summary>
        public int Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                RaisePropertyChanged(() => Position);
            }
        }

        /// <summary>
        /// In the category at index Position, finds the first element whose Text equals the entry's
        /// Element and copies the entry's AttentionLevel onto it. With no match nothing changes;
        /// with duplicate texts only the first match is updated.
        /// </summary>
        public void OnWheelSelected(WheelWithSelection wheelItem)
        {
            var element = ItemsWheel[Position].Items.FirstOrDefault(x => x.Text == wheelItem.Element);
            if (element != null)
            {
                element.AttentionLevel = wheelItem.AttentionLevel;
            }
        }

        public ICommand SubmitCommand
        {
            get
            {
                // Created once and cached, so bindings always get the same command instance.
                return _submitCommand ?? (_submitCommand = new MvxCommand(DoSubmit));
            }
        }

        private void DoSubmit()
        {
            // Shows the localized success message with an empty title and no callback; this method
            // does not send the selections anywhere.
            RaiseOK("", "data_submitted_succesfully".Local(), null);
        }
        #region Business Logic
        /// <summary>
        /// A new command is built on each read. Its int argument becomes Position with no range
        /// check.
        /// </summary>
        public IMvxCommand CommandShowElements
        {
            get
            {
                return new MvxCommand<int>(position =>
                {
                    Position = position;
                });
            }
        }

        public IMvxCommand CommandWheelElementSelect
        {
            get
            {
                return new MvxCommand<WheelWithSelection>(wheelItem =>
                {
                    // Toggles selection on the entry itself; ItemsWheel and its attention levels
                    // are left untouched.
                    wheelItem.IsSelected = !wheelItem.IsSelected;
                });
            }
        }
        #endregion
    }
}
