/*
 * Marks CSV-table models that record a nullable sync date and expose a type name.
 */
using System;
using ObvaTec.Common.Services.Repository;

namespace ObvaTec.Common.Model
{
    public interface ISyncModel : ICSVTable
    {
        DateTime? SyncDate { get; set; }
        string TypeName { get; }
    }
}
