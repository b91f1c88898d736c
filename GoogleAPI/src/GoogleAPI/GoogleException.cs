/*
 * The calendar readers throw this exception; its Type tells whether a call failed from a lost
 * connection or for another reason.
 */
using System;

namespace GoogleAPI
{
    public class GoogleException : Exception
    {
        public GoogleException(ExceptionType type)
        {

            Type = type;
        }
        public ExceptionType Type { get; set; }
    }

    public enum ExceptionType
    {
        Unknown,
        NoInternetConnection

    }
}
