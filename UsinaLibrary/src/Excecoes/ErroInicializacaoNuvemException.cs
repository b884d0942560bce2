/*
 * Exception subclass with no extra fields, whose constructors only pass the message and inner
 * exception through to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace UsinaLibrary.Excecoes
{
    public class ErroInicializacaoNuvemException : Exception
    {

        public ErroInicializacaoNuvemException()
        {
        }
        public ErroInicializacaoNuvemException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The inner exception is kept as InnerException, so the underlying cause stays attached
        /// when this is thrown.
        /// </summary>
        public ErroInicializacaoNuvemException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ErroInicializacaoNuvemException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
