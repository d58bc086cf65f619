/*
 * An exception that adds a stored text to the standard exception message each time Message is
 * read.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    public class CustomException : Exception 
    {
        private string m_strExceptionInfo = "";
        public CustomException(){}

        /// <summary>
        /// The base gets no message, so Message returns the runtime's default text with this string
        /// added directly after it, with no separator.
        /// </summary>
        public CustomException(string strExceptionInfo) 
            : base()
        {
            m_strExceptionInfo = strExceptionInfo;
        }
        
        public override string Message 
        {
            get 
            {
                string strMessage = base.Message;
                if(m_strExceptionInfo != null)
                {
                    strMessage += m_strExceptionInfo;
                }
                return strMessage; 
            }
        }
    }
}
