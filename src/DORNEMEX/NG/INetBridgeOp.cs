/*
 * An IEnumerator that also yields a typed result through GetResult.
 */
using System.Collections;
using UnityEngine;


namespace DORNEMEX.NG{
public interface INetBridgeOp<T> : IEnumerator {
T GetResult();
}
}
