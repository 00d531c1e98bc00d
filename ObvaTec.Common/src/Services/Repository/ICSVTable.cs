/*
 * Requires an int Id that can be set on every table type.
 */
using Cirrious.CrossCore.Platform;
using ObvaTec.Common.Model;
using Cirrious.MvvmCross.Plugins.File;

namespace ObvaTec.Common.Services.Repository
{
    public interface ICSVTable
    {
        int Id { get; set; }
    }
}
