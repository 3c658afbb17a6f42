/*
 * An exception that carries only a message, for SCAIP message errors.
 */
using System;

namespace ProtocolUtilities.SCAIP
{
    public class InvalidSCAIPMessageException : Exception
    {
        public InvalidSCAIPMessageException(string message) : base(message)
        {
        }
    }
}
