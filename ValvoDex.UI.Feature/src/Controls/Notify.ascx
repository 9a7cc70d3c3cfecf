<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.NotifyTopics" %>
<p><asp:Label id="ResultLabel" runat="server" /></p>
<table border="1" width="100%">
<tr><th>Topic</th><th>Replies</th><th>Last post</th></tr>
<asp:Literal id="TopicTable" runat="server" EnableViewState="false" />
</table>
