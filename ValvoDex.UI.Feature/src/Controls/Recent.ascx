<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.Recent" %>
<p><asp:HyperLink id="HomeLinkTop" runat="server" /> &gt; Recent topics</p>
<p>Topics with posts in the last
<asp:DropDownList id="TimeSpanDropDown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="TimeSpanChange">
<asp:ListItem Value="1">day</asp:ListItem>
<asp:ListItem Value="7">week</asp:ListItem>
<asp:ListItem Value="30">month</asp:ListItem>
<asp:ListItem Value="365">year</asp:ListItem>
</asp:DropDownList></p>
<asp:Label id="NoTopicsLabel" runat="server" Text="There are no topics in this time span." />
<asp:Panel id="ResultGrid" runat="server">
<table border="1" width="100%">
<tr id="TopPagerRow" runat="server"><td colspan="5"><asp:Label id="TopPager" runat="server" /></td></tr>
<tr><th></th><th>Topic</th><th>Forum</th><th>Replies</th><th>Last post</th></tr>
<asp:Repeater id="TopicRepeater" runat="server">
<ItemTemplate>
<tr class="topic">
<td><%# DataBinder.Eval(Container.DataItem, "Status") %></td>
<td><a href="Default.aspx?mode=thread&amp;TopicID=<%# ((ValvoDex.Topic)DataBinder.Eval(Container.DataItem, "objTopic")).TopicID %>"><%# Server.HtmlEncode(((ValvoDex.Topic)DataBinder.Eval(Container.DataItem, "objTopic")).Title) %></a>
 <%# DataBinder.Eval(Container.DataItem, "Pager") %></td>
<td><%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "ForumTitle")) %></td>
<td><%# ((ValvoDex.Topic)DataBinder.Eval(Container.DataItem, "objTopic")).Replies %></td>
<td><%# DataBinder.Eval(Container.DataItem, "LastPostTime") %> by <%# Server.HtmlEncode(((ValvoDex.Topic)DataBinder.Eval(Container.DataItem, "objTopic")).LastPostName) %></td>
</tr>
</ItemTemplate>
</asp:Repeater>
<tr id="BottomPagerRow" runat="server"><td colspan="5"><asp:Label id="BottomPager" runat="server" /></td></tr>
</table>
</asp:Panel>
<p><asp:HyperLink id="HomeLinkBottom" runat="server" /></p>
