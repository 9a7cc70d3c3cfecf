<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.Activate" %>
<p><asp:Label id="ResultLabel" runat="server" /></p>
<asp:Panel id="ActivatePanel" runat="server">
E-mail <asp:TextBox id="EmailBox" runat="server" />
Activation code <asp:TextBox id="CodeBox" runat="server" Columns="40" />
<asp:LinkButton id="ActivateButton" runat="server" Text="Activate" OnClick="DoActivate" />
</asp:Panel>
