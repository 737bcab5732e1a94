/*
 * Save transport with no storage behind it. SaveExists is always false and Init does nothing,
 * while Save, FlushSave and Load are coroutines that end on their first step without reading or
 * writing anything.
 */
using System.Collections;

namespace DORNEMEX.Platform.Null
{
    public class NullMemCardTransport : IMemCardTransport
    {
        bool    IMemCardTransport.SaveExists(int blob_idx)          { return false; }

        void    IMemCardTransport.Init()                            { }
        IEnumerator IMemCardTransport.Save(int blob_idx, string data)    { yield break; }
        IEnumerator IMemCardTransport.FlushSave()                   { yield break; }
        IEnumerator IMemCardTransport.Load(int blob_idx)                  { yield break; }
    }
}
