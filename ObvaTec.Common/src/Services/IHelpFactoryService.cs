/*
 * Builds a list of help modules, of the same type as IHelpService.HelpModules.
 */
using System.Collections.Generic;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services
{
    public interface IHelpFactoryService
    {
        List<HelpModule> GetHelpModules();
    }
}
