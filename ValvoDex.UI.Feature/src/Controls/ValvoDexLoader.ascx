<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.ValvoDexLoader" %>
<table width="100%">
<tr><td>
<a href="Default.aspx">Forums</a> |
<a href="Default.aspx?mode=recent">Recent topics</a> |
<a href="Default.aspx?mode=search">Search</a>
<asp:Panel id="LoggedInPanel" runat="server">
Signed in as <%= Page.User.Identity.Name %> |
<a href="Default.aspx?mode=privatemessages">Private messages</a> (<asp:Label id="PrivateMessageCountLabel" runat="server" /> new) |
<asp:HyperLink id="YourPostsLink" runat="server" Text="Your posts" /> |
<a href="Default.aspx?mode=notify">Subscriptions</a> |
<a href="Default.aspx?mode=favorites">Favorites</a> |
<a href="Default.aspx?mode=member">Profile</a> |
<asp:LinkButton id="LogoutButton" runat="server" Text="Log out" OnClick="DoLogout" />
</asp:Panel>
<asp:Panel id="NotLoggedInPanel" runat="server">
E-mail <asp:TextBox id="Email" runat="server" />
Password <asp:TextBox id="Password" runat="server" TextMode="Password" />
<asp:CheckBox id="SaveLoginCheckBox" runat="server" Text="Remember me" />
<asp:LinkButton id="LoginButton" runat="server" Text="Log in" OnClick="DoLogin" />
<asp:Label id="ResultLabel" runat="server" />
| <a href="Default.aspx?mode=member">Register</a>
</asp:Panel>
</td></tr>
<tr><td><asp:PlaceHolder id="CorePlaceHolder" runat="server" /></td></tr>
</table>
