namespace ObvaTec.Common.ViewModels {
    using System.Collections.Generic;
    using System.Linq;

    using Services;
    using global::ObvaTec.Common.Model;
    using global::ObvaTec.Common.Services.Repository;
    using global::ObvaTec.Common.Services.Time;

    public class TodoListHolder {
        private readonly TodoList _list;

        private readonly IEventRepository _dbManager;

        private readonly IClock _clock;

        public TodoListHolder( TodoList list, IEventRepository dbManager, IClock clock ) {
            this._list = list;
            this._dbManager = dbManager;
            this._clock = clock;

            // Items are looked up by the wrapped list's Id.
            List<TodoListItem> todoListItemByTodoListId = this._dbManager.GetTodoListItemByTodoListId( this._list.Id );
            this.Items = ( from x in todoListItemByTodoListId select new TodoListItemHolder( x, this._dbManager, this._clock ) ).ToList();
        }

        public List<TodoListItemHolder> Items { get; private set; }

        public string CheckList {
            get {
                return "CheckList".Local();
            }
        }
    }
}
