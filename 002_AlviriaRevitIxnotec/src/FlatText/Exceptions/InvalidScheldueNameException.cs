/*
 * Defines three exception types for rejected schedule input: a bad schedule name, a wrong number
 * of parameters, and a bad axis definition. Each can carry the name of the offending schedule
 * alongside the message.
 */
using System;

namespace Alviria.Revit.Ixnotec.FlatText.Exceptions
{
    /// <summary>
    /// スケジュール名が不正のときの例外
    /// </summary>
    public class InvalidScheldueNameException : Exception
    {
        /// <summary>
        /// Stays empty unless the constructor taking a message and a name is used; the other
        /// constructors only pass through to Exception.
        /// </summary>
        private System.String _scheldueName = System.String.Empty;

        /// <summary>
        /// The second argument is the schedule name, not an inner exception, and that is what
        /// separates this overload from the one taking Exception.
        /// </summary>
        public InvalidScheldueNameException(System.String message, System.String scheldueName)
        :
            base(message)
        {
            _scheldueName = scheldueName;
        }

        /// <summary>
        /// Wrapping an inner exception leaves ScheldueName empty.
        /// </summary>
        public InvalidScheldueNameException(System.String message, Exception inner)
        :
            base(message, inner)
        {

        }

        public InvalidScheldueNameException(System.String message)
        :
            base(message)
        {

        }

        public InvalidScheldueNameException()
        :
            base()
        {

        }

        public System.String ScheldueName
        {
            get
            {
                return _scheldueName;
            }
        }
    }

    /// <summary>
    /// パラメータの数が不正のときの例外
    /// </summary>
    public class InvalidParametersNumberException : Exception
    {
        /// <summary>
        /// Follows the same rule as above: it is filled only by the constructor that takes a
        /// schedule name.
        /// </summary>
        private System.String _scheldueName = System.String.Empty;

        public InvalidParametersNumberException(System.String message, System.String scheldueName)
        :
 base(message)
        {
            _scheldueName = scheldueName;
        }

        public InvalidParametersNumberException(System.String message, Exception inner)
        :
            base(message, inner)
        {

        }

        public InvalidParametersNumberException(System.String message)
        :
            base(message)
        {

        }

        public InvalidParametersNumberException()
        :
            base()
        {

        }

        public System.String ScheldueName
        {
            get
            {
                return _scheldueName;
            }
        }
    }

    /// <summary>
    /// 軸の定義が不正のときの例外
    /// </summary>
    public class InvalidAxisTypeException : Exception
    {
        /// <summary>
        /// Filled only by the two-string constructor, so code catching this exception should expect
        /// an empty string otherwise.
        /// </summary>
        private System.String _scheldueName = System.String.Empty;

        public InvalidAxisTypeException(System.String message, System.String scheldueName)
        :
            base(message)
        {
            _scheldueName = scheldueName;
        }

        public InvalidAxisTypeException(System.String message, Exception inner)
        :
            base(message, inner)
        {

        }

        public InvalidAxisTypeException(System.String message)
        :
            base(message)
        {

        }

        public InvalidAxisTypeException()
        :
            base()
        {

        }

        public System.String ScheldueName
        {
            get
            {
                return _scheldueName;
            }
        }
    }
}
