/*
 * Three plain properties with no JSON attributes, so Json.NET uses their own names.
 */
using System;

namespace ObvaTec.Common.Model
{
    public class ServerInfo
    {
        public string Branch { get; set; }
   
        public string ShaServerCommit { get; set; }

        public DateTime RevisionCommitTime { get; set; }       
    }
}
