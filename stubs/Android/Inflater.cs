// Stand-in for Mono.Android (LayoutInflater, IAttributeSet): builds view trees from the app's Resources/layout XML files; a factory hook sees every view.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	/// <summary>
	/// Turns layout XML into view objects. An inflate call loads the layout's root element, cached
	/// by file path and write time, and builds each element's view by asking Factory2, then
	/// Factory, then calling a constructor through reflection. It then recurses into the children,
	/// expanding merge and include tags and adding each child with layout params its parent
	/// generates from the raw attributes. FinishInflate is called once a view's children are in,
	/// and failures in view creation come back as InflateException.
	/// </summary>
	public class InflateException : Java.Lang.RuntimeException { public InflateException(string message, Exception inner = null) : base(message, inner) { } }

	// Layout <name>.xml or <name>.axml under ActivityHost.AppFolder/Resources/layout, the name coming from the id through the app's Resource class.
	// Tag names: a widget name (Android.Widget/Views/Webkit), or a full class name (Java-style lower-case packages match case-insensitively);
	// <merge>, <include layout="@layout/x">, <view class="..."> and <requestFocus/> work as on Android.
	public class LayoutInflater : Java.Lang.Object
	{
		public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
		static readonly Dictionary<string, XDocument> cache = new Dictionary<string, XDocument>();

		protected LayoutInflater(Context context) { Context = context; }
		protected LayoutInflater(LayoutInflater original, Context newContext) : this(newContext) { Factory = original.Factory; Factory2 = original.Factory2; }

		/// <summary>
		/// Each call makes a new inflater, so a factory set on one is not seen by the next; on
		/// Android, From returns the context's shared inflater service, which keeps its factory.
		/// </summary>
		public static LayoutInflater From(Context context) => new LayoutInflater(context);
		public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(this, newContext);
		public virtual Context Context { get; }
		// Asked first for every view of a layout, with its attributes; returning null lets the inflater make it.
		public virtual IFactory Factory { get; set; }
		public virtual IFactory2 Factory2 { get; set; }
		/// <summary>
		/// Replaces any factory already set; Android throws IllegalStateException on a second
		/// SetFactory or SetFactory2 call on the same inflater.
		/// </summary>
		public void SetFactory(IFactory factory) => Factory = factory;
		public void SetFactory2(IFactory2 factory) => Factory2 = factory;

		public interface IFactory : IJavaObject { View OnCreateView(string name, Context context, IAttributeSet attrs); }
		public interface IFactory2 : IFactory { View OnCreateView(View parent, string name, Context context, IAttributeSet attrs); }

		// The layout file of a layout id (null when there is none).
		public static string LayoutPath(int resource)
		{
			var name = ResourceIdManager.GetName(resource);
			var folder = Path.Combine(ActivityHost.AppFolder, "Resources", "layout");
			if (name == null || !Directory.Exists(folder)) return null;
			return Directory.GetFiles(folder).FirstOrDefault(f => (f.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".axml", StringComparison.OrdinalIgnoreCase))
				&& string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
		}

		static XElement Load(int resource)
		{
			var path = LayoutPath(resource) ?? throw new Content.Res.Resources.NotFoundException("No layout file for resource " + (ResourceIdManager.GetName(resource) ?? "#0x" + resource.ToString("x"))
				+ " in " + Path.Combine(ActivityHost.AppFolder, "Resources", "layout"));
			lock (cache)
			{
				var stamp = path + "|" + File.GetLastWriteTimeUtc(path).Ticks;
				if (!cache.TryGetValue(stamp, out var doc)) cache[stamp] = doc = XDocument.Load(path);
				return doc.Root;
			}
		}

		public virtual View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
		public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot) => Inflate(Load(resource), root, attachToRoot);
		public virtual View Inflate(System.Xml.XmlReader parser, ViewGroup root) => Inflate(XElement.Load(parser), root, root != null);
		public virtual View Inflate(System.Xml.XmlReader parser, ViewGroup root, bool attachToRoot) => Inflate(XElement.Load(parser), root, attachToRoot);

		View Inflate(XElement element, ViewGroup root, bool attachToRoot)
		{
			if (element.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				InflateChildren(element, root);
				return root;
			}
			var attrs = new XmlAttributeSet(element);
			var view = CreateViewFromTag(root, element.Name.LocalName, attrs);
			var lp = root?.GenerateLayoutParams(attrs);
			InflateChildren(element, view);
			if (root != null && attachToRoot) { root.AddView(view, lp); return root; }
			if (lp != null) view.LayoutParameters = lp;
			return view;
		}

		void InflateChildren(XElement element, View parent)
		{
			var children = element.Elements().ToList();
			if (children.Count == 0) { parent.FinishInflate(); return; }
			var group = parent as ViewGroup ?? throw new InflateException("<" + element.Name.LocalName + "> is not a ViewGroup but has child views");
			foreach (var child in children)
			{
				var tag = child.Name.LocalName;
				if (tag == "requestFocus") { group.RequestFocus(); continue; }
				if (tag == "include")
				{
					var layout = (string)child.Attribute("layout") ?? throw new InflateException("<include /> needs a layout attribute");
					var included = Load(ResourceIdManager.Resolve(layout));
					if (included.Name.LocalName == "merge") { InflateChildren(included, group); continue; }
					var includeAttrs = new XmlAttributeSet(child);
					var attrs = new XmlAttributeSet(included);
					var v = CreateViewFromTag(group, included.Name.LocalName, attrs);
					InflateChildren(included, v);
					// The include tag's id, visibility and layout size win over the included root's.
					var id = includeAttrs.GetAttributeValue(AndroidNamespace, "id");
					if (id != null) v.Id = ResourceIdManager.Resolve(id, true);
					var vis = includeAttrs.GetAttributeValue(AndroidNamespace, "visibility");
					if (vis != null) v.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
					group.AddView(v, group.GenerateLayoutParams(includeAttrs.GetAttributeValue(AndroidNamespace, "layout_width") != null ? includeAttrs : attrs));
					continue;
				}
				var childAttrs = new XmlAttributeSet(child);
				var view = CreateViewFromTag(group, tag, childAttrs);
				var lp = group.GenerateLayoutParams(childAttrs);
				InflateChildren(child, view);
				group.AddView(view, lp);
			}
			parent.FinishInflate();
		}

		View CreateViewFromTag(View parent, string name, IAttributeSet attrs)
		{
			if (name == "view") name = attrs.GetAttributeValue(null, "class") ?? throw new InflateException("<view> needs a class attribute");
			try
			{
				View view = null;
				if (Factory2 != null) view = Factory2.OnCreateView(parent, name, Context, attrs);
				if (view == null && Factory != null) view = Factory.OnCreateView(name, Context, attrs);
				if (view == null) view = name.Contains('.') ? CreateView(name, null, attrs) : OnCreateView(name, attrs);
				return view;
			}
			catch (InflateException) { throw; }
			catch (Exception e)
			{
				if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
				throw new InflateException("Error inflating class " + name + ": " + e.Message, e);
			}
		}

		protected virtual View OnCreateView(string name, IAttributeSet attrs) => CreateView(name, null, attrs);

		// Makes a view of the named class with its (Context, IAttributeSet) constructor.
		public View CreateView(string name, string prefix, IAttributeSet attrs)
		{
			var type = ResolveViewType((prefix ?? "") + name) ?? throw new InflateException("Class not found: " + (prefix ?? "") + name);
			var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
			if (ctor != null) return (View)ctor.Invoke(new object[] { Context, attrs });
			// Falls back to a (Context) constructor, where Android requires the (Context,
			// AttributeSet) one and fails without it.
			ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context) }, null)
				?? throw new InflateException(type.FullName + " has no (Context, IAttributeSet) constructor");
			return (View)ctor.Invoke(new object[] { Context });
		}

		static readonly string[] widgetNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit.", "Android.App." };
		// A widget name, a C# full name, or a Java-style name (packages in lower case).
		public static Type ResolveViewType(string name)
		{
			if (!name.Contains('.'))
				return widgetNamespaces.Select(ns => typeof(View).Assembly.GetType(ns + name)).FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t));
			var type = ActivityHost.FindType(name);
			return type != null && typeof(View).IsAssignableFrom(type) ? type : null;
		}
	}
}

