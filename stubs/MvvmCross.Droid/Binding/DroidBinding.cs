// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Binding.Droid): layout inflation that applies local:MvxBind / local:MvxLang, the Android binding context, the target-binding base and the default Android targets. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Bindings.Target;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Localization;

namespace Cirrious.MvvmCross.Binding.Droid.BindingContext
{
	public interface IMvxAndroidBindingContext : IMvxBindingContext
	{
		View BindingInflate(int resourceId, ViewGroup viewGroup);
		View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
	}

	/// <summary>
	/// Inflates layouts through a copy of the owner's inflater whose factory reads each view's MvxBind and MvxLang attributes
	/// and binds the view to this context. While a layout inflates, this context is Current (MvxAdapter(Context) takes it).
	/// </summary>
	public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
	{
		[ThreadStatic] private static Stack<MvxAndroidBindingContext> _inflating;
		private readonly Context _droidContext;
		private readonly object _layoutInflaterHolder;

		public MvxAndroidBindingContext(Context droidContext, object layoutInflaterHolder, object source = null) : base(source)
		{
			_droidContext = droidContext;
			_layoutInflaterHolder = layoutInflaterHolder;
		}

		public static MvxAndroidBindingContext Current
		{
			get { return _inflating == null || _inflating.Count == 0 ? null : _inflating.Peek(); }
		}

		public Context DroidContext
		{
			get { return _droidContext; }
		}

		public object LayoutInflaterHolder
		{
			get { return _layoutInflaterHolder; }
		}

		public View BindingInflate(int resourceId, ViewGroup viewGroup)
		{
			return BindingInflate(resourceId, viewGroup, viewGroup != null);
		}

		public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
		{
			var stack = _inflating ?? (_inflating = new Stack<MvxAndroidBindingContext>());
			stack.Push(this);
			try
			{
				var inflater = LayoutInflater.From(_droidContext).CloneInContext(_droidContext);
				inflater.Factory2 = null;
				inflater.Factory = new MvxBindingLayoutInflaterFactory(this, inflater);
				return inflater.Inflate(resourceId, viewGroup, attachToRoot);
			}
			finally
			{
				stack.Pop();
			}
		}
	}

	public static class MvxAndroidBindingContextOwnerExtensions
	{
		/// <summary>Inflates a layout with bindings in the owner's Android binding context (activities, fragments, item views).</summary>
		public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
		{
			var context = owner.BindingContext as IMvxAndroidBindingContext;
			if (context == null)
				throw new InvalidOperationException("BindingInflate needs an Android binding context on " + owner.GetType().Name + " (a fragment gets it when its view is created)");
			return context.BindingInflate(resourceId, viewGroup);
		}
	}

	/// <summary>Makes each view of the layout as the inflater would, then binds it from its attributes.</summary>
	public class MvxBindingLayoutInflaterFactory : Java.Lang.Object, LayoutInflater.IFactory
	{
		private readonly MvxAndroidBindingContext _context;
		private readonly LayoutInflater _inflater;

		public MvxBindingLayoutInflaterFactory(MvxAndroidBindingContext context, LayoutInflater inflater)
		{
			_context = context;
			_inflater = inflater;
		}

		public View OnCreateView(string name, Context context, IAttributeSet attrs)
		{
			if (LayoutInflater.ResolveViewType(name) == null)
				return null;
			var view = _inflater.CreateView(name, null, attrs);
			Bind(view, attrs);
			return view;
		}

		private void Bind(View view, IAttributeSet attrs)
		{
			var descriptions = new List<MvxBindingDescription>();
			var bind = MvxAttributeHelpers.ReadAttribute(attrs, "MvxBind");
			if (bind != null)
				descriptions.AddRange(MvxBindingDescriptionParser.Parse(bind));
			var lang = MvxAttributeHelpers.ReadAttribute(attrs, "MvxLang");
			if (lang != null)
				descriptions.AddRange(MvxBindingDescriptionParser.Parse(lang).Select(d => new MvxBindingDescription
				{
					TargetName = d.TargetName,
					SourcePath = "TextSource",
					Converter = new MvxLanguageConverter(),
					ConverterParameter = d.SourcePath,
					Mode = MvxBindingMode.OneWay
				}));
			if (descriptions.Count > 0)
				_context.Bind(view, descriptions);
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Droid
{
	/// <summary>MvxLang's converter: the IMvxLanguageBinder at TextSource gives the text of the key in the parameter.</summary>
	public class MvxLanguageConverter : IMvxValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var binder = value as IMvxLanguageBinder;
			var key = parameter == null ? null : parameter.ToString();
			return binder == null ? key : binder.GetText(key);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException("MvxLang bindings are one-way");
		}
	}

