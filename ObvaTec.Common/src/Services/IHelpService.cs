/*
 * Holds a list of help modules that callers can assign, and returns a text and a title for a
 * HelpModuleType.
 */
using System.Collections.Generic;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services
{
    public interface IHelpService
    {
        List<HelpModule> HelpModules { get; set; }

        string GetHelpModule(HelpModuleType elementModule);

        string GetTitle(HelpModuleType elementModuleType);
    }
}
