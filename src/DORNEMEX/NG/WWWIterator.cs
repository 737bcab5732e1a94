using System;
using System.Collections;
using System.Collections.Generic;
using WebAPI;

namespace DORNEMEX.NG {
/// <summary>
/// Runs web operations for the bridge: steps them until the result comes, and queues any error
/// for the player to see.
/// </summary>
internal static class WWWIterator {
  public static void OnFailure(string name, IWWWError e) {
    Debug.Log.LogReportFormat("NetBridge.{0}: failed ({1}): {2}", name, e.StatusCode(), e.ErrorMessage());
    GameState.NetErrorQueue q = GameState.NetErrorQueue.Global();
    if (q != null) q.Add(new ConvertedWWWError(e));
  }

  public static IEnumerator RunOp(string name, IEnumerator<IWWWResult> en) {
    return RunOpThen(name, en, null);
  }

  /// <summary>
  /// then_f sees the result whether it failed or not, and the enumerator it returns, if any, runs
  /// next.
  /// </summary>
  public static IEnumerator RunOpThen(string name, IEnumerator<IWWWResult> en, Func<IWWWResult, IEnumerator> then_f) {
    while (en.MoveNext()) {
      IWWWResult r = en.Current;
      if (r == null) {
        yield return null;
        continue;
      }
      if (r.Error() != null) OnFailure(name, r.Error());
      IEnumerator next = (then_f != null) ? then_f(r) : null;
      if (next != null) yield return next;
      yield break;
    }
  }
}

/// <summary>
/// Steps a web operation and converts its body; GetResult stays null when it failed.
/// </summary>
internal class IterateAndConvert<SrcT, DstT> : INetBridgeOp<DstT> where SrcT : class where DstT : class {
  private readonly string m_name;
  private readonly IEnumerator<IWWWResult> m_en;
  private readonly Func<SrcT, DstT> m_cvt;
  private DstT m_result;
  private bool m_done;

  public IterateAndConvert(string name, IEnumerator<IWWWResult> en, Func<SrcT, DstT> cvt) {
    m_name = name;
    m_en = en;
    m_cvt = cvt;
  }

  public DstT GetResult() { return m_result; }
  public object Current { get { return null; } }
  public void Reset() { throw new NotSupportedException(); }

  public bool MoveNext() {
    while (!m_done && m_en.MoveNext()) {
      IWWWResult r = m_en.Current;
      if (r == null) return true;
      m_done = true;
      if (r.Error() != null) {
        WWWIterator.OnFailure(m_name, r.Error());
      } else {
        m_result = m_cvt(r.Data() as SrcT);
      }
    }
    m_done = true;
    return false;
  }
}

/// <summary>
/// A web error as the player sees it: a lost server sends the player back to the main menu, and a
/// refused sign-in asks for a new one.
/// </summary>
internal class ConvertedWWWError : GameState.INetError {
  private readonly IWWWError m_e;

  public ConvertedWWWError(IWWWError e) { m_e = e; }

  public GameState.NetErrorType Type() { return GameState.NetErrorType.SomeKindOfError; }
  public string Message() { return m_e.ErrorMessage(); }
  public bool UserShouldGetBouncedToMainMenu() { return m_e.IsMultiplayerAllowed() == EIsMultiplayerAllowed.No; }
  public bool UserShouldTryLoggingInAgain() { return m_e.StatusCode() == 403; }
  public bool Equals(GameState.INetError e) { return e.Message() == Message(); }
}
}
