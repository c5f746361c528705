/*
 * Declares an exception for invalid arguments, with the usual three constructors.
 */
using System;

namespace Alviria.Revit.Ixnotec.FlatText.Exceptions
{
    [Serializable]
    public class InvalidArgumentException : Exception
    {
        /// <summary>
        /// Keeps inner as the cause of this exception.
        /// </summary>
        public InvalidArgumentException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public InvalidArgumentException(string message)
            : base(message)
        {
        }

        public InvalidArgumentException()
        {
        }
    }
}
