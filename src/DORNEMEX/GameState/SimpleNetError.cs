/*
 * A net error holding only a message, with a fixed error type and no request to log in again or
 * return to the main menu.
 */
using System;

namespace DORNEMEX.GameState {

internal class SimpleNetError : INetError, IEquatable<INetError> {
    public SimpleNetError(string m) {
        m_msg = m;
    }

    public NetErrorType Type() {
        return NetErrorType.SomeKindOfError;
    }

    public bool UserShouldTryLoggingInAgain() {
        return false;
    }

    public bool UserShouldGetBouncedToMainMenu() {
        return false;
    }

    public string Message() {
        return m_msg;
    }

    // IEquatable.
    public bool Equals(INetError e) {
        // Two errors are equal when their message strings match exactly, using ordinal comparison.
        return e.Message() == Message();
    } 

    private string m_msg;
 }

} // namespace DORNEMEX.GameState
