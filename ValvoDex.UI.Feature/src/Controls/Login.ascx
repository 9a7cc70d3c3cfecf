<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.Login" %>
<p><asp:Label id="ResultLabel" runat="server" /></p>
E-mail <asp:TextBox id="EmailBox" runat="server" />
Password <asp:TextBox id="PasswordBox" runat="server" TextMode="Password" />
<asp:CheckBox id="SaveLoginCheckBox" runat="server" Text="Remember me" />
<asp:LinkButton id="LoginButton" runat="server" Text="Log in" OnClick="DoLogin" />
