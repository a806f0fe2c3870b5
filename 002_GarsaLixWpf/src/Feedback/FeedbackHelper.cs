/*
 * Sends feedback messages by email and turns them into text. The SendMessage overloads chain
 * together: default addresses first, then a subject built from the product name, the version, and
 * either the exception type or the feedback type, then the SMTP send with the pretty-printed body.
 * GetMessageXml and GetMessageText render a message through XmlSerializer or PrettySerializer.
 * GetTextDump saves the settings and then returns a file's text, reporting any failure as text
 * instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Windows;
using System.Xml.Serialization;

namespace GarsaLix.Wpf.Feedback
{
	public static class FeedbackHelper
	{
		public static void SendMessage(FeedbackMessage message)
		{
			string to = "feedback@helper.example";
			string from = "errors@helper.example";

			SendMessage(to, from, message);
		}

		public static void SendMessage(string to, string from, FeedbackMessage message)
		{
			string subject;
			// Example: product P, version 1.2 and exception type X give the subject "P/1.2:X";
			// without an exception, the feedback type's name takes the place of X.
			if (message.FeedbackType == FeedbackType.Exception && message.Exception != null)
			{
				subject = message.Exception.ExceptionType;
			}
			else
			{
				subject = message.FeedbackType.ToString();
			}
			subject = string.Format("{0}/{1}:{2}", message.ProductName, message.ProductVersion, subject);
			SendMessage(to, from, message, subject);
		}

		public static void SendMessage(string to, string from, FeedbackMessage message, string subject)
		{
			string messageString = GetMessageText(message);

			var netMessage = new MailMessage(from, to, subject, messageString);
			netMessage.BodyEncoding = System.Text.Encoding.UTF8;

			string address = "smtp.gmail.com";

			// Port 587 with EnableSsl upgrades the connection through STARTTLS; Timeout is in
			// milliseconds, so 20000 is 20 seconds.
			var client = new SmtpClient(address, 587);
			client.EnableSsl = true;
			client.Timeout = 20000;
			client.Credentials = new NetworkCredential(from, "<SMTP_PASSWORD>");
			// Send is synchronous and throws on failure; this method leaves those exceptions to
			// its caller.
			client.Send(netMessage);
		}

		public static string GetMessageXml(FeedbackMessage message)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(FeedbackMessage));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, message);
			return writer.ToString();
		}

		public static string GetMessageText(FeedbackMessage message)
		{
			PrettySerializer serializer = new PrettySerializer();
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, message);
			return writer.ToString();
		}

		public static string GetTextDump(string filepath)
		{
			try
			{
				//force any unsaved config to be saved
				var settings = GarsaLix.Configuration.HHSettingsManager.Default;
				// Saving first flushes pending settings, so the file read below reflects them.
				settings.Save();

				// FileShare.ReadWrite lets the read succeed while another handle still has the
				// file open for writing.
				using (var file = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (var reader = new StreamReader(file))
				return reader.ReadToEnd();
			}
			catch (Exception ex)
			{
				// Any failure, including one from Save, becomes the returned text.
				return string.Format("File could not be retrieved because: {0}", ex.Message);
			}
		}
	}
}
