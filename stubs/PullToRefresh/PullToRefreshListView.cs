// Stand-in for the pull-to-refresh Java library's list (com.dranerel.pulltorefresh.library.PullToRefreshListView, as bound):
// a list under a header; a drag down of PullDistance or more that is let go raises Refresh and shows the refreshing label
// until OnRefreshComplete. The header is the list's first row, so item positions run one ahead of the adapter. The list inside
// has the id android:id/list.
using System;
using Android.Content;
using Android.Database;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Com.Dranerel.Pulltorefresh.Library
{
	public class PullToRefreshListView : LinearLayout
	{
		public const float PullDistance = 100;
		private readonly ListView _list;
		private readonly TextView _header;
		private string _pullLabel = "Pull to refresh...", _releaseLabel = "Release to refresh...", _refreshingLabel = "Loading...";
		private float? _downY;

		public PullToRefreshListView(Context context) : this(context, null) { }

		public PullToRefreshListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Orientation = Orientation.Vertical;
			_header = new TextView(context) { Text = _pullLabel, Visibility = ViewStates.Gone };
			_list = new HeaderListView(context, _header) { Id = Android.Resource.Id.List };
			AddView(_list);
		}

		public event EventHandler Refresh;

		public View RefreshableView => _list;

		public bool Refreshing { get; private set; }

		public void SetPullLabel(string label) => SetLabels(ref _pullLabel, label);
		public void SetReleaseLabel(string label) => SetLabels(ref _releaseLabel, label);
		public void SetRefreshingLabel(string label) => SetLabels(ref _refreshingLabel, label);

		private void SetLabels(ref string field, string label)
		{
			var shown = _header.Text == field;
			field = label;
			if (shown)
				_header.Text = label;
		}

		public void OnRefreshComplete()
		{
			Refreshing = false;
			_header.Text = _pullLabel;
			_header.Visibility = ViewStates.Gone;
		}

		// A drag down from the top of the list: the header shows the pull label, then the release label past PullDistance.
		public override bool DispatchTouchEvent(MotionEvent e)
		{
			if (Refreshing || !Enabled)
				return base.DispatchTouchEvent(e);
			switch (e.Action)
			{
				case MotionEventActions.Down:
					_downY = e.GetY();
					break;
				case MotionEventActions.Move when _downY != null && e.GetY() > _downY:
					_header.Visibility = ViewStates.Visible;
					_header.Text = e.GetY() - _downY >= PullDistance ? _releaseLabel : _pullLabel;
					return true;
				case MotionEventActions.Up when _downY != null && e.GetY() - _downY >= PullDistance:
					_downY = null;
					Refreshing = true;
					_header.Text = _refreshingLabel;
					Refresh?.Invoke(this, EventArgs.Empty);
					return true;
				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
					var pulled = _header.Visibility == ViewStates.Visible;
					_downY = null;
					_header.Visibility = ViewStates.Gone;
					if (pulled)
						return true;
					break;
			}
			return base.DispatchTouchEvent(e);
		}
	}

	// The list with the header as its first row, as Android's ListView shows a header view. Adapter is the adapter set.
	internal sealed class HeaderListView : ListView
	{
		private readonly View _header;
		private HeaderAdapter _adapter;

		public HeaderListView(Context context, View header) : base(context)
		{
			_header = header;
			base.Adapter = _adapter = new HeaderAdapter(header, null);
		}

		public override int HeaderViewsCount => 1;

		public override IListAdapter Adapter
		{
			get => _adapter.Inner;
			set
			{
				_adapter.Detach();
				base.Adapter = _adapter = new HeaderAdapter(_header, value);
			}
		}
	}

	internal sealed class HeaderAdapter : BaseAdapter
	{
		private readonly View _header;
		private readonly Forward _forward;
		internal readonly IListAdapter Inner;

		public HeaderAdapter(View header, IListAdapter inner)
		{
			_header = header;
			Inner = inner;
			_forward = new Forward(this);
			inner?.RegisterDataSetObserver(_forward);
		}

		internal void Detach() => Inner?.UnregisterDataSetObserver(_forward);

		public override int Count => 1 + (Inner?.Count ?? 0);
		public override Java.Lang.Object GetItem(int position) => position == 0 ? null : Inner.GetItem(position - 1);
		public override long GetItemId(int position) => position == 0 ? -1 : Inner.GetItemId(position - 1);
		public override View GetView(int position, View convertView, ViewGroup parent) =>
			position == 0 ? _header : Inner.GetView(position - 1, convertView, parent);
		public override int GetItemViewType(int position) => position == 0 ? -2 : Inner.GetItemViewType(position - 1);
		public override int ViewTypeCount => Inner?.ViewTypeCount ?? 1;
		public override bool IsEnabled(int position) => position != 0 && Inner.IsEnabled(position - 1);

		private sealed class Forward : DataSetObserver
		{
			private readonly HeaderAdapter _owner;
			public Forward(HeaderAdapter owner) { _owner = owner; }
			public override void OnChanged() => _owner.NotifyDataSetChanged();
			public override void OnInvalidated() => _owner.NotifyDataSetInvalidated();
		}
	}
}
