/*
 * Exception carrying only a message, which goes straight to the base Exception.
 */
using System;

namespace BelowTheStone
{
    class DeprecatedLogicException : Exception
    {
        public DeprecatedLogicException(string message) : base(message) { }
    }
}
