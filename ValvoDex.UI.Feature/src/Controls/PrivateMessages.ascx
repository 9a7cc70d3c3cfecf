<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.PrivateMessages" %>
<p><asp:HyperLink id="HomeLinkTop" runat="server" /> &gt; Private messages</p>
<asp:Panel id="NotLoggedInPanel" runat="server">Log in to read your private messages.</asp:Panel>
<asp:Panel id="LoggedInPanel" runat="server">
<p><asp:Label id="ResultLabel" runat="server" /></p>
<asp:Panel id="MailBoxPanel" runat="server">
<asp:DropDownList id="BoxDropDown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ChangeBox">
<asp:ListItem>Inbox</asp:ListItem>
<asp:ListItem>Sent messages</asp:ListItem>
<asp:ListItem>Deleted messages</asp:ListItem>
</asp:DropDownList>
<asp:DataGrid id="MessageGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="DoCommand" Width="100%">
<Columns>
<asp:ButtonColumn Text="Delete" CommandName="Delete" />
<asp:BoundColumn DataField="Status" HeaderText="" />
<asp:TemplateColumn HeaderText="Subject"><ItemTemplate><a href="Default.aspx?mode=privatemessages&amp;message=<%# DataBinder.Eval(Container.DataItem, "MessageID") %>"><%# DataBinder.Eval(Container.DataItem, "Subject") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="PostTime" HeaderText="Sent" />
<asp:TemplateColumn HeaderText="To"><ItemTemplate><a href="Default.aspx?mode=info&amp;PeopleID=<%# DataBinder.Eval(Container.DataItem, "ToPeopleID") %>"><%# DataBinder.Eval(Container.DataItem, "ToName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="From"><ItemTemplate><a href="Default.aspx?mode=info&amp;PeopleID=<%# DataBinder.Eval(Container.DataItem, "FromPeopleID") %>"><%# DataBinder.Eval(Container.DataItem, "FromName") %></a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</asp:Panel>
<asp:Panel id="MessagePanel" runat="server">
<table border="1">
<tr><td>From</td><td><asp:Label id="FromLabel" runat="server" /></td></tr>
<tr><td>To</td><td><asp:Label id="ToLabel" runat="server" /></td></tr>
<tr><td>Subject</td><td><asp:Label id="SubjectLabel" runat="server" /></td></tr>
<tr><td>Sent</td><td><asp:Label id="DateLabel" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Label id="MessageLabel" runat="server" /></td></tr>
</table>
<asp:HyperLink id="ReplyLink" runat="server" Text="Reply" /> |
<asp:LinkButton id="DeleteButton" runat="server" Text="Delete" OnClick="DeleteMessage" /> |
<asp:HyperLink id="CloseButton" runat="server" Text="Close" />
</asp:Panel>
</asp:Panel>
