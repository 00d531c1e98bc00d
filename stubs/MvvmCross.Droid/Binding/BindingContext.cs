// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Binding.BindingContext): binding contexts, the MvxBind text parser and the fluent CreateBindingSet API. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.Bindings;
using Cirrious.MvvmCross.Binding.Bindings.Target;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;

namespace Cirrious.MvvmCross.Binding.BindingContext
{
	public interface IMvxDataConsumer
	{
		object DataContext { get; set; }
	}

	public interface IMvxBindingContext : IMvxDataConsumer
	{
		void RegisterBinding(object target, IDisposable binding);
		void ClearBindings(object target);
		void ClearAllBindings();
	}

	public interface IMvxBindingContextOwner
	{
		IMvxBindingContext BindingContext { get; set; }
	}

	/// <summary>Holds a DataContext and the bindings made against it; a new DataContext is passed to every binding.</summary>
	public class MvxBindingContext : IMvxBindingContext
	{
		private readonly List<KeyValuePair<object, IDisposable>> _bindings = new List<KeyValuePair<object, IDisposable>>();
		private object _dataContext;

		public MvxBindingContext(object dataContext = null)
		{
			_dataContext = dataContext;
		}

		/// <summary>
		/// Unlike MvvmCross's binding context, which also has a DataContextChanged event and
		/// DelayBind, this stub has neither, and a new value reaches only the registered bindings
		/// that are MvxFullBinding.
		/// </summary>
		public object DataContext
		{
			get { return _dataContext; }
			set
			{
				_dataContext = value;
				foreach (var pair in _bindings.ToList())
				{
					var binding = pair.Value as MvxFullBinding;
					if (binding != null)
						binding.SetDataContext(value);
				}
			}
		}

		public void RegisterBinding(object target, IDisposable binding)
		{
			_bindings.Add(new KeyValuePair<object, IDisposable>(target, binding));
		}

		/// <summary>Binds one target from its descriptions (MvxBind text or fluent) to this context's DataContext.</summary>
		public void Bind(object target, IEnumerable<MvxBindingDescription> descriptions)
		{
			IMvxTargetBindingFactoryRegistry registry;
			if (!Mvx.TryResolve(out registry))
			{
				Mvx.Warning("Binding: no target binding registry; was the setup run?");
				return;
			}
			foreach (var description in descriptions)
			{
				IMvxTargetBinding targetBinding;
				if (!registry.TryCreateBinding(target, description.TargetName, out targetBinding))
					continue;
				var binding = new MvxFullBinding(description, targetBinding);
				RegisterBinding(target, binding);
				binding.SetDataContext(_dataContext);
			}
		}

		public void ClearBindings(object target)
		{
			foreach (var pair in _bindings.Where(p => ReferenceEquals(p.Key, target)).ToList())
			{
				_bindings.Remove(pair);
				pair.Value.Dispose();
			}
		}

		public virtual void ClearAllBindings()
		{
			var all = _bindings.ToList();
			_bindings.Clear();
			foreach (var pair in all)
				pair.Value.Dispose();
		}
	}

	/// <summary>
	/// Reads MvxBind text: "Target Path[, Converter=Name][, ConverterParameter=Value][, FallbackValue=Value][, Mode=TwoWay]"
	/// clauses separated by ';'. Values may be quoted with ' or ".
	/// </summary>
	public static class MvxBindingDescriptionParser
	{
		public static IEnumerable<MvxBindingDescription> Parse(string text)
		{
			var result = new List<MvxBindingDescription>();
			if (string.IsNullOrWhiteSpace(text))
				return result;
			foreach (var clause in SplitTopLevel(text, ';'))
			{
				var trimmed = clause.Trim();
				if (trimmed.Length == 0)
					continue;
				var space = trimmed.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
				var description = new MvxBindingDescription { TargetName = space < 0 ? trimmed : trimmed.Substring(0, space), SourcePath = "" };
				var rest = space < 0 ? "" : trimmed.Substring(space + 1);
				var first = true;
				foreach (var item in SplitTopLevel(rest, ','))
				{
					var part = item.Trim();
					var equals = IndexOfTopLevel(part, '=');
					if (equals < 0)
					{
						if (first)
							description.SourcePath = Unquote(part);
					}
					else
						Apply(description, part.Substring(0, equals).Trim(), Unquote(part.Substring(equals + 1).Trim()));
					first = false;
				}
				result.Add(description);
			}
			return result;
		}

		private static void Apply(MvxBindingDescription description, string key, string value)
		{
			switch (key.ToLowerInvariant())
			{
				case "path":
					description.SourcePath = value;
					break;
				case "converter":
					description.Converter = MvxConverterNames.Find(value);
					break;
				case "converterparameter":
					description.ConverterParameter = value;
					break;
				case "fallbackvalue":
					description.FallbackValue = value;
					break;
				case "mode":
					MvxBindingMode mode;
					if (Enum.TryParse(value, true, out mode))
						description.Mode = mode;
					break;
				default:
					Mvx.Warning("Binding: unknown key '{0}' in MvxBind", key);
					break;
			}
		}

