/*
 * Holds methods that touch the events and properties that MvvmCross binding reaches by reflection
 * on Android widgets, INotifyCollectionChanged and ICommand, so a linker that strips members no
 * code refers to keeps them in the build.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Net.Wifi;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace ObvaTec.Droid
{
	public class LinkerPleaseInclude
	{
		public void Include(Button button)
		{
            // What each lambda does is beside the point: subscribing to the event and reading or
            // writing the member is what creates the reference the linker sees.
            button.Click += (s, e) => button.Text = button.Text ?? "";
		}

        public void Include(CheckBox checkBox)
        {
            checkBox.CheckedChange += (sender, args) => checkBox.Checked = !checkBox.Checked;
        }

	    public void Include(TextView text)
		{
            text.TextChanged += (sender, args) => text.Text = text.Text ?? "";
            text.Hint = text.Hint ?? "";
		}

		public void Include(CompoundButton cb)
		{
            cb.CheckedChange += (sender, args) => cb.Checked = !cb.Checked;
        }

		public void Include(SeekBar sb)
		{
            sb.ProgressChanged += (sender, args) => sb.Progress = sb.Progress + 1;
        }

		public void Include(INotifyCollectionChanged changed)
		{
            changed.CollectionChanged += (s, e) => string.Format("{0}{1}{2}{3}{4}", e.Action, e.NewItems, e.NewStartingIndex, e.OldItems, e.OldStartingIndex);
		}

		public void Include(ICommand command)
		{
			command.CanExecuteChanged += (s, e) => { if (command.CanExecute(null)) command.Execute(null); };
		}

		public void Include(ListView listView)
		{
            listView.ItemClick += (sender, args) => { var selected = listView.SelectedItem; };
		}
	}
}
