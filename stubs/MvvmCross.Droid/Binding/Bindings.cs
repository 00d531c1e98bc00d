// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Binding): target bindings, their factory registry, source paths observed through INotifyPropertyChanged, and the binding that joins them. Own code written from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.Bindings.Source;
using Cirrious.MvvmCross.Binding.Bindings.Target;

namespace Cirrious.MvvmCross.Binding
{
	public enum MvxBindingMode
	{
		Default,
		TwoWay,
		OneWay,
		OneTime,
		OneWayToSource
	}

	/// <summary>What one binding joins: the target property name, the source path and how values pass between them.</summary>
	public class MvxBindingDescription
	{
		public string TargetName { get; set; }
		public string SourcePath { get; set; }
		public IMvxValueConverter Converter { get; set; }
		public object ConverterParameter { get; set; }
		public object FallbackValue { get; set; }
		public MvxBindingMode Mode { get; set; }
	}

	/// <summary>Brings a value to the type a target wants: null to the type's default, strings, enums and numbers by conversion.</summary>
	public static class MvxValueTypeConverter
	{
		public static object ConvertTo(object value, Type type)
		{
			if (type == null || type == typeof(object))
				return value;
			var underlying = Nullable.GetUnderlyingType(type);
			if (value == null)
				return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;
			var target = underlying ?? type;
			// A float shows with 7 significant digits, as Mono's float.ToString() gave it (37.2, not 37.199997).
			if (target == typeof(string) && value is float f)
				return f.ToString("G7", CultureInfo.CurrentCulture);
			if (target == typeof(string))
				return Convert.ToString(value, CultureInfo.CurrentCulture);
			try
			{
				if (target.IsEnum)
					return value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, value);
				if (target == typeof(bool) && !(value is IConvertible))
					return true;
				if (value is IConvertible)
					return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
				// As MvvmCross's MakeSafeValue: a value it can't convert goes on as it is (a custom target binding takes an MvxColor for a Color).
				return value;
			}
			catch (Exception e)
			{
				Mvx.Trace("Binding: cannot convert {0} to {1}: {2}", value, target.Name, e.Message);
			}
			return target.IsValueType ? Activator.CreateInstance(target) : null;
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Attributes
{
	/// <summary>A bound property so marked is set to null when the bindings are cleared.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class MvxSetToNullAfterBindingAttribute : Attribute
	{
	}
}

namespace Cirrious.MvvmCross.Binding.Bindings.Target
{
	public class MvxTargetChangedEventArgs : EventArgs
	{
		public MvxTargetChangedEventArgs(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }
	}

	public interface IMvxTargetBinding : IDisposable
	{
		Type TargetType { get; }
		MvxBindingMode DefaultMode { get; }
		void SetValue(object value);
		event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
	}

	public abstract class MvxTargetBinding : IMvxTargetBinding
	{
		protected MvxTargetBinding(object target)
		{
			Target = target;
		}

		protected object Target { get; private set; }

		public abstract Type TargetType { get; }

		public virtual MvxBindingMode DefaultMode
		{
			get { return MvxBindingMode.OneWay; }
		}

		public abstract void SetValue(object value);

		public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

		protected void FireValueChanged(object newValue)
		{
			var handler = ValueChanged;
			if (handler != null)
				handler(this, new MvxTargetChangedEventArgs(newValue));
		}

		/// <summary>
		/// Unlike MvvmCross, whose MvxBinding base also has a finalizer that calls Dispose(false)
		/// and whose Dispose() suppresses that finalizer, this stub has no finalizer, so
		/// Dispose(bool) runs only when Dispose() is called.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool isDisposing)
		{
		}
	}

	/// <summary>Converts the value to TargetType and applies it on the UI thread through SetValueImpl.</summary>
	public abstract class MvxConvertingTargetBinding : MvxTargetBinding
	{
		protected MvxConvertingTargetBinding(object target) : base(target)
		{
		}

		protected bool IsUpdatingTarget { get; private set; }