	/// <summary>
	/// The Android targets registered before the app's (FillTargetFactories): Text (two-way on EditText), Checked, Progress
	/// (two-way), Visible/Hidden/Visibility (bool or ViewStates), BackgroundColor and TextColor (native colours). Other names
	/// fall back to a writable property or an event that runs the bound command (Click, ItemClick).
	/// </summary>
	public static class MvxAndroidDefaultBindings
	{
		public static void Register(MvxTargetBindingFactoryRegistry registry)
		{
			registry.RegisterDefaultBindingFactory<TextView>("Text", view => new MvxDelegateTargetBinding<TextView, string>(view, (v, text) => v.Text = text));
			registry.RegisterDefaultBindingFactory<EditText>("Text", view =>
			{
				EventHandler<Android.Text.AfterTextChangedEventArgs> handler = null;
				return new MvxDelegateTargetBinding<EditText, string>(view, (v, text) =>
				{
					if ((v.Text ?? "") != (text ?? ""))
						v.Text = text;
				}, MvxBindingMode.TwoWay).WithChanges(
					changed => view.AfterTextChanged += handler = (s, e) => changed(view.Text),
					changed => view.AfterTextChanged -= handler);
			});
			registry.RegisterDefaultBindingFactory<CompoundButton>("Checked", view =>
			{
				EventHandler<CompoundButton.CheckedChangeEventArgs> handler = null;
				return new MvxDelegateTargetBinding<CompoundButton, bool>(view, (v, value) => v.Checked = value, MvxBindingMode.TwoWay).WithChanges(
					changed => view.CheckedChange += handler = (s, e) => changed(e.IsChecked),
					changed => view.CheckedChange -= handler);
			});
			registry.RegisterDefaultBindingFactory<SeekBar>("Progress", view =>
			{
				EventHandler<SeekBar.ProgressChangedEventArgs> handler = null;
				return new MvxDelegateTargetBinding<SeekBar, int>(view, (v, value) => v.Progress = value, MvxBindingMode.TwoWay).WithChanges(
					changed => view.ProgressChanged += handler = (s, e) =>
					{
						if (e.FromUser)
							changed(e.Progress);
					},
					changed => view.ProgressChanged -= handler);
			});
			registry.RegisterDefaultBindingFactory<View>("Visible", view => new MvxDelegateTargetBinding<View, bool>(view, (v, value) => v.Visibility = value ? ViewStates.Visible : ViewStates.Gone));
			registry.RegisterDefaultBindingFactory<View>("Hidden", view => new MvxDelegateTargetBinding<View, bool>(view, (v, value) => v.Visibility = value ? ViewStates.Gone : ViewStates.Visible));
			registry.RegisterDefaultBindingFactory<View>("Visibility", view => new MvxDelegateTargetBinding<View, object>(view, (v, value) =>
				v.Visibility = value is ViewStates ? (ViewStates)value : value is bool && !(bool)value || value == null ? ViewStates.Gone : ViewStates.Visible));
			registry.RegisterDefaultBindingFactory<View>("BackgroundColor", view => new MvxDelegateTargetBinding<View, Color>(view, (v, color) => v.SetBackgroundColor(color)));
			registry.RegisterDefaultBindingFactory<TextView>("TextColor", view => new MvxDelegateTargetBinding<TextView, Color>(view, (v, color) => v.SetTextColor(color)));
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Droid.Target
{
	/// <summary>Base of the app's custom targets: the value is converted to TargetType and applied on the UI thread by SetValueImpl.</summary>
	public abstract class MvxAndroidTargetBinding : MvxConvertingTargetBinding
	{
		protected MvxAndroidTargetBinding(object target) : base(target)
		{
		}
	}
}
