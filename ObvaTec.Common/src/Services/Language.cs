/*
 * Pairs a language code with its display value, both set only through the constructor. ToString
 * yields the display value, not the code.
 */
namespace ObvaTec.Common.Services
{
	public class Language
	{
		public Language(string key, string value)
		{
			Value = value;
			Code = key;
		}
		public string Code { get; private set; }

		public string Value { get; private set; }

	    public override string ToString()
	    {
	        return Value;
	    }
	}
}
