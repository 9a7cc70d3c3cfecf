<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.CategoryList" %>
<table border="1" width="100%">
<tr><th>Forum</th><th>Last post</th></tr>
<asp:Literal id="ForumTable" runat="server" EnableViewState="false" />
</table>
<p><asp:Label id="StatsLabel" runat="server" /></p>
<p><asp:Label id="OnlineLabel" runat="server" /></p>
