<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.Thread" %>
<%@ Register TagPrefix="vd" Namespace="ValvoDex" Assembly="ValvoDex" %>
<%@ Register TagPrefix="vd" TagName="PostButtons" Src="PostButtons.ascx" %>
<p><asp:HyperLink id="HomeLinkTop" runat="server" /> &gt; <asp:HyperLink id="ForumLinkTop" runat="server" /> &gt; <asp:Label id="TopicLabelTop" runat="server" /></p>
<p><asp:Label id="ResultLabel" runat="server" /></p>
<p>
<asp:LinkButton id="NextOldTopButton" runat="server" Text="&lt; Older topic" CommandName="Old" OnClick="GoToNext" /> |
<asp:LinkButton id="NextNewTopButton" runat="server" Text="Newer topic &gt;" CommandName="New" OnClick="GoToNext" /> |
<asp:HyperLink id="NewestPostLink" runat="server" Text="Newest unread post" />
<asp:Label id="ReplyLink" runat="server"> | <a href="#reply">Reply</a></asp:Label>
</p>
<asp:CheckBox id="NotifyNonContributeCheckBox" runat="server" Text="E-mail me replies" AutoPostBack="true" OnCheckedChanged="NotifyChange" />
<asp:CheckBox id="FavoriteCheckBox" runat="server" Text="Favorite" AutoPostBack="true" OnCheckedChanged="FavoritesChange" />
<asp:Panel id="PostPanel" runat="server">
<table id="TopPagerRow" runat="server"><tr><td><asp:Label id="TopPager" runat="server" /></td></tr></table>
<table border="1" width="100%">
<asp:Repeater id="PostRepeater" runat="server">
<ItemTemplate>
<tr class="post">
<td valign="top" width="150"><a name="<%# DataBinder.Eval(Container.DataItem, "PostID") %>"></a>
<b><%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "Name")) %></b><br />
<%# DataBinder.Eval(Container.DataItem, "Avatar") %>
Posts: <%# DataBinder.Eval(Container.DataItem, "Posts") %><br />
<%# DataBinder.Eval(Container.DataItem, "Online") %></td>
<td valign="top"><%# DataBinder.Eval(Container.DataItem, "PostTime") %> <%# DataBinder.Eval(Container.DataItem, "IP") %>
<a href="Default.aspx?mode=thread&amp;TopicID=<%# Request.QueryString["TopicID"] %>&amp;quote=<%# DataBinder.Eval(Container.DataItem, "PostID") %>#reply">Quote</a>
<a href="Default.aspx?mode=edit&amp;PostID=<%# DataBinder.Eval(Container.DataItem, "PostID") %>">Edit</a>
<div class="fulltext"><%# DataBinder.Eval(Container.DataItem, "FullText") %></div>
<vd:PostButtons runat="server" objPeople='<%# (ValvoDex.People)DataBinder.Eval(Container.DataItem, "objPeople") %>' />
</td>
</tr>
</ItemTemplate>
</asp:Repeater>
</table>
<table id="BottomPagerRow" runat="server"><tr><td><asp:Label id="BottomPager" runat="server" /></td></tr></table>
</asp:Panel>
<p>
<asp:LinkButton id="NextOldBottomButton" runat="server" Text="&lt; Older topic" CommandName="Old" OnClick="GoToNext" /> |
<asp:LinkButton id="NextNewBottomButton" runat="server" Text="Newer topic &gt;" CommandName="New" OnClick="GoToNext" />
</p>
<asp:HyperLink id="RegisterToPostLink" runat="server" NavigateUrl="~/Default.aspx?mode=member" Text="Register or log in to reply." />
<asp:Panel id="ReplyPanel" runat="server">
<a name="reply"></a><h3>Reply</h3>
<vd:RichText id="PostBox" runat="server" /><br />
<asp:CheckBox id="ShowSigCheckBox" runat="server" Text="Show signature" />
<asp:CheckBox id="NotifyCheckBox" runat="server" Text="E-mail me replies" />
<asp:CheckBox id="CloseWithReplyCheckBox" runat="server" Text="Close the topic (moderators)" />
<asp:LinkButton id="SubmitReplyButton" runat="server" Text="Post reply" OnClick="MakeReply" />
</asp:Panel>
<asp:Panel id="ModeratorPanel" runat="server">
<h3>Moderate</h3>
<asp:LinkButton id="OpenCloseButton" runat="server" Text="Close" OnClick="OpenClose" /> |
<asp:LinkButton id="PinButton" runat="server" Text="Pin" OnClick="Pin" /> |
<asp:LinkButton id="DeleteButton" runat="server" Text="Delete" OnClick="Delete" /><br />
Title <asp:TextBox id="ModeratorTitle" runat="server" />
Forum <asp:DropDownList id="ModeratorForum" runat="server" />
<asp:LinkButton id="UpdateTopicButton" runat="server" Text="Rename / move" OnClick="UpdateTopic" />
</asp:Panel>
<p>Jump to: <asp:PlaceHolder id="JumpTo" runat="server" /></p>
<p><asp:HyperLink id="HomeLinkBottom" runat="server" /> &gt; <asp:HyperLink id="ForumLinkBottom" runat="server" /> &gt; <asp:Label id="TopicLabelBottom" runat="server" /></p>
