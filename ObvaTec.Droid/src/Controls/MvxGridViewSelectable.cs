/*
 * Holds several item collections and shows one of them at a time, chosen by Position. Setting
 * Position swaps ItemsSource to the collection at that index. An index equal to or beyond the
 * list's count leaves the current items showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Java.Security;

namespace ObvaTec.Droid.Controls
{
    public class MvxGridViewSelectable : MvxGridView
    {
        List<IEnumerable> listItemsSource;
        int _position;

        public MvxGridViewSelectable(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            listItemsSource = new List<IEnumerable>();
        }

        public List<IEnumerable> ListItemsSource
        {
            set
            {
                this.listItemsSource = value;
            }
            get
            {
                return this.listItemsSource;
            }
        }

        public int Position
        {
            set
            {
                _position = value;
                ChangeItemSource();
            }
            get
            {
                return _position;
            }
        }

        private void ChangeItemSource()
        {
            // Only the upper bound is checked, so a negative Position passes this test and makes
            // the list indexer throw.
            if (Position < listItemsSource.Count)
            {
                ItemsSource = listItemsSource[_position];
            }
        }
    }
}
