/*
 * An exception whose Message appends caller-supplied text to the default message of the base
 * exception.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	//*******************************************************************
	public class CustomException : Exception
	{
		String m_strExceptionInfo = "";
		//*****************************
		public CustomException() : base()
		{
		}
		//*****************************
		public CustomException(string strExceptionInfo) : base()
		{
			// The base constructor gets no message, so the base message is the framework's default
			// text.
			m_strExceptionInfo = strExceptionInfo;
		}

		//*****************************
		public override string Message
		{
			get
			{
				String strMessage = base.Message;
				// The field is null only when null was passed in; the text is appended with no
				// separator.
				if (m_strExceptionInfo!=null)
				{
					strMessage += m_strExceptionInfo;
				}
				return strMessage;
			}
		}
	}
}
