/*
 * HTTP module that gives each authenticated request a GenericPrincipal carrying roles from the
 * data layer, and keeps the online-user list in step with a "pfsession" cookie.
 * AuthenticateRequest runs first and sets context.User, which AcquireRequestState then reads to
 * decide how to register the visitor. A timer started in Init calls
 * OnlineUsers.ClearExpiredSessions every minute.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Security;

namespace ValvoDex
{
	public class Module : IHttpModule
	{
		private Timer userSessionUpdateTimer;

		public void Init(HttpApplication context)
		{
			context.Application["MailerStatus"] = "All Mailings Complete";
			context.AuthenticateRequest += new EventHandler(context_AuthenticateRequest);
			context.AcquireRequestState += new EventHandler(context_AcquireRequestState);
			// The first run comes after 60 seconds, then one every 60; the HttpContext captured
			// here is passed to every run.
			userSessionUpdateTimer = new Timer(new TimerCallback(SessionUpdater), context.Context, 60000, 60000);
		}

		public void Dispose()
		{
			userSessionUpdateTimer.Dispose();
		}

		private void SessionUpdater(object state)
		{
			HttpContext httpContext = (HttpContext) state;
			OnlineUsers.ClearExpiredSessions(httpContext);
		}

		private void context_AuthenticateRequest(object sender, EventArgs e)
		{
			HttpContext context = HttpContext.Current;
			if (context.Request.IsAuthenticated)
			{
				// The principal with its roles is cached per user name for ValvoDexCacheSeconds,
				// so role changes take effect only after it expires.
				object cached = context.Cache["pfuid" + context.User.Identity.Name];
				// Unlike the other cached reads, this one doesn't check ValvoDexCacheData.
				if (cached == null)
				{
					// A GenericIdentity with a non-empty name reports IsAuthenticated as true,
					// which SetSession relies on.
					GenericIdentity userIdentity = new GenericIdentity(context.User.Identity.Name);
					IValvoDexData data = Data.Methods();
					ArrayList userRoles = data.GetPeopleRoles(context.User.Identity.Name);
					string[] roles = new String[userRoles.Count];
					for (int i = 0; i < userRoles.Count; i++)
						roles[i] = userRoles[i].ToString();
					GenericPrincipal principal = new GenericPrincipal(userIdentity, roles);
					context.Cache.Insert("pfuid" + context.User.Identity.Name, principal, null, DateTime.Now.AddSeconds(Convert.ToDouble(ConfigurationSettings.AppSettings["ValvoDexCacheSeconds"])), TimeSpan.Zero);
					context.User = principal;
				}
				else
					context.User = (GenericPrincipal)cached;
			}
		}

		private void context_AcquireRequestState(object sender, EventArgs e)
		{
			HttpApplication application = (HttpApplication)sender;
			HttpContext context = application.Context;

			if (context.Request.Cookies["pfsession"] == null)
				SetSession(context);
			else
				if (OnlineUsers.Update(new Guid(context.Request.Cookies["pfsession"].Value)) == false)
				SetSession(context);
		}

		private void SetSession(HttpContext context)
		{
			People people;
			if (context.User.Identity.IsAuthenticated)
			{
				people = new People(context.User.Identity.Name);
				people.LastTime = DateTime.UtcNow;
				people.Update(false);
				// Removal comes before Add, so the person is then registered under the new session
				// ID.
				OnlineUsers.Remove(people);
			}
			else
				people = new People();

			Guid sessionid = OnlineUsers.Add(people);
			// The cookie has no expiry set, so it lasts only for the browser session.
			HttpCookie cookie = new HttpCookie("pfsession",sessionid.ToString());
			context.Response.Cookies.Add(cookie);
		}
	}
}