namespace Android.Util
{
	public interface IAttributeSet : IJavaObject
	{
		int AttributeCount { get; }
		string GetAttributeName(int index);
		string GetAttributeNamespace(int index);
		string GetAttributeValue(int index);
		string GetAttributeValue(string @namespace, string name);
		int GetAttributeResourceValue(string @namespace, string attribute, int defaultValue);
		int GetAttributeIntValue(string @namespace, string attribute, int defaultValue);
		bool GetAttributeBooleanValue(string @namespace, string attribute, bool defaultValue);
		float GetAttributeFloatValue(string @namespace, string attribute, float defaultValue);
		string IdAttribute { get; }
		string ClassAttribute { get; }
		int StyleAttribute { get; }
		string PositionDescription { get; }
	}

	// The attributes of one layout element as written (raw text).
	public class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		readonly List<XAttribute> attributes;
		public XmlAttributeSet(XElement element)
		{
			Element = element;
			attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
		}
		public XElement Element { get; }
		public string TagName => Element.Name.LocalName;
		public int AttributeCount => attributes.Count;
		public string GetAttributeName(int index) => attributes[index].Name.LocalName;
		public string GetAttributeNamespace(int index) => attributes[index].Name.NamespaceName;
		public string GetAttributeValue(int index) => attributes[index].Value;

		// The namespace URI must match; for a namespace other than Android's, an attribute of that name in any app namespace
		// (xmlns:local="http://schemas.android.com/apk/res-auto" or ".../apk/res/<package>") also answers.
		public string GetAttributeValue(string @namespace, string name)
		{
			var ns = @namespace ?? "";
			var exact = attributes.FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName == ns);
			if (exact != null || ns == "" || ns == Views.LayoutInflater.AndroidNamespace) return exact?.Value;
			return attributes.FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName != "" && a.Name.NamespaceName != Views.LayoutInflater.AndroidNamespace)?.Value;
		}
		public int GetAttributeResourceValue(string @namespace, string attribute, int defaultValue)
		{
			var v = GetAttributeValue(@namespace, attribute);
			var id = ResourceIdManager.Resolve(v);
			return id != 0 ? id : defaultValue;
		}
		public int GetAttributeIntValue(string @namespace, string attribute, int defaultValue)
			=> int.TryParse(GetAttributeValue(@namespace, attribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
		public bool GetAttributeBooleanValue(string @namespace, string attribute, bool defaultValue)
			=> bool.TryParse(GetAttributeValue(@namespace, attribute), out var b) ? b : defaultValue;
		public float GetAttributeFloatValue(string @namespace, string attribute, float defaultValue)
			=> float.TryParse(GetAttributeValue(@namespace, attribute), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
		public string IdAttribute => GetAttributeValue(Views.LayoutInflater.AndroidNamespace, "id");
		public string ClassAttribute => GetAttributeValue(null, "class");
		public int StyleAttribute => ResourceIdManager.Resolve(GetAttributeValue(null, "style"));
		public string PositionDescription => "<" + TagName + "> in " + Element.Document?.BaseUri;
	}
}
