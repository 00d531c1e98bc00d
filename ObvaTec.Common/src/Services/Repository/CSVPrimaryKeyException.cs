/*
 * Exception whose fixed message reports a primary key violation.
 */
using System;
using Cirrious.CrossCore;
namespace ObvaTec.Common.Services.Repository
{
    public class CSVPrimaryKeyException : Exception
    {
        public CSVPrimaryKeyException() : base("Primary key exception violation") 
        {
        }
    }
}
