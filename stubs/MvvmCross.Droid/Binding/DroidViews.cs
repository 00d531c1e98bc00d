// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Binding.Droid.Views): the adapter whose items are views inflated from a template and bound to the item, list and grid views on it, item views, the image view and the template attribute helpers. Own code written from the callers.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.Attributes;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;

namespace Cirrious.MvvmCross.Binding.Droid.Views
{
	public interface IMvxAdapter : IListAdapter
	{
		IEnumerable ItemsSource { get; set; }
		int ItemTemplateId { get; set; }
		object GetRawItem(int position);
	}

	/// <summary>
	/// Items from ItemsSource (collection changes refresh the list); each item's view is ItemTemplateId inflated with
	/// bindings and the item as its DataContext, reused when the list hands back a view of the same template.
	/// </summary>
	public class MvxAdapter : BaseAdapter, IMvxAdapter
	{
		private IEnumerable _itemsSource;
		private int _itemTemplateId;

		public MvxAdapter(Context context) : this(context, MvxAndroidBindingContext.Current)
		{
		}

		public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
		{
			Context = context;
			BindingContext = bindingContext;
		}

		protected Context Context { get; private set; }

		protected IMvxAndroidBindingContext BindingContext { get; private set; }

		[MvxSetToNullAfterBinding]
		public IEnumerable ItemsSource
		{
			get { return _itemsSource; }
			set
			{
				if (ReferenceEquals(_itemsSource, value))
					return;
				var old = _itemsSource as INotifyCollectionChanged;
				if (old != null)
					old.CollectionChanged -= OnItemsSourceCollectionChanged;
				_itemsSource = value;
				var added = _itemsSource as INotifyCollectionChanged;
				if (added != null)
					added.CollectionChanged += OnItemsSourceCollectionChanged;
				NotifyDataSetChanged();
			}
		}

		public int ItemTemplateId
		{
			get { return _itemTemplateId; }
			set
			{
				if (_itemTemplateId == value)
					return;
				_itemTemplateId = value;
				if (_itemsSource != null)
					NotifyDataSetChanged();
			}
		}

		private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Cirrious.MvvmCross.Binding.Bindings.Target.MvxBindingThread.Run(NotifyDataSetChanged);
		}

		public override int Count
		{
			get
			{
				if (_itemsSource == null)
					return 0;
				var collection = _itemsSource as ICollection;
				return collection != null ? collection.Count : _itemsSource.Cast<object>().Count();
			}
		}

		public object GetRawItem(int position)
		{
			if (_itemsSource == null || position < 0)
				return null;
			var list = _itemsSource as IList;
			if (list != null)
				return position < list.Count ? list[position] : null;
			return _itemsSource.Cast<object>().Skip(position).FirstOrDefault();
		}

		public override Java.Lang.Object GetItem(int position)
		{
			var item = GetRawItem(position);
			return item as Java.Lang.Object ?? (item == null ? null : new Java.Lang.String(item.ToString()));
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			return GetBindableView(convertView, GetRawItem(position), ItemTemplateId);
		}

