/*
 * Holds one current COPDRecord and one PregnantRecord, and offers a Reset operation.
 */
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services.COPD
{
    public interface ICOPDPersistence
    {
        COPDRecord COPDRecord { get; set; }

        PregnantRecord PregnantRecord { get; set; }

        void Reset();
    }
}
