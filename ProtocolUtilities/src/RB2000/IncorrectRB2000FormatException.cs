/*
 * Exception type in the RB2000 namespace whose only constructor sets no message.
 */
using System;

namespace ProtocolUtilities.RB2000
{
    public class IncorrectRB2000FormatException : Exception
    {
        public IncorrectRB2000FormatException()
        {
        }
    }
}
