/*
 * Defines two serializable exceptions for a module that failed to load. The second one carries a
 * nested exception besides the usual inner one, and its ToString prints the type, the message, the
 * primary (inner) exception and the nested exception in labelled blocks. GetObjectData stores the
 * nested exception under "NestedException" and the protected constructor reads it back under the
 * same key. GC.KeepAlive(this) keeps the instance reachable until that point in each method.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace b {

[Serializable]
[SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
class ModuleLoadException : Exception {
    public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

    protected ModuleLoadException(SerializationInfo info, StreamingContext context): base(info, context) {}

    public ModuleLoadException(string message, Exception innerException): base(message, innerException) {}

    public ModuleLoadException(string message): base(message) {}
}

[Serializable]
[SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
class ModuleLoadExceptionHandlerException : ModuleLoadException {
    /// <summary>
    /// Slots are {0} exception type, {1} message, {2} primary (inner) exception text and {3} nested
    /// exception text.
    /// </summary>
    const string formatString
    = "\n"
    + "{0}: {1}\n"
    + "--- Start of primary exception ---\n"
    + "{2}\n"
    + "--- End of primary exception ---\n"
    + "\n"
    + "--- Start of nested exception ---\n"
    + "{3}\n"
    + "--- End of nested exception ---\n"
    ;

    Exception nestedException;

    protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context): base(info, context) {
        // The key and type must match what GetObjectData adds, or deserialization fails to find
        // the value.
        NestedException = (Exception) info.GetValue("NestedException", typeof(Exception));
        GC.KeepAlive(this);
    }

    public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException): base(message, innerException) {
        NestedException = nestedException;
    }

    public Exception NestedException {
        get { return nestedException; }
        set { nestedException = value; }
    }

    public override string ToString() {
        string innerExceptionString;
        string nestedExceptionString;

        // A missing inner or nested exception leaves an empty block between its start and end
        // markers.
        innerExceptionString = (InnerException != null) ? InnerException.ToString() : String.Empty;
        nestedExceptionString = (NestedException != null) ? NestedException.ToString() : String.Empty;

        string result;
        // A null Message prints as empty, and formatting uses the current culture.
        result = String.Format(CultureInfo.CurrentCulture, formatString, GetType(), (Message != null) ? Message : String.Empty, innerExceptionString, nestedExceptionString);
        GC.KeepAlive(this);
        return result;
    }

    [System.Security.SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
        base.GetObjectData(info, context);
        // Written after the base data so the serialization constructor can restore the nested
        // exception beside the standard fields.
        info.AddValue("NestedException", NestedException, typeof(Exception));
        GC.KeepAlive(this);
    }
}

}  // b
