/*
 * Lists English and Danish, building a new list on every read.
 */
namespace ObvaTec.Common.Services
{
	using System.Collections.Generic;

	public class LanguageService : ILanguageService
	{
		public List<Language> Languages
		{
			get { return new List<Language>		{new Language("en", "English"), new Language("da", "Dansk")}; }
		}
	}
}