		public override void SetValue(object value)
		{
			var target = Target;
			if (target == null)
				return;
			var converted = MvxValueTypeConverter.ConvertTo(value, TargetType);
			MvxBindingThread.Run(() =>
			{
				IsUpdatingTarget = true;
				try
				{
					SetValueImpl(target, converted);
				}
				finally
				{
					IsUpdatingTarget = false;
				}
			});
		}

		protected abstract void SetValueImpl(object target, object value);
	}

	/// <summary>A public property of the target, found by reflection on its runtime type.</summary>
	public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
	{
		private readonly PropertyInfo _property;

		public MvxPropertyInfoTargetBinding(object target, PropertyInfo property) : base(target)
		{
			_property = property;
		}

		public override Type TargetType
		{
			get { return _property.PropertyType; }
		}

		protected override void SetValueImpl(object target, object value)
		{
			_property.SetValue(target, value);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && Target != null && _property.CanWrite && _property.GetCustomAttribute<Cirrious.MvvmCross.Binding.Attributes.MvxSetToNullAfterBindingAttribute>() != null)
				_property.SetValue(Target, null);
		}

		public static PropertyInfo FindProperty(Type type, string name)
		{
			var flags = BindingFlags.Public | BindingFlags.Instance;
			PropertyInfo found = null;
			for (var t = type; t != null && found == null; t = t.BaseType)
			{
				found = t.GetProperty(name, flags | BindingFlags.DeclaredOnly)
					?? t.GetProperties(flags | BindingFlags.DeclaredOnly).FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
				if (found != null && !found.CanWrite)
					found = null;
			}
			return found;
		}
	}

	/// <summary>A target event (Click, ItemClick...) that runs the bound ICommand when raised.</summary>
	public class MvxEventCommandTargetBinding : MvxTargetBinding
	{
		private readonly EventInfo _event;
		private readonly Delegate _handler;
		private readonly Func<object, object, object> _parameter;
		private ICommand _command;

		public MvxEventCommandTargetBinding(object target, EventInfo eventInfo, Func<object, object, object> parameter = null) : base(target)
		{
			_event = eventInfo;
			_parameter = parameter;
			var invoke = eventInfo.EventHandlerType.GetMethod("Invoke");
			var parameters = invoke.GetParameters().Select(p => System.Linq.Expressions.Expression.Parameter(p.ParameterType, p.Name)).ToArray();
			var call = System.Linq.Expressions.Expression.Call(System.Linq.Expressions.Expression.Constant(this),
				typeof(MvxEventCommandTargetBinding).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance),
				System.Linq.Expressions.Expression.Convert(parameters[0], typeof(object)),
				System.Linq.Expressions.Expression.Convert(parameters[1], typeof(object)));
			_handler = System.Linq.Expressions.Expression.Lambda(eventInfo.EventHandlerType, call, parameters).Compile();
			_event.AddEventHandler(target, _handler);
		}

		public override Type TargetType
		{
			get { return typeof(ICommand); }
		}

		public override void SetValue(object value)
		{
			_command = value as ICommand;
		}

