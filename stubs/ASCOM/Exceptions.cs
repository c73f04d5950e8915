// Stands in for the ASCOM Platform's exceptions: those that the driver in src/ throws, with the
// constructors that it uses.
using System;

namespace ASCOM
{
    /// <summary>
    /// These derive straight from Exception, unlike the platform's, which derive from
    /// DriverException and carry an ASCOM error number.
    /// </summary>
    public class ActionNotImplementedException : Exception
    {
        public ActionNotImplementedException(string message) : base(message) { }
    }

    public class NotConnectedException : Exception
    {
        public NotConnectedException(string message) : base(message) { }
    }

    public class PropertyNotImplementedException : Exception
    {
        public PropertyNotImplementedException(string property, bool accessorSet)
            : base("Property " + (accessorSet ? "write " : "read ") + property + " is not implemented in this driver.")
        {
        }
    }

    public class MethodNotImplementedException : Exception
    {
        public MethodNotImplementedException(string method)
            : base("Method " + method + " is not implemented in this driver.")
        {
        }
    }

    public class InvalidValueException : Exception
    {
        public InvalidValueException(string message) : base(message) { }

        public InvalidValueException(string propertyOrMethod, string value, string range)
            : base(propertyOrMethod + ": " + value + " is not valid; the range is " + range + ".")
        {
        }
    }

    public class ValueNotSetException : Exception
    {
        public ValueNotSetException(string message) : base(message) { }
    }
}
