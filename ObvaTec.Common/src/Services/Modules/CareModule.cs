/*
 * Plain data holder describing one care module: identifier, type, title, description, icon name,
 * enabled flag and DisplayOrder sort key.
 */
using System;
using Cirrious.CrossCore;
namespace ObvaTec.Common.Services.Modules
{
    public class CareModule
    {
        public string Id { get; set; }
        public CareModuleType Type { get; set; }
        public string Title { get; set; }
		public string Description { get; set; }
        public string Icon { get; set; }
        public bool Enabled { get; set; }
		public int DisplayOrder { get; set; }
    }
}
