// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.ViewModels): property change raised through the main-thread dispatcher. Own code written from the callers.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Cirrious.CrossCore.Core;

namespace Cirrious.MvvmCross.ViewModels
{
	public interface IMvxNotifyPropertyChanged : INotifyPropertyChanged
	{
		void RaisePropertyChanged(string whichProperty);
	}

	public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, IMvxNotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public bool ShouldAlwaysRaiseInpcOnUserInterfaceThread { get; set; } = true;

		protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
		{
			RaisePropertyChanged(PropertyName(property));
		}

		public void RaisePropertyChanged(string whichProperty)
		{
			RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
		}

		public void RaiseAllPropertiesChanged()
		{
			RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));
		}

		public virtual void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
		{
			if (ShouldAlwaysRaiseInpcOnUserInterfaceThread)
				InvokeOnMainThread(() => RaiseNow(changedArgs));
			else
				RaiseNow(changedArgs);
		}

		private void RaiseNow(PropertyChangedEventArgs changedArgs)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, changedArgs);
		}

		/// <summary>
		/// This stub returns the name of any member the expression reads, fields and other types'
		/// properties included, while MvvmCross throws an ArgumentException unless it is a
		/// non-static property of this object.
		/// </summary>
		private static string PropertyName<T>(Expression<Func<T>> property)
		{
			var body = property.Body;
			var unary = body as UnaryExpression;
			if (unary != null)
				body = unary.Operand;
			var member = body as MemberExpression;
			if (member == null)
				throw new ArgumentException("A property expression is needed, such as () => Name", "property");
			return member.Member.Name;
		}
	}
}
