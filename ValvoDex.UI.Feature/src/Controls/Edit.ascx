<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.Edit" %>
<%@ Register TagPrefix="vd" Namespace="ValvoDex" Assembly="ValvoDex" %>
<p><asp:Label id="ResultLabel" runat="server" /></p>
<asp:Panel id="EditPanel" runat="server">
<vd:RichText id="PostBox" runat="server" /><br />
<asp:CheckBox id="ShowSigCheckBox" runat="server" Text="Show signature" />
<asp:LinkButton id="SaveButton" runat="server" Text="Save" OnClick="SavePost" />
</asp:Panel>
<p><asp:HyperLink id="BackLink" runat="server" Text="Back to the topic" /></p>
