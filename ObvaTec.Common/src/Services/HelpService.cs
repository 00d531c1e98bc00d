/*
 * Keeps a list of help modules and looks up one by type to return its text or name. It returns an
 * empty string when no module matches. If types repeat, the first match wins.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services
{
    public class HelpService : IHelpService
    {
        private List<HelpModule> _helpModules;

        public HelpService()
        {
            _helpModules = new List<HelpModule>();
        }

        public List<HelpModule> HelpModules
        {
            get { return _helpModules; }
            set { _helpModules = value; }
        }

        public string GetHelpModule(HelpModuleType elementModuleType)
        {
            var helpModule = _helpModules.FirstOrDefault(x => x.HelpModuleType == elementModuleType);
            if (helpModule != null)
            {
                var stream = helpModule.FileData;
                // Reading consumes the stream, so it is replaced with a new UTF-8 MemoryStream of
                // the same text. This lets the next call read it again.
                var text = new StreamReader(stream).ReadToEnd();
                helpModule.FileData = new MemoryStream(Encoding.UTF8.GetBytes(text));
                return text;
            }
            return string.Empty;
        }

        public string GetTitle(HelpModuleType elementModuleType)
        {
            var helpModule = _helpModules.FirstOrDefault(x => x.HelpModuleType == elementModuleType);
            if (helpModule != null)
            {
                return helpModule.Name;
            }
            return string.Empty;
        }
    }
}
