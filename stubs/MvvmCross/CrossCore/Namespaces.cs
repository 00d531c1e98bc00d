// Stand-in for MvvmCross 3: namespaces the app names only in using directives, each given one internal type.
namespace Cirrious.CrossCore.Localization
{
	internal static class MvxNamespace
	{
	}
}

namespace Cirrious.MvvmCross.ExtensionMethods
{
	internal static class MvxNamespace
	{
	}
}
