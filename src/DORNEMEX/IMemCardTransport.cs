/*
 * Saves and loads string data by blob index; Save, FlushSave and Load return IEnumerator to step
 * through.
 */
using System.Collections;

namespace DORNEMEX
{
    public interface IMemCardTransport
    {
        bool SaveExists(int blob_idx);
        void Init();
        IEnumerator Save(int blob_idx, string data);
        IEnumerator FlushSave();
        IEnumerator Load(int blob_idx);
    }
}
