<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.Topics" %>
<%@ Register TagPrefix="vd" Namespace="ValvoDex" Assembly="ValvoDex" %>
<p><asp:HyperLink id="HomeLinkTop" runat="server" /> &gt; <asp:Label id="ForumLabelTop" runat="server" /></p>
<p><asp:Label id="ResultLabel" runat="server" /></p>
<asp:Label id="NewTopicLink" runat="server"><a href="#newtopic">New topic</a></asp:Label>
<asp:LinkButton id="MarkReadButton" runat="server" Text="Mark forum read" OnClick="MarkForumRead" />
<asp:Label id="NoTopicsLabel" runat="server" Text="There are no topics in this forum." />
<asp:Panel id="TopicPanel" runat="server">
<div id="ResultGrid" runat="server">
<table border="1" width="100%">
<tr id="TopPagerRow" runat="server"><td colspan="5"><asp:Label id="TopPager" runat="server" /></td></tr>
<tr><th></th><th>Topic</th><th>Replies</th><th>Views</th><th>Last post</th></tr>
<asp:Repeater id="TopicRepeater" runat="server">
<ItemTemplate>
<tr class="topic">
<td><%# DataBinder.Eval(Container.DataItem, "Status") %></td>
<td><a href="Default.aspx?mode=thread&amp;TopicID=<%# ((ValvoDex.Topic)DataBinder.Eval(Container.DataItem, "objTopic")).TopicID %>"><%# Server.HtmlEncode(((ValvoDex.Topic)DataBinder.Eval(Container.DataItem, "objTopic")).Title) %></a>
 <%# DataBinder.Eval(Container.DataItem, "Pager") %></td>
<td><%# ((ValvoDex.Topic)DataBinder.Eval(Container.DataItem, "objTopic")).Replies %></td>
<td><%# ((ValvoDex.Topic)DataBinder.Eval(Container.DataItem, "objTopic")).Views %></td>
<td><%# DataBinder.Eval(Container.DataItem, "LastPostTime") %> by <%# Server.HtmlEncode(((ValvoDex.Topic)DataBinder.Eval(Container.DataItem, "objTopic")).LastPostName) %></td>
</tr>
</ItemTemplate>
</asp:Repeater>
<tr id="BottomPagerRow" runat="server"><td colspan="5"><asp:Label id="BottomPager" runat="server" /></td></tr>
</table>
</div>
</asp:Panel>
<asp:HyperLink id="RegisterToPostLink" runat="server" NavigateUrl="~/Default.aspx?mode=member" Text="Register or log in to post." />
<asp:Panel id="ReplyPanel" runat="server">
<a name="newtopic"></a><h3>New topic</h3>
Title <asp:TextBox id="NewTopicTitle" runat="server" MaxLength="100" /><br />
<vd:RichText id="PostBox" runat="server" /><br />
<asp:CheckBox id="ShowSigCheckBox" runat="server" Text="Show signature" />
<asp:CheckBox id="NotifyCheckBox" runat="server" Text="E-mail me replies" />
<asp:LinkButton id="SubmitNewTopicButton" runat="server" Text="Post new topic" OnClick="MakeNewTopic" />
</asp:Panel>
<p>Jump to: <asp:PlaceHolder id="JumpTo" runat="server" /></p>
<p><asp:HyperLink id="HomeLinkBottom" runat="server" /> &gt; <asp:Label id="ForumLabelBottom" runat="server" /></p>
