/*
 * Shows a list whose rows are checked by position and passes each tapped row to a bound command.
 * In single-choice mode, setting SelectedIndex checks one row. In multiple mode, each assignment
 * toggles that position in an int array exposed as SelectedMultiBaseLine. A tap goes through
 * ExecuteCommandOnItem, which updates the selection, raises OnItemChecked with the resulting index
 * and then runs the command with NameId and the row's raw item as text. Baseline rows are marked
 * by casting the adapter to MvxBaseLineAdapter, so any adapter used with the baseline setters must
 * be of that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Exceptions;
using Cirrious.MvvmCross.ExtensionMethods;
using Android.Content;
using Android.Util;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Android.Graphics;

namespace ObvaTec.Droid.Controls
{
    public class MvxCheckedListView : MvxListView
    {
        /// <summary>
        /// When true, setting the current index again outside multiple mode clears the selection
        /// instead of keeping it.
        /// </summary>
        private bool _unselect;
        int _selectedBaseLine;

        public event HandleItemChecked OnItemChecked;
        public delegate void HandleItemChecked(object sender, CheckedItemEventArgs e);

        public string NameId { get; set; }

        public MvxCheckedListView(Context context) : this(context, null)
        {
        }

        /// <summary>
        /// This constructor path supplies an MvxBaseLineAdapter, which SetBaseLine depends on, and
        /// turns off unselect-on-repeat.
        /// </summary>
        public MvxCheckedListView(Context context, IAttributeSet attr) : this(context, attr, new MvxBaseLineAdapter(context), false)
        {
        }

        int _selectedIndex = -1;
        /// <summary>
        /// Declared as object but always read back through a cast to int[]; the getter replaces
        /// null with an empty array.
        /// </summary>
        object _selectedMultiBaseLine = new int[] { };

        public MvxCheckedListView(Context context, IAttributeSet attrs, IMvxAdapter adapter, bool unselect)
            : base(context, attrs, adapter)
        {
            if (adapter != null)
            {
                _unselect = unselect;
                // The item template is read from the XML attributes and given to the adapter
                // before the adapter is attached to the list.
                int itemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
                adapter.ItemTemplateId = itemTemplateId;

                Adapter = adapter;
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // This is the toggle-off case: with _unselect true and index 2 selected, setting 2
                // again unchecks row 2 and resets the index to -1.
                if (_unselect && _selectedIndex == value && ChoiceMode != ChoiceMode.Multiple)
                {
                    SetItemChecked(_selectedIndex, false);
                    _selectedIndex = -1;
                }
                else
                {
                    _selectedIndex = value;

                    if (_selectedIndex == -1)
                    {
                        // A value of -1 unchecks every row in single or no-choice mode; in
                        // multiple mode it leaves the array and the checks as they are.
                        if (ChoiceMode != ChoiceMode.Multiple)
                            UnSelectAll();
                    }
                    else
                    {
                        if (ChoiceMode == ChoiceMode.Single)
                        {
                            SetItemChecked(_selectedIndex, true);
                        }
                        else if (ChoiceMode == ChoiceMode.Multiple)
                        {
                            // Multiple mode toggles membership. The array {1,3} with value 3
                            // becomes {1}, and with value 4 it becomes {1,3,4}. A new array is
                            // stored, so the previous array is not changed.
                            var list = ((int[])SelectedMultiBaseLine).ToList();
                            if (list.Contains(_selectedIndex))
                            {
                                SetItemChecked(_selectedIndex, false);
                                list.Remove(_selectedIndex);
                            }
                            else
                            {
                                SetItemChecked(_selectedIndex, true);
                                list.Add(_selectedIndex);
                            }

                            _selectedMultiBaseLine = list.ToArray();
                        }
                    }
                }
            }
        }

        public int SelectedBaseLine
        {
            get { return _selectedBaseLine; }
            set
            {
                _selectedBaseLine = value;
                // The adapter is told about the baseline before the row is checked.
                SetBaseLine(_selectedBaseLine);
                SetItemChecked(_selectedBaseLine, true);
            }
        }

        public object SelectedMultiBaseLine
        {
            get
            {
                if (_selectedMultiBaseLine == null)
                {
                    _selectedMultiBaseLine = new int[] { };

                }

                return _selectedMultiBaseLine;
            }
            set
            {
                // Every position in the assigned array is marked as baseline and checked, but rows
                // left out are not unchecked. A null value makes the getter supply an empty array,
                // so the loop does nothing; a value that is not an int[] throws
                // InvalidCastException.
                _selectedMultiBaseLine = value;

                foreach (int item in ((int[])SelectedMultiBaseLine))
                {
                    SetBaseLine(item);
                    SetItemChecked(item, true);
                }
            }
        }

        private void UnSelectAll()
        {
            for (int i = 0; i < Count; i++)
            {
                SetItemChecked(i, false);
            }
        }

        protected override void ExecuteCommandOnItem(ICommand command, int position)
        {
            // The selection is updated first so the event carries the index after toggling, which
            // can be -1 when a repeated tap clears it.
            SelectedIndex = position;

            if (OnItemChecked != null)
            {
                OnItemChecked(this, new CheckedItemEventArgs(_selectedIndex));
            }

            // The command receives NameId and the item's ToString text, not the row position.
            object listItemObject = Adapter.GetRawItem(position);


            command.Execute(new ObvaTec.Common.Utils.AutoForm.ElementList
            {
                NameList = NameId,
                ValueList = listItemObject.ToString()
            });
        }

        /// <summary>
        /// Throws InvalidCastException when the adapter is not an MvxBaseLineAdapter.
        /// </summary>
        protected void SetBaseLine(int position)
        {
            ((MvxBaseLineAdapter)Adapter).SetBaseLine(position);
        }

        public override void ClearChoices()
        {
            base.ClearChoices();
        }
    }

    /// <summary>
    /// Carries the index reported by OnItemChecked, which is the selected index after the tap's
    /// update and may be -1.
    /// </summary>
    public class CheckedItemEventArgs
    {
        public CheckedItemEventArgs(int itemPosition)
        {
            this.ItemPosition = itemPosition;
        }

        public int ItemPosition { get; set; }
    }
}
