/*
 * Declares the log levels and the contracts for formatter and handler. A formatter turns a level
 * plus either a structured message with fields, or a format string with arguments and a Unity
 * object, into text. A handler takes the same inputs, records them, and has Close.
 */
using System;
using UnityEngine;

namespace DORNEMEX.Debug
{

    public enum LogLevel
    {
        Report,
        Warning,
        Panic,
        UnityReport,
        UnityWarning,
        UnityPanic
    }

    public interface ILogFormatter
    {
        string FormatStructured(LogLevel l, string message, LogFields fields);
        string Format(LogLevel l, UnityEngine.Object context, string fmt, params object[] args);
    }
    public interface ILogHandler
    {
        void LogStructured(LogLevel l, string message, LogFields fields);
        void Log(LogLevel l, UnityEngine.Object context, string fmt, params object[] args);
        void Close();
    }
}
