<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.Info" %>
<p><asp:Label id="ResultLabel" runat="server" /></p>
<asp:Panel id="InfoPanel" runat="server">
<table border="1">
<tr><td>Name</td><td><asp:Label id="NameLabel" runat="server" /></td></tr>
<tr><td>Posts</td><td><asp:Label id="PostsLabel" runat="server" /> (<asp:HyperLink id="PostsLink" runat="server" Text="topics" />)</td></tr>
<tr><td>Status</td><td><asp:Label id="OnlineLabel" runat="server" /></td></tr>
<asp:PlaceHolder id="DetailHolder" runat="server">
<tr><td>Location</td><td><asp:Label id="LocLabel" runat="server" /></td></tr>
<tr><td>Birthday</td><td><asp:Label id="DOBLabel" runat="server" /></td></tr>
<tr><td>Web</td><td><asp:Label id="WebLabel" runat="server" /></td></tr>
<tr><td>Messengers</td><td><asp:Label id="MessengerLabel" runat="server" /></td></tr>
<tr><td></td><td><asp:HyperLink id="EmailLink" runat="server" Text="Send an e-mail" /></td></tr>
</asp:PlaceHolder>
<tr><td></td><td><asp:HyperLink id="PmLink" runat="server" Text="Send a private message" /></td></tr>
</table>
</asp:Panel>
