using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DORNEMEX.Debug
{
    /// <summary>
    /// An improved assertion system for better debugging than Unity's Debug.Assert(...).
    /// All it does is create more useful error messages which may be clicked for goto source.
    /// </summary>
    /// <remarks>Conditional compilation symbol: DORNEMEX_ENABLE_ASSERT</remarks>
    public static class Assert
    {
        private class DORNEMEXDebugAssertException : Exception { }
        private delegate void ErrorMessage(string msg, UnityEngine.Object obj);

        /// <summary>
        /// Builds the message as a bold red prefix, then the object name in italics when an object
        /// is given, then the message; a null message prints as empty.
        /// </summary>
        private static void error_msg_impl(String prefix, String msg, UnityEngine.Object obj)
        {
            Log.LogErrorFormat(obj, "<b><color=red>{0}</color></b> (Pausing execution)\n{1}{2}", prefix, obj == null ? String.Empty : "<i>(" + obj.name + ")</i>: ", msg == null ? String.Empty : msg);
        }

        private static void assert_msg(String msg, UnityEngine.Object obj)
        {
            error_msg_impl("Assertion failure", msg, obj);
        }

        private static void panic_msg(String msg, UnityEngine.Object obj)
        {
            error_msg_impl("Panic!", msg, obj);
        }

        /// <summary>
        /// Shared empty argument array for the overload without a format, so no array is allocated
        /// per call.
        /// </summary>
        private static readonly System.Object[] m_null_obj_array = new System.Object[0];

        /// <summary>
        /// On failure this logs and then throws, which stops the caller at the assert point; a null
        /// format skips String.Format entirely.
        /// </summary>
        private static void _assert(Boolean condition, ErrorMessage errmsg, UnityEngine.Object obj, String fmt, System.Object[] args)
        {
            if (!condition)
            {
                // String.Format throws a FormatException if fmt references more arguments than
                // were passed, before the message is logged.
                errmsg(fmt != null ? String.Format(fmt, args) : null, obj);
                throw new DORNEMEXDebugAssertException();
            }
        }

        /// <summary>Checks whether the condition is true.</summary>
        /// <param name="condition">The condition to validate</param>
        /// <param name="obj">The associated Unity object for the message</param>
        /// <param name="fmt">The message to log when the condition is false</param>
        /// <param name="args"></param>
        [Conditional("DORNEMEX_ENABLE_ASSERT")]
        public static void Test(Boolean condition, UnityEngine.Object obj, String fmt, params System.Object[] args)
        {
            _assert(condition, assert_msg, obj, fmt, args);
        }

        /// <summary>Checks whether the condition is true.</summary>
        /// <param name="condition">The condition to validate</param>
        /// <param name="fmt">The message to log when the condition is false</param>
        /// <param name="args"></param>
        [Conditional("DORNEMEX_ENABLE_ASSERT")]
        public static void Test(Boolean condition, String fmt, params System.Object[] args)
        {
            _assert(condition, assert_msg, null, fmt, args);
        }
        
        /// <summary>Checks whether the condition is true.</summary>
        /// <param name="condition">The condition to validate</param>
        [Conditional("DORNEMEX_ENABLE_ASSERT")]
        public static void Test(Boolean condition)
        {
            _assert(condition, assert_msg, null, null, m_null_obj_array);
        }

        /// <summary>
        /// Signals a panic state for unhandled errors or errors which may not be fully reported.
        /// </summary>
        /// <param name="fmt">The message to signal panic state</param>
        /// <param name="obj">The associated Unity object for the message</param>
        /// <param name="args"></param>
        [Conditional("DORNEMEX_ENABLE_ASSERT")]
        public static void Panic(UnityEngine.Object obj, String fmt, params System.Object[] args)
        {
            // A panic is an assertion that always fails, so it always logs and throws when asserts
            // are compiled in.
            _assert(false, panic_msg, obj, fmt, args);
        }

        /// <summary>
        /// Signals a panic state for unhandled errors or errors which may not be fully reported.
        /// </summary>
        /// <param name="fmt">The message to signal panic state</param>
        /// <param name="args"></param>
        [Conditional("DORNEMEX_ENABLE_ASSERT")]
        public static void Panic(String fmt, params System.Object[] args)
        {
            _assert(false, panic_msg, null, fmt, args);
        }
    }
}
