/*
 * Exception with no message or inner exception; only its type tells callers what went wrong.
 */
using System;

namespace AirWare.UI.Util
{
    internal class InvalidUseCaseException : Exception
    {
        public InvalidUseCaseException()
        { }
    }
}
