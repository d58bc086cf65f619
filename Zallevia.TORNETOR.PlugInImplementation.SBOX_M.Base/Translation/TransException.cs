/*
 * Exception type that carries only a caller-supplied text message.
 */
using System;
using System.Resources;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation
{
    public class TransException : Exception
    {
        /// <summary>
        /// No inner exception can be attached through this constructor.
        /// </summary>
        public TransException(string message) : base(message)
        {
        }
    }
}
