/*
 * Pairs a URL with a name, and ToString returns Name, so views that render the item by ToString
 * show the name.
 */
namespace ObvaTec.Common.Model
{
    public class SoundListElement
    {
        public SoundListElement() { }
        public SoundListElement(string url, string name)
        {
            Url = url;
            Name = name;
        }
		public string Url
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

        public override string ToString()
        {
            return Name;
        }
    }
}
