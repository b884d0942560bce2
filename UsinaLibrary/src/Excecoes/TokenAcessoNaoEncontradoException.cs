/*
 * Exception subclass that only marks a failure by its type; the Exception base class handles the
 * message, the inner exception and serialization.
 */
using System;
using System.Runtime.Serialization;

namespace UsinaLibrary.Excecoes
{
    public class TokenAcessoNaoEncontradoException : Exception
    {

        /// <summary>
        /// The parameterless form leaves Message at the default text supplied by Exception.
        /// </summary>
        public TokenAcessoNaoEncontradoException()
        {
        }
        public TokenAcessoNaoEncontradoException(string message)
            : base(message)
        {
        }

        public TokenAcessoNaoEncontradoException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected TokenAcessoNaoEncontradoException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