		private static string Unquote(string value)
		{
			if (value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0])
				return value.Substring(1, value.Length - 2);
			return value;
		}

		private static int IndexOfTopLevel(string text, char separator)
		{
			char quote = '\0';
			for (int i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (quote != '\0')
				{
					if (c == quote)
						quote = '\0';
				}
				else if (c == '\'' || c == '"')
					quote = c;
				else if (c == separator)
					return i;
			}
			return -1;
		}

		private static IEnumerable<string> SplitTopLevel(string text, char separator)
		{
			var parts = new List<string>();
			var rest = text;
			int index;
			while ((index = IndexOfTopLevel(rest, separator)) >= 0)
			{
				parts.Add(rest.Substring(0, index));
				rest = rest.Substring(index + 1);
			}
			parts.Add(rest);
			return parts;
		}
	}

	/// <summary>Converters by name, from the binding singleton's lookup.</summary>
	public static class MvxConverterNames
	{
		public static IMvxValueConverter Find(string name)
		{
			var cache = MvxSingleton<IMvxBindingSingletonCache>.Instance;
			var converter = cache == null ? null : cache.ValueConverterLookup.Find(name);
			if (converter == null)
				Mvx.Warning("Binding: no value converter named '{0}'", name);
			return converter;
		}
	}

	public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
	{
		internal readonly MvxBindingDescription Description = new MvxBindingDescription { SourcePath = "" };

		internal MvxFluentBindingDescription(TTarget target)
		{
			Target = target;
		}

		internal TTarget Target { get; private set; }

		public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
		{
			Description.TargetName = targetPropertyName;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
		{
			Description.TargetName = MvxPropertyPath.Of(targetPropertyPath);
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath)
		{
			Description.SourcePath = sourcePropertyPath;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourcePropertyPath)
		{
			Description.SourcePath = MvxPropertyPath.Of(sourcePropertyPath);
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
		{
			return WithConversion(MvxConverterNames.Find(converterName), converterParameter);
		}

		public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
		{
			Description.Converter = converter;
			Description.ConverterParameter = converterParameter;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> WithFallback(object fallback)
		{
			Description.FallbackValue = fallback;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
		{
			Description.Mode = mode;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> OneWay()
		{
			return Mode(MvxBindingMode.OneWay);
		}

		public MvxFluentBindingDescription<TTarget, TSource> TwoWay()
		{
			return Mode(MvxBindingMode.TwoWay);
		}

		public MvxFluentBindingDescription<TTarget, TSource> OneTime()
		{
			return Mode(MvxBindingMode.OneTime);
		}
	}

	public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> where TOwningTarget : class, IMvxBindingContextOwner
	{
		private readonly TOwningTarget _owner;
		private readonly List<Action<MvxBindingContext>> _applies = new List<Action<MvxBindingContext>>();

		public MvxFluentBindingDescriptionSet(TOwningTarget owner)
		{
			_owner = owner;
		}

		public MvxFluentBindingDescription<TOwningTarget, TSource> Bind()
		{
			return Bind(_owner);
		}

		public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
		{
			var description = new MvxFluentBindingDescription<TTarget, TSource>(target);
			_applies.Add(context => context.Bind(description.Target, new[] { description.Description }));
			return description;
		}

		public void Apply()
		{
			var context = _owner.BindingContext as MvxBindingContext;
			if (context == null)
			{
				Mvx.Warning("Binding: {0} has no binding context to apply a binding set to", _owner.GetType().Name);
				return;
			}
			foreach (var apply in _applies)
				apply(context);
			_applies.Clear();
		}
	}

	public static class MvxBindingContextOwnerExtensions
	{
		public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target) where TTarget : class, IMvxBindingContextOwner
		{
			return new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);
		}

		public static void ClearAllBindings(this IMvxBindingContextOwner owner)
		{
			if (owner.BindingContext != null)
				owner.BindingContext.ClearAllBindings();
		}
	}

	/// <summary>Dotted member path of a lambda such as vm => vm.AutoFormModel.Comment.</summary>
	public static class MvxPropertyPath
	{
		public static string Of(LambdaExpression expression)
		{
			var names = new List<string>();
			var body = expression.Body;
			while (true)
			{
				var unary = body as UnaryExpression;
				if (unary != null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
				{
					body = unary.Operand;
					continue;
				}
				var member = body as MemberExpression;
				if (member != null)
				{
					names.Insert(0, member.Member.Name);
					body = member.Expression;
					continue;
				}
				var call = body as MethodCallExpression;
				if (call != null && call.Method.Name == "get_Item" && call.Arguments.Count == 1)
				{
					var key = Expression.Lambda(call.Arguments[0]).Compile().DynamicInvoke();
					names.Insert(0, "[" + key + "]");
					body = call.Object;
					continue;
				}
				break;
			}
			return string.Join(".", names).Replace(".[", "[");
		}
	}
}
