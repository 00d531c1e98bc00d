/*
 * Exception with a fixed message reporting that the element to update is missing.
 */
using System;
using Cirrious.CrossCore;
namespace ObvaTec.Common.Services.Repository
{
    public class CSVUpdateKeyException : Exception
    {
        public CSVUpdateKeyException() : base("Element not exist to update") 
        {
        }
    }
}
