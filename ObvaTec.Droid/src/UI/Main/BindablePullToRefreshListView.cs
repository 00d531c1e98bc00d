/*
 * Lets MvvmCross bind a pull-to-refresh list: its items, a command run on item tap, its refresh
 * state and its labels. The constructor reads the item template id from the layout attributes,
 * puts it on a new MvxAdapter and sets that adapter on the inner ListView. ItemsSource writes to
 * that adapter. The first non-null ItemClick attaches one click handler, which looks up the tapped
 * item in the same adapter and runs whatever command is bound at tap time.
 */
namespace ObvaTec.Droid.UI.Main
{
	using System.Windows.Input;
	using Android.Content;
	using Android.Util;
	using Android.Widget;
	using Cirrious.MvvmCross.Binding.Attributes;
	using Cirrious.MvvmCross.Binding.Droid.Views;
	using Com.Dranerel.Pulltorefresh.Library;

	public class BindablePullToRefreshListView : PullToRefreshListView
	{
		/// <summary>
		/// Created once in the constructor. ItemsSource and item lookup always use this instance,
		/// even if the Adapter property is later set to a different adapter.
		/// </summary>
		private readonly IMvxAdapter _adapter;
		private ICommand _itemClick;
		/// <summary>
		/// Guards the click handler so it is attached only once. Setting ItemClick again swaps the
		/// command without adding a second handler, because the handler reads ItemClick each time
		/// it fires.
		/// </summary>
		private bool _itemClickOverloaded;

		private string _pullLabel;
		private string _releaseLabel;
		private string _refreshingLabel;
		private string _tapRefreshLabel;

		public BindablePullToRefreshListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var listView = this.UnderlyingListView;
			this._adapter = new MvxAdapter(context);
			var itemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
			this._adapter.ItemTemplateId = itemTemplateId;
			listView.Adapter = this._adapter;
		}

		public MvxAdapter Adapter
		{
			get { return (MvxAdapter)this.UnderlyingListView.Adapter; }
			set { this.UnderlyingListView.Adapter = value; }
		}

		private ListView UnderlyingListView
		{
			get { return this.RefreshableView as ListView; }
		}

		public bool IsRefreshing
		{
			get
			{
				return this.Refreshing;
			}
			set
			{
				// Only a change to false has an effect: it ends the refresh through
				// OnRefreshComplete. Setting true, or the current value, does nothing.
				if (value == this.Refreshing) return;
				if (!value)
					this.OnRefreshComplete();
			}
		}

		[MvxSetToNullAfterBinding]
		public System.Collections.IEnumerable ItemsSource
		{
			get { return this._adapter.ItemsSource; }
			set { this._adapter.ItemsSource = value; }
		}

		public ICommand ItemClick
		{
			get { return this._itemClick; }
			set
			{
				this._itemClick = value;
				if (this._itemClick != null)
					this.EnsureItemClickOverloaded();
			}
		}

		private void EnsureItemClickOverloaded()
		{
			if (this._itemClickOverloaded) return;
			this._itemClickOverloaded = true;
			this.UnderlyingListView.ItemClick += (sender, args) => this.ExecuteCommandOnItem(this.ItemClick, args.Position);
		}

		protected virtual void ExecuteCommandOnItem(ICommand command, int position)
		{
			if (command == null) return;
			// List positions run one ahead of adapter indexes. For example, a tap at position 3
			// reads adapter item 2.
			var index = position - 1;
			var item = this._adapter.GetRawItem(index);
			// No item, or a command that refuses the item, means the tap is ignored.
			if (item == null) return;
			if (!command.CanExecute(item)) return;
			command.Execute(item);
		}

		public string PullLabel
		{
			get { return _pullLabel; }
			set { _pullLabel = value; SetPullLabel(value); }
		}

		public string ReleaseLabel
		{
			get { return _releaseLabel; }
			set { _releaseLabel = value; SetReleaseLabel(value); }
		}

		public string RefreshingLabel
		{
			get { return _refreshingLabel; }
			set { _refreshingLabel = value; SetRefreshingLabel(value); }
		}

		public string TapRefreshLabel
		{
			get { return _tapRefreshLabel; }
			set { _tapRefreshLabel = value; }
		}
	}
}
