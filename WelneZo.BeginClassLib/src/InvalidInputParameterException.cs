/*
 * Exception whose message goes straight to the base Exception constructor.
 */
using System;

namespace WelneZo
{
    public class InvalidInputParameterException : Exception
    {
        public InvalidInputParameterException(String message)
            : base(message)
        {
        }
    }
}
