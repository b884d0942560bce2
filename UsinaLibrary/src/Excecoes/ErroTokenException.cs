/*
 * Exception subclass with no added members; its four constructors mirror those of Exception and
 * forward their arguments unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace UsinaLibrary.Excecoes
{
    public class ErroTokenException : Exception
    {

        public ErroTokenException()
        {
        }
        /// <summary>
        /// The base stores this text as the Message property.
        /// </summary>
        public ErroTokenException(string message)
            : base(message)
        {
        }

        public ErroTokenException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ErroTokenException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
