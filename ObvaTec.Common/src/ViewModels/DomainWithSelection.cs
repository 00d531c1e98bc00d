/*
 * Wraps a Domain with a bindable selection flag. Setting Selected to true notifies the parent
 * through OnDomainSelected; setting it to false only raises the change.
 */
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.ViewModels
{
	public class DomainWithSelection : MvxNotifyPropertyChanged
	{
		private bool _selected;
		public bool Selected {
			get { return _selected;}
			set { 
				_selected = value;
				RaisePropertyChanged (() => Selected);
				if (_selected) {
					_parent.OnDomainSelected (this);
				}
			}
		}

		private Domain _domain;
		public Domain Domain {
			get { return _domain;}
			set { 
				_domain = value;
				RaisePropertyChanged (() => Domain);
			}
		}

		readonly IDomainWithSelectionParent _parent;

		/// <summary>
		/// Assigns the backing fields directly, so construction raises no change notification and
		/// no parent callback.
		/// </summary>
		public DomainWithSelection(IDomainWithSelectionParent parent, Domain domain, bool isSelected)
		{
			_parent = parent;
			_domain = domain;
			_selected = isSelected;
		}
	}
}
