/*
 * Wraps a session id string in a value type. A null string marks the id as invalid, as nullId
 * does.
 */
namespace DORNEMEX.NG {
public struct NetGameId {
  public readonly string _id;

  public NetGameId(string s) {
    _id = s;
  }

  public override string ToString() {
    return _id;
  }

  public bool IsValid() {
    return _id != null;
  }

  public static NetGameId nullId = new NetGameId(null);
}

}  // namespace DORNEMEX.NG
