/*
 * Sends a notification mail about one topic, on a background thread, to every address on its
 * notify list except one. Send keeps the current HttpContext alive through a GCHandle, since
 * HttpContext.Current isn't set on the new thread. Mailer reads the context back, resolves the
 * data layer with it and frees the handle when done. Set the properties before Send, because the
 * worker reads them as it runs.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Threading;
using System.Web;
using System.Web.Mail;
using System.Runtime.InteropServices;

namespace ValvoDex
{
	public class NotifyMailer
	{
		private int _TopicID;
		private string _Subject;
		private string _Message;
		private string _EmailExclude;

		public NotifyMailer()
		{
			_TopicID = 0;
			_Subject = "";
			_Message = "";
			_EmailExclude = "";
		}

		/// <summary>
		/// A Normal handle keeps the context reachable, not pinned, until Mailer calls Free.
		/// </summary>
		protected GCHandle appHandle;
		public void Send()
		{
			appHandle = GCHandle.Alloc(HttpContext.Current, GCHandleType.Normal);
			ThreadStart mailerWorker = new ThreadStart(Mailer);
			Thread outputThread = new Thread(mailerWorker);
			outputThread.Start();
		}

		public int TopicID
		{
			get
			{
				return _TopicID;
			}
			set
			{
				_TopicID = value;
			}
		}

		public string Subject
		{
			get
			{
				return _Subject;
			}
			set
			{
				_Subject = value;
			}
		}

		public string Message
		{
			get
			{
				return _Message;
			}
			set
			{
				_Message = value;
			}
		}

		public string EmailExclude
		{
			get
			{
				return _EmailExclude;
			}
			set
			{
				_EmailExclude = value;
			}
		}

		private void Mailer()
		{
			// A failed send is skipped, the rest still go out; only the stack trace of the last
			// failure is kept in application state.
			HttpContext context = (HttpContext)appHandle.Target;

			try
			{
				IValvoDexData data = Data.Methods(context);
				ArrayList emails = data.GetNotifyEmail(_TopicID);

				foreach (string email in emails)
					if (email != _EmailExclude)
						try
						{
							MailMessage mail = new MailMessage();
							mail.To = email;
							mail.From = ConfigurationSettings.AppSettings["ValvoDexMailerAddress"];
							mail.Subject = _Subject;
							// The signature follows after one blank line.
							mail.Body = _Message + "\r\n\r\n" + ConfigurationSettings.AppSettings["ValvoDexEmailSignature"];
							SmtpMail.SmtpServer = ConfigurationSettings.AppSettings["ValvoDexSmtpServer"];
							SmtpMail.Send(mail);
						}
						catch (Exception ex)
						{
							context.Application["mailer error"] = ex.StackTrace;
						}
			}
			catch (Exception ex)
			{
				context.Application["mailer error"] = ex.StackTrace;
			}
			// Reached on both paths because every exception is caught above.
			appHandle.Free();
		}

	}
}
