/*
 * Declares an exception for invalid arguments, whose three constructors pass any message and inner
 * exception straight to the base class.
 */
using System;


// These are custom FSE exceptions.

namespace Alviria.Revit.Ixnotec.Exceptions
{
    [Serializable()]
    public class InvalidArgumentException : System.Exception
    {
        public InvalidArgumentException(string message, Exception inner) : base (message, inner) { }
        public InvalidArgumentException(string message) : base (message) { }
        public InvalidArgumentException() : base() { }
    }
}
