/*
 * Fills a row of contact links for one member, whose People object the host sets through objPeople
 * before load. A member with PeopleID 0 hides the whole control. A member with ShowDetail set gets
 * profile, private message and email links on the configured host page, plus a link for each
 * filled web or messenger field. Other members keep only the profile and message links, which get
 * no address here.
 */
using System;
using System.Configuration;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ValvoDex.UI.Feature.Controls
{
	 public class PostButtons : System.Web.UI.UserControl
	 {
		  protected System.Web.UI.WebControls.HyperLink PmLink;
		  protected System.Web.UI.WebControls.HyperLink ProfileLink;
		  protected System.Web.UI.WebControls.HyperLink EmailLink;
		  protected System.Web.UI.WebControls.HyperLink WebSiteLink;
		  protected System.Web.UI.WebControls.HyperLink AimLink;
		  protected System.Web.UI.WebControls.HyperLink YahooLink;
		  protected System.Web.UI.WebControls.HyperLink MsnLink;
		  protected System.Web.UI.WebControls.HyperLink IcqLink;
		  
		  private People _objPeople;

		  #region Web Form Designer generated code
		  /// <summary>
		  ///		Required method for Designer support - do not modify
		  ///		the contents of this method with the code editor.
		  /// </summary>
		  private void InitializeComponent()
		  {    

		  }
		  #endregion

		  /// <summary>
		  /// Must be assigned before Page_Load runs, since the load handler reads PeopleID with no
		  /// null check.
		  /// </summary>
		  public People objPeople
		  {
				get {return _objPeople;}
				set {_objPeople = value;}
		  }

		  private void Page_Load(object sender, System.EventArgs e)
		  {
				if(_objPeople.PeopleID == 0)
					this.Visible = false;
				else if(_objPeople.ShowDetail)
				{
					this.ProfileLink.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=info&PeopleID=" + _objPeople.PeopleID.ToString();
					this.PmLink.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=sendprivatemessage&PeopleID=" + _objPeople.PeopleID.ToString();
					this.EmailLink.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=email&PeopleID=" + _objPeople.PeopleID.ToString();
					// Each optional link is hidden when its field is an empty string. A filled
					// field sets the address; for example, AIM "abc" gives
					// aim:goIM?screenname=abc.
					if(_objPeople.Web != "")
						this.WebSiteLink.NavigateUrl = _objPeople.Web;
					else
						this.WebSiteLink.Visible = false;
					if(_objPeople.AIM != "")
						this.AimLink.NavigateUrl = "aim:goIM?screenname=" + _objPeople.AIM;
					else
						this.AimLink.Visible = false;
					if(_objPeople.YahooMessenger != "")
						this.YahooLink.NavigateUrl = "ymsgr:sendIM?" + _objPeople.YahooMessenger;
					else
						this.YahooLink.Visible = false;
					// The MSN link gets the same info-page address as ProfileLink, not a messenger
					// address.
					if(_objPeople.MSNMessenger != "")
						this.MsnLink.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=info&PeopleID=" + _objPeople.PeopleID.ToString();
					else
						this.MsnLink.Visible = false;
					if(_objPeople.ICQ != "")
						this.IcqLink.NavigateUrl = "http://wwp.icq.com/" + _objPeople.ICQ;
					else
						this.IcqLink.Visible = false;
				}
				else
				{
					// Without ShowDetail only ProfileLink and PmLink stay visible, and they keep
					// whatever address the markup gives them.
					this.EmailLink.Visible = false;
					this.WebSiteLink.Visible = false;
					this.AimLink.Visible = false;
					this.YahooLink.Visible = false;
					this.MsnLink.Visible = false;
					this.IcqLink.Visible = false;
				}
		  }
	 }
}
