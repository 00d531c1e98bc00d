/*
 * Exposes a read-only list of Language entries.
 */
using System.Collections.Generic;

namespace ObvaTec.Common.Services
{
    public interface ILanguageService
    {
        List<Language> Languages { get; }
    }
}
