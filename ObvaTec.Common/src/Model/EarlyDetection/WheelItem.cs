/*
 * Describes one slice of a wheel display: its color, title, drawable name, position and the text
 * entries shown in it, each with an attention level. The constructor gives every slice an empty,
 * non-null Items list to add entries to.
 */
using Cirrious.CrossCore.UI;
using System.Collections.Generic;

namespace ObvaTec.Common.Model.EarlyDetection {
    public class WheelElementItem {
        public string Text { get; set; }
        public int AttentionLevel { get; set; }
    }

    public class WheelItem {

        public WheelItem() {
            Items = new List<WheelElementItem>();
        }

        public MvxColor SliceColor { get; set; }
        public string Title { get; set; }
        public List<WheelElementItem> Items { get; set; }
        public string SliceDrawable { get; set; }
        public int Position { get; set; }
    }
}
