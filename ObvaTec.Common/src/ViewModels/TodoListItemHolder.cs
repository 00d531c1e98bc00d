namespace ObvaTec.Common.ViewModels {
    using System.Linq.Expressions;

    using Cirrious.MvvmCross.ViewModels;

    using global::ObvaTec.Common.Model;
    using global::ObvaTec.Common.Services.Repository;
    using global::ObvaTec.Common.Services.Time;

    public class TodoListItemHolder : MvxNotifyPropertyChanged {
        private readonly TodoListItem _todoListItem;

        private readonly IEventRepository _dbManager;

        private readonly IClock _clock;

        public string Title {
            get {
                return this._todoListItem.Title;
            }
        }

        public string Iconname {
            get {
                return this._todoListItem.Iconname;
            }
        }

        public bool Completed {
            get {
                // Any positive stored value counts as completed, so a stored 2 reads as true,
                // while the setter only ever writes 0 or 1.
                return this._todoListItem.Completed > 0;
            }

            set {
                // When the value is unchanged, this exits early, with no write, timestamp or
                // notification.
                if( value == this.Completed ) {
                    return;
                }

                this._todoListItem.Completed = value ? 1 : 0;
                this._todoListItem.DateModified = this._clock.Now;
                this._todoListItem.Dirty = true;

                // Every field is updated before the record is deleted and reinserted, so the new
                // row carries the new state.
                this._dbManager.DeleteTodoListItem( this._todoListItem );
                this._dbManager.InsertTodoListItem( this._todoListItem );
                this.RaisePropertyChanged( () => this.Completed );
            }
        }

        public TodoListItemHolder( TodoListItem todoListItem, IEventRepository dbManager, IClock clock ) {
            this._todoListItem = todoListItem;
            this._dbManager = dbManager;
            this._clock = clock;
        }
    }
}
