// Stand-in for the outside SMTP library the plug-in calls (SMTP.SmtpDirect): sends a
// System.Web.Mail message through System.Net.Mail.SmtpClient.
using System;
using System.Diagnostics;
using System.Net.Mail;

namespace SMTP
{
	public class SmtpDirect
	{
		private static string m_strSmtpServer = "";

		/// <summary>The SMTP server: "host" (port 25) or "host:port".</summary>
		public static string SmtpServer
		{
			set { m_strSmtpServer = value; }
		}

		/// <summary>Sends the message (From, To, Subject, Body, Reply-To header, file attachments);
		/// false when the server could not be reached or refused it.</summary>
		public static bool Send(System.Web.Mail.MailMessage oWebMessage)
		{
			string strHost = m_strSmtpServer;
			int iPort = 25;
			int iColon = strHost.LastIndexOf(':');
			if (iColon > 0 && int.TryParse(strHost.Substring(iColon + 1), out iPort))
				strHost = strHost.Substring(0, iColon);
			else
				iPort = 25;

			try
			{
				using (MailMessage oMessage = new MailMessage())
				{
					oMessage.From = ToAddress(oWebMessage.From);
					foreach (string strTo in oWebMessage.To.Split(';', ','))
						if (strTo.Trim().Length > 0)
							oMessage.To.Add(ToAddress(strTo));
					oMessage.Subject = oWebMessage.Subject;
					oMessage.Body = oWebMessage.Body;
					oMessage.IsBodyHtml = (oWebMessage.BodyFormat == System.Web.Mail.MailFormat.Html);
					foreach (System.Collections.DictionaryEntry oHeader in oWebMessage.Headers)
					{
						if (string.Equals((string)oHeader.Key, "Reply-To", StringComparison.OrdinalIgnoreCase))
							oMessage.ReplyToList.Add(ToAddress((string)oHeader.Value));
						else
							oMessage.Headers.Add((string)oHeader.Key, (string)oHeader.Value);
					}
					foreach (System.Web.Mail.MailAttachment oAttachment in oWebMessage.Attachments)
						oMessage.Attachments.Add(new Attachment(oAttachment.Filename));

					using (SmtpClient oClient = new SmtpClient(strHost, iPort))
						oClient.Send(oMessage);
				}
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("SmtpDirect.Send: " + ex.Message);
				return false;
			}
		}

		// A bare name such as a host name (no '@') is qualified as a local address, as an SMTP
		// server does with an unqualified MAIL FROM.
		private static MailAddress ToAddress(string strAddress)
		{
			strAddress = strAddress.Trim();
			if (strAddress.IndexOf('@') < 0)
				return new MailAddress(strAddress + "@localhost", strAddress);
			return new MailAddress(strAddress);
		}
	}
}