		protected virtual View GetBindableView(View convertView, object dataContext, int templateId)
		{
			// With no template this stub reuses or creates a bare TextView and sets it to the
			// item's ToString(), or to "" for a null item. MvvmCross instead inflates the
			// platform's simple_list_item_1 layout for this case.
			if (templateId == 0)
			{
				var text = convertView as TextView ?? new TextView(Context);
				text.Text = dataContext == null ? "" : dataContext.ToString();
				return text;
			}
			var itemView = convertView as MvxListItemView;
			if (itemView != null && itemView.TemplateId == templateId)
			{
				itemView.DataContext = dataContext;
				return itemView;
			}
			return new MvxListItemView(Context, BindingContext, dataContext, templateId);
		}
	}

	/// <summary>One item's view: its template inflated with bindings against the item.</summary>
	public class MvxListItemView : FrameLayout, IMvxBindingContextOwner, IMvxDataConsumer
	{
		public MvxListItemView(Context context, IMvxAndroidBindingContext parentContext, object dataContext, int templateId) : base(context)
		{
			TemplateId = templateId;
			var holder = parentContext is MvxAndroidBindingContext ? ((MvxAndroidBindingContext)parentContext).LayoutInflaterHolder : context;
			var bindingContext = new MvxAndroidBindingContext(context, holder, dataContext);
			BindingContext = bindingContext;
			bindingContext.BindingInflate(templateId, this, true);
		}

		public int TemplateId { get; private set; }

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return BindingContext.DataContext; }
			set { BindingContext.DataContext = value; }
		}
	}

	public class MvxListView : ListView
	{
		public MvxListView(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
		{
		}

		public MvxListView(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
		{
			if (adapter != null)
			{
				adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
				Adapter = adapter;
			}
			base.ItemClick += (sender, e) => ExecuteCommandOnItem(ItemClick, e.Position);
			base.ItemLongClick += (sender, e) => ExecuteCommandOnItem(ItemLongClick, e.Position);
		}

		public new IMvxAdapter Adapter
		{
			get { return base.Adapter as IMvxAdapter; }
			set
			{
				var items = Adapter == null ? null : Adapter.ItemsSource;
				base.Adapter = value;
				if (value != null && items != null && value.ItemsSource == null)
					value.ItemsSource = items;
			}
		}

		[MvxSetToNullAfterBinding]
		public IEnumerable ItemsSource
		{
			get { return Adapter.ItemsSource; }
			set { Adapter.ItemsSource = value; }
		}

		public int ItemTemplateId
		{
			get { return Adapter.ItemTemplateId; }
			set { Adapter.ItemTemplateId = value; }
		}

		public new ICommand ItemClick { get; set; }

		public new ICommand ItemLongClick { get; set; }

		protected virtual void ExecuteCommandOnItem(ICommand command, int position)
		{
			if (command == null)
				return;
			var item = Adapter.GetRawItem(position);
			if (item != null && command.CanExecute(item))
				command.Execute(item);
		}
	}

	public class MvxGridView : GridView
	{
		public MvxGridView(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
		{
		}

		public MvxGridView(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
		{
			if (adapter != null)
			{
				adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
				Adapter = adapter;
			}
			base.ItemClick += (sender, e) => ExecuteCommandOnItem(ItemClick, e.Position);
		}

		public new IMvxAdapter Adapter
		{
			get { return base.Adapter as IMvxAdapter; }
			set
			{
				var items = Adapter == null ? null : Adapter.ItemsSource;
				base.Adapter = value;
				if (value != null && items != null && value.ItemsSource == null)
					value.ItemsSource = items;
			}
		}

		[MvxSetToNullAfterBinding]
		public IEnumerable ItemsSource
		{
			get { return Adapter.ItemsSource; }
			set { Adapter.ItemsSource = value; }
		}

		public int ItemTemplateId
		{
			get { return Adapter.ItemTemplateId; }
			set { Adapter.ItemTemplateId = value; }
		}

		public new ICommand ItemClick { get; set; }

		protected virtual void ExecuteCommandOnItem(ICommand command, int position)
		{
			if (command == null)
				return;
			var item = Adapter.GetRawItem(position);
			if (item != null && command.CanExecute(item))
				command.Execute(item);
		}
	}

	/// <summary>An image view bound by url: a local file path is shown; otherwise the default image path, if any.</summary>
	public class MvxImageView : ImageView
	{
		private string _imageUrl;

		public MvxImageView(Context context) : base(context)
		{
		}

		public MvxImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public string DefaultImagePath { get; set; }

		public string ErrorImagePath { get; set; }

		public string ImageUrl
		{
			get { return _imageUrl; }
			set
			{
				_imageUrl = value;
				// Only an existing local file path is shown; any other url, an http one included,
				// falls back to DefaultImagePath, and ErrorImagePath is stored but never used. In
				// MvvmCross, the image helper behind MvxImageView fetches remote urls and shows
				// the error image when loading fails.
				var path = !string.IsNullOrEmpty(value) && System.IO.File.Exists(value) ? value : DefaultImagePath;
				if (!string.IsNullOrEmpty(path))
					SetImageURI(Android.Net.Uri.FromFile(new Java.IO.File(path)));
			}
		}
	}

	/// <summary>Reads the Mvx attributes of a layout element by local name, whatever namespace prefix the layout gives them.</summary>
	public static class MvxAttributeHelpers
	{
		/// <summary>
		/// The stub matches an attribute by its local name under any namespace prefix and hands
		/// back its raw text, which ReadTemplateId and the other readers pass to
		/// ResourceIdManager.Resolve. MvvmCross reads these attributes through the app's declared
		/// styleable attribute ids instead.
		/// </summary>
		public static string ReadAttribute(IAttributeSet attrs, string name)
		{
			if (attrs == null)
				return null;
			for (int i = 0; i < attrs.AttributeCount; i++)
			{
				var attributeName = attrs.GetAttributeName(i);
				if (attributeName == name || attributeName.EndsWith(":" + name))
					return attrs.GetAttributeValue(i);
			}
			return null;
		}

		public static int ReadTemplateId(Context context, IAttributeSet attrs)
		{
			return ResourceIdManager.Resolve(ReadAttribute(attrs, "MvxTemplate"));
		}

		public static int ReadListItemTemplateId(Context context, IAttributeSet attrs)
		{
			return ResourceIdManager.Resolve(ReadAttribute(attrs, "MvxItemTemplate"));
		}

		public static int ReadDropDownListItemTemplateId(Context context, IAttributeSet attrs)
		{
			return ResourceIdManager.Resolve(ReadAttribute(attrs, "MvxDropDownItemTemplate"));
		}
	}
}
