using System;

namespace DORNEMEX.GameState
{
    /// <summary>
    /// Errors compare by value through IEquatable.
    /// </summary>
    public interface INetError : System.IEquatable<INetError>
    {
        /// <summary>
        /// Type gives the category; Message is text for the user.
        /// </summary>
        NetErrorType Type();
        string Message();

        // There may be times when we want to say things farther away from the error
        // generation site than just in the NetError -- namely because we might be in
        // the middle of something that should block broadcasting that a state change
        // occurred, but for whatever reason broken.
        bool UserShouldGetBouncedToMainMenu();
        bool UserShouldTryLoggingInAgain();
    }
}
