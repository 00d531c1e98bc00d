/*
 * Pairs a help module's name and type with its file content as a Stream, with no JSON mapping.
 */
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class HelpModule
	{
		public string Name { get; set; }
		public Stream FileData { get; set; }
		public HelpModuleType HelpModuleType { get; set; }
	}
}