		private void OnEvent(object sender, object args)
		{
			var command = _command;
			if (command == null)
				return;
			var parameter = _parameter == null ? null : _parameter(sender, args);
			if (command.CanExecute(parameter))
				command.Execute(parameter);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && Target != null)
				_event.RemoveEventHandler(Target, _handler);
		}
	}

	/// <summary>Applies a value through a delegate; two-way when the creator raises changes through Changed.</summary>
	public class MvxDelegateTargetBinding<TTarget, TValue> : MvxConvertingTargetBinding where TTarget : class
	{
		private readonly Action<TTarget, TValue> _apply;
		private readonly MvxBindingMode _mode;
		private Action _detach;

		public MvxDelegateTargetBinding(TTarget target, Action<TTarget, TValue> apply, MvxBindingMode mode = MvxBindingMode.OneWay) : base(target)
		{
			_apply = apply;
			_mode = mode;
		}

		/// <summary>Hooks a target event that reports the new value; the returned binding is two-way.</summary>
		public MvxDelegateTargetBinding<TTarget, TValue> WithChanges(Action<Action<TValue>> subscribe, Action<Action<TValue>> unsubscribe)
		{
			Action<TValue> changed = v =>
			{
				if (!IsUpdatingTarget)
					FireValueChanged(v);
			};
			subscribe(changed);
			_detach = () => unsubscribe(changed);
			return this;
		}

		public override Type TargetType
		{
			get { return typeof(TValue); }
		}

		public override MvxBindingMode DefaultMode
		{
			get { return _mode; }
		}

		protected override void SetValueImpl(object target, object value)
		{
			_apply((TTarget)target, (TValue)value);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && _detach != null)
			{
				_detach();
				_detach = null;
			}
		}
	}

	/// <summary>Runs binding work on the UI thread (inline when no dispatcher is set or when already there).</summary>
	public static class MvxBindingThread
	{
		public static void Run(Action action)
		{
			var dispatcher = MvxMainThreadDispatcher.Instance;
			if (dispatcher != null)
				dispatcher.RequestMainThreadAction(action);
			else
				action();
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Bindings.Target.Construction
{
	public interface IMvxTargetBindingFactoryRegistry
	{
		void RegisterCustomBindingFactory<TView>(string customName, Func<TView, IMvxTargetBinding> creator) where TView : class;
		bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding);
	}

	/// <summary>
	/// Factories by (view type, name), looked up along the target's base types; a name without a factory falls back to a
	/// target event (runs the bound command) or a writable property. Defaults never replace a custom entry.
	/// </summary>
	public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
	{
		private readonly Dictionary<string, Func<object, IMvxTargetBinding>> _factories = new Dictionary<string, Func<object, IMvxTargetBinding>>(StringComparer.OrdinalIgnoreCase);

		private static string Key(Type type, string name)
		{
			return type.FullName + "|" + name;
		}

		public void RegisterCustomBindingFactory<TView>(string customName, Func<TView, IMvxTargetBinding> creator) where TView : class
		{
			_factories[Key(typeof(TView), customName)] = view => creator((TView)view);
		}

		public void RegisterDefaultBindingFactory<TView>(string name, Func<TView, IMvxTargetBinding> creator) where TView : class
		{
			var key = Key(typeof(TView), name);
			if (!_factories.ContainsKey(key))
				_factories[key] = view => creator((TView)view);
		}

		public bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding)
		{
			binding = null;
			if (target == null || string.IsNullOrEmpty(targetName))
				return false;
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				Func<object, IMvxTargetBinding> factory;
				if (_factories.TryGetValue(Key(type, targetName), out factory))
				{
					binding = factory(target);
					return binding != null;
				}
			}
			var property = MvxPropertyInfoTargetBinding.FindProperty(target.GetType(), targetName);
			// An ICommand property wins over an event of the same name unless the event is declared on a more derived type
			// (MvxListView.ItemClick hides AdapterView's ItemClick event, and subclasses run it their own way).
			var sameEvent = target.GetType().GetEvent(targetName);
			if (property != null && !(property.PropertyType == typeof(ICommand) && sameEvent != null && !property.DeclaringType.IsSubclassOf(sameEvent.DeclaringType)))
			{
				binding = new MvxPropertyInfoTargetBinding(target, property);
				return true;
			}
			var eventInfo = target.GetType().GetEvent(targetName, BindingFlags.Public | BindingFlags.Instance);
			if (eventInfo != null && eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters().Length == 2)
			{
				binding = new MvxEventCommandTargetBinding(target, eventInfo, ItemParameter);
				return true;
			}
			Mvx.Warning("Binding: no target '{0}' on {1}", targetName, target.GetType().Name);
			return false;
		}

		/// <summary>Item events carry a Position; the command then gets the adapter's item at that position.</summary>
		private static object ItemParameter(object sender, object args)
		{
			var positionProperty = args == null ? null : args.GetType().GetProperty("Position");
			if (positionProperty == null)
				return null;
			var position = (int)positionProperty.GetValue(args);
			object adapterValue = null;
			for (var type = sender.GetType(); type != null && adapterValue == null; type = type.BaseType)
			{
				var adapter = type.GetProperty("Adapter", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (adapter != null)
					adapterValue = adapter.GetValue(sender);
			}
			var raw = adapterValue == null ? null : adapterValue.GetType().GetMethod("GetRawItem", new[] { typeof(int) });
			return raw == null ? (object)position : raw.Invoke(adapterValue, new object[] { position });
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Bindings.Source
{
	/// <summary>
	/// A dotted path ("A.B.C", with [index] parts) read against the runtime types of the objects on it. Every object on
	/// the path is observed through INotifyPropertyChanged / INotifyCollectionChanged; a change anywhere re-reads the path.
	/// </summary>
	public class MvxSourcePath : IDisposable
	{
		private readonly object _root;
		private readonly string[] _parts;
		private readonly List<Action> _unsubscribe = new List<Action>();
		private object _leafOwner;
		private string _leafPart;
		private bool _resolved;

		public MvxSourcePath(object root, string path)
		{
			_root = root;
			_parts = Split(path);
			Rebuild();
		}

		public event EventHandler Changed;

		private static string[] Split(string path)
		{
			var parts = new List<string>();
			if (string.IsNullOrWhiteSpace(path) || path.Trim() == ".")
				return parts.ToArray();
			foreach (var dotted in path.Trim().Split('.'))
			{
				var rest = dotted.Trim();
				while (rest.Length > 0)
				{
					var open = rest.IndexOf('[');
					if (open < 0)
					{
						parts.Add(rest);
						break;
					}
					if (open > 0)
						parts.Add(rest.Substring(0, open));
					var close = rest.IndexOf(']', open);
					parts.Add(rest.Substring(open, close - open + 1));
					rest = rest.Substring(close + 1);
				}
			}
			return parts.ToArray();
		}

		private void Rebuild()
		{
			Unsubscribe();
			_resolved = false;
			var current = _root;
			if (_parts.Length == 0)
			{
				_resolved = current != null || _root == null;
				return;
			}
			for (int i = 0; i < _parts.Length; i++)
			{
				if (current == null)
					return;
				Observe(current, _parts[i]);
				if (i == _parts.Length - 1)
				{
					_leafOwner = current;
					_leafPart = _parts[i];
					_resolved = true;
					return;
				}
				object next;
				if (!TryRead(current, _parts[i], out next))
					return;
				current = next;
			}
		}

		private void Observe(object source, string part)
		{
			var npc = source as INotifyPropertyChanged;
			if (npc != null)
			{
				var name = part.StartsWith("[") ? "Item[]" : part;
				PropertyChangedEventHandler handler = (s, e) =>
				{
					if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || (name == "Item[]" && e.PropertyName == "Item"))
						OnChanged();
				};
				npc.PropertyChanged += handler;
				_unsubscribe.Add(() => npc.PropertyChanged -= handler);
			}
			var ncc = source as System.Collections.Specialized.INotifyCollectionChanged;
			if (ncc != null && part.StartsWith("["))
			{
				System.Collections.Specialized.NotifyCollectionChangedEventHandler handler = (s, e) => OnChanged();
				ncc.CollectionChanged += handler;
				_unsubscribe.Add(() => ncc.CollectionChanged -= handler);
			}
		}

		private void OnChanged()
		{
			Rebuild();
			var handler = Changed;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private static bool TryRead(object source, string part, out object value)
		{
			value = null;
			if (part.StartsWith("["))
			{
				var key = part.Substring(1, part.Length - 2).Trim().Trim('\'', '"');
				int index;
				var list = source as IList;
				if (list != null && int.TryParse(key, out index))
				{
					if (index < 0 || index >= list.Count)
						return false;
					value = list[index];
					return true;
				}
				var dictionary = source as IDictionary;
				if (dictionary != null)
				{
					if (!dictionary.Contains(key))
						return false;
					value = dictionary[key];
					return true;
				}
				return false;
			}
			var property = Property(source.GetType(), part);
			if (property == null || !property.CanRead)
			{
				Mvx.Warning("Binding: no source property '{0}' on {1}", part, source.GetType().Name);
				return false;
			}
			value = property.GetValue(source);
			return true;
		}

		/// <summary>The most derived public property of that name (a property hidden with 'new' is not ambiguous).</summary>
		private static PropertyInfo Property(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (property != null && property.GetIndexParameters().Length == 0)
					return property;
			}
			return null;
		}

		public bool TryGetValue(out object value)
		{
			value = null;
			if (!_resolved)
				return false;
			if (_parts.Length == 0)
			{
				value = _root;
				return true;
			}
			return TryRead(_leafOwner, _leafPart, out value);
		}

		public Type SourceType
		{
			get
			{
				if (!_resolved || _leafOwner == null || _leafPart.StartsWith("["))
					return typeof(object);
				var property = Property(_leafOwner.GetType(), _leafPart);
				return property == null ? typeof(object) : property.PropertyType;
			}
		}

		public void SetValue(object value)
		{
			if (!_resolved || _leafOwner == null)
				return;
			if (_leafPart.StartsWith("["))
			{
				var list = _leafOwner as IList;
				int index;
				if (list != null && int.TryParse(_leafPart.Trim('[', ']'), out index))
					list[index] = value;
				return;
			}
			var property = Property(_leafOwner.GetType(), _leafPart);
			if (property != null && property.CanWrite)
				property.SetValue(_leafOwner, Cirrious.MvvmCross.Binding.MvxValueTypeConverter.ConvertTo(value, property.PropertyType));
		}

		private void Unsubscribe()
		{
			foreach (var action in _unsubscribe)
				action();
			_unsubscribe.Clear();
			_leafOwner = null;
			_leafPart = null;
		}

		public void Dispose()
		{
			Unsubscribe();
			Changed = null;
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Bindings
{
	/// <summary>One target joined to one source path: source changes are converted and set on the target, target changes (two-way) go back.</summary>
	public class MvxFullBinding : IDisposable
	{
		private readonly MvxBindingDescription _description;
		private readonly IMvxTargetBinding _target;
		private readonly MvxBindingMode _mode;
		private MvxSourcePath _source;
		private bool _updatingSource;

		public MvxFullBinding(MvxBindingDescription description, IMvxTargetBinding target)
		{
			_description = description;
			_target = target;
			_mode = description.Mode == MvxBindingMode.Default ? target.DefaultMode : description.Mode;
			if (_mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.OneWayToSource)
				_target.ValueChanged += OnTargetChanged;
		}

		public void SetDataContext(object dataContext)
		{
			if (_source != null)
				_source.Dispose();
			_source = new MvxSourcePath(dataContext, _description.SourcePath);
			if (_mode == MvxBindingMode.OneWay || _mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.Default)
				_source.Changed += (s, e) => UpdateTarget();
			if (_mode != MvxBindingMode.OneWayToSource)
				UpdateTarget();
		}

		private void UpdateTarget()
		{
			if (_updatingSource || _source == null)
				return;
			object value;
			try
			{
				if (!_source.TryGetValue(out value))
					value = _description.FallbackValue;
				else if (_description.Converter != null)
					value = _description.Converter.Convert(value, _target.TargetType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				Mvx.Warning("Binding: reading {0} failed: {1}", _description.SourcePath, (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
				value = _description.FallbackValue;
			}
			try
			{
				_target.SetValue(value);
			}
			catch (Exception e)
			{
				Mvx.Error("Binding: setting {0} from {1} failed: {2}", _description.TargetName, _description.SourcePath, e.ToString());
			}
		}

		private void OnTargetChanged(object sender, MvxTargetChangedEventArgs args)
		{
			if (_source == null)
				return;
			var value = args.Value;
			if (_description.Converter != null)
				value = _description.Converter.ConvertBack(value, _source.SourceType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
			_updatingSource = true;
			try
			{
				_source.SetValue(value);
			}
			finally
			{
				_updatingSource = false;
			}
		}

		public void Dispose()
		{
			_target.ValueChanged -= OnTargetChanged;
			if (_source != null)
				_source.Dispose();
			_source = null;
			_target.Dispose();
		}
	}
}
