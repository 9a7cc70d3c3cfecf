<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.Search" %>
<p>
<asp:TextBox id="SearchTermBox" runat="server" />
in <asp:DropDownList id="SearchForumDropDown" runat="server" />
<asp:DropDownList id="SearchTypeDropDown" runat="server">
<asp:ListItem Value="AllWords">All words</asp:ListItem>
<asp:ListItem Value="AnyWord">Any word</asp:ListItem>
<asp:ListItem Value="ExactPhrase">Exact phrase</asp:ListItem>
</asp:DropDownList>
<asp:LinkButton id="SearchButton" runat="server" Text="Search" OnClick="DoSearch" />
</p>
<p><asp:Label id="ResultLabel" runat="server" /></p>
<table border="1" width="100%">
<tr><th>Topic</th><th>Replies</th><th>Last post</th></tr>
<asp:Literal id="TopicTable" runat="server" EnableViewState="false" />
</table>
