<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.SendPrivateMessage" %>
<p><asp:Label id="ResultLabel" runat="server" /></p>
<asp:Panel id="SendPanel" runat="server">
To <asp:Label id="ToLabel" runat="server" /><br />
Subject <asp:TextBox id="SubjectBox" runat="server" /><br />
<asp:TextBox id="BodyBox" runat="server" TextMode="MultiLine" Rows="10" Columns="60" /><br />
<asp:LinkButton id="SendButton" runat="server" Text="Send" OnClick="SendMessage" />
</asp:Panel>
