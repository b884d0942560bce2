/*
 * Exception subclass that carries nothing beyond Exception's message and inner exception, so
 * callers can catch it separately by type.
 */
using System;
using System.Runtime.Serialization;

namespace UsinaLibrary.Excecoes
{
    public class ErroLoginException : Exception
    {

        public ErroLoginException()
        {
        }
        public ErroLoginException(string message)
            : base(message)
        {
        }

        public ErroLoginException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor; the base restores the message and inner exception from info.
        /// </summary>
        protected ErroLoginException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
