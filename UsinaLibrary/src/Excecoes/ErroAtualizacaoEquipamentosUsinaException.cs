/*
 * Exception type that adds no state to Exception; each constructor forwards to its matching base
 * constructor, so it differs from Exception only by its type.
 */
using System;
using System.Runtime.Serialization;

namespace UsinaLibrary.Excecoes
{
    public class ErroAtualizacaoEquipamentosUsinaException : Exception
    {

        public ErroAtualizacaoEquipamentosUsinaException()
        {
        }
        public ErroAtualizacaoEquipamentosUsinaException(string message)
            : base(message)
        {
        }

        public ErroAtualizacaoEquipamentosUsinaException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Lets the runtime rebuild the exception from serialized data, with the base restoring the
        /// message and inner exception from info.
        /// </summary>
        protected ErroAtualizacaoEquipamentosUsinaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
