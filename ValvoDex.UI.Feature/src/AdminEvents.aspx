<%@ Page Language="C#" Inherits="ValvoDex.UI.Feature.AdminPage" %>
<html>
<head><title>ValvoDex administration</title></head>
<body>
<form id="AdminForm" runat="server">
<p><a href="Default.aspx">Forums</a></p>
<p>Categories:
<asp:LinkButton id="AddCategoryButton" runat="server" Text="Add" CommandArgument="AddCategoryPanel" OnClick="LoadPanel" />
<asp:LinkButton id="DeleteCategoryButton" runat="server" Text="Delete" CommandArgument="DeleteCategoryPanel" OnClick="LoadPanel" />
<asp:LinkButton id="OrderCategoriesButton" runat="server" Text="Order" CommandArgument="OrderCategoryPanel" OnClick="LoadPanel" />
| Forums:
<asp:LinkButton id="AddForumButton" runat="server" Text="Add" CommandArgument="AddForumPanel" OnClick="LoadPanel" />
<asp:LinkButton id="OrderForumsButton" runat="server" Text="Order" CommandArgument="OrderForumPanel" OnClick="LoadPanel" />
<asp:LinkButton id="ForumPropertiesButton" runat="server" Text="Properties" CommandArgument="ForumPropertyPanel" OnClick="LoadPanel" />
<asp:LinkButton id="ForumRolesButton" runat="server" Text="Roles" CommandArgument="ForumRolePanel" OnClick="LoadPanel" />
| Roles:
<asp:LinkButton id="AddRoleButton" runat="server" Text="Add" CommandArgument="AddRolePanel" OnClick="LoadPanel" />
<asp:LinkButton id="DeleteRoleButton" runat="server" Text="Delete" CommandArgument="DeleteRolePanel" OnClick="LoadPanel" />
| Members:
<asp:LinkButton id="EditMemberButton" runat="server" Text="Edit" CommandArgument="EditMemberPanel" OnClick="LoadPanel" />
<asp:LinkButton id="BanEmailButton" runat="server" Text="E-mail bans" CommandArgument="BanEmailPanel" OnClick="LoadPanel" />
<asp:LinkButton id="ApprovePicButton" runat="server" Text="Photos" CommandArgument="ApprovePicPanel" OnClick="LoadPanel" />
| Mailing:
<asp:LinkButton id="EmailMembersButton" runat="server" Text="Send" CommandArgument="MailUsersPanel" OnClick="LoadPanel" />
<asp:LinkButton id="MailerStatusButton" runat="server" Text="Status" CommandArgument="MailerStatusPanel" OnClick="LoadPanel" />
</p>
<p><asp:Label id="ResultLabel" runat="server" /></p>

<asp:Panel id="DefaultPanel" runat="server">Choose a task above.</asp:Panel>

<asp:Panel id="AddCategoryPanel" runat="server">
Name <asp:TextBox id="NewCategoryName" runat="server" />
<asp:LinkButton id="DoAddCategoryButton" runat="server" Text="Add category" OnClick="AddCategory" />
</asp:Panel>

<asp:Panel id="DeleteCategoryPanel" runat="server">
<asp:DropDownList id="DeleteCategoryDropDown" runat="server" />
<asp:LinkButton id="DoDeleteCategoryButton" runat="server" Text="Delete category" OnClick="DeleteCategory" />
</asp:Panel>

<asp:Panel id="OrderCategoryPanel" runat="server">
<asp:ListBox id="OrderCategoryListBox" runat="server" Rows="8" />
<asp:LinkButton id="CategoryUpButton" runat="server" Text="Up" CommandArgument="-3" OnClick="OrderCategory" />
<asp:LinkButton id="CategoryDownButton" runat="server" Text="Down" CommandArgument="3" OnClick="OrderCategory" />
</asp:Panel>

<asp:Panel id="AddForumPanel" runat="server">
Title <asp:TextBox id="NewForumTitle" runat="server" />
Description <asp:TextBox id="NewForumDes" runat="server" />
Category <asp:DropDownList id="NewForumCategoryDropDown" runat="server" />
<asp:LinkButton id="DoAddForumButton" runat="server" Text="Add forum" OnClick="AddForum" />
</asp:Panel>

<asp:Panel id="OrderForumPanel" runat="server">
Category <asp:DropDownList id="ForumOrderCategoryDropDown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="UpdateForumOrder" /><br />
<asp:ListBox id="ForumOrderListBox" runat="server" Rows="8" />
<asp:LinkButton id="LinkButton1" runat="server" Text="Up" CommandArgument="-3" OnClick="OrderForum" />
<asp:LinkButton id="LinkButton2" runat="server" Text="Down" CommandArgument="3" OnClick="OrderForum" />
</asp:Panel>

<asp:Panel id="ForumPropertyPanel" runat="server">
<asp:DataGrid id="ForumPropertyList" runat="server" AutoGenerateColumns="false" DataKeyField="ForumID"
 OnEditCommand="LoadForumPropertyRecord" OnCancelCommand="CancelForumPropertyRecord" OnUpdateCommand="UpdateForumPropertyRecord">
<Columns>
<asp:TemplateColumn HeaderText="Title">
<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "Title") %></ItemTemplate>
<EditItemTemplate><asp:TextBox id="Title" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "Title") %>' /></EditItemTemplate>
</asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Description">
<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "Des") %></ItemTemplate>
<EditItemTemplate><asp:TextBox id="Des" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "Des") %>' /></EditItemTemplate>
</asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Category">
<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "CategoryName") %></ItemTemplate>
<EditItemTemplate><asp:DropDownList id="ForumCatID" runat="server" DataTextField="Name" DataValueField="ForumCategoryID"
 DataSource='<%# DropDownCategoryLoader(Convert.ToInt32(DataBinder.Eval(Container.DataItem, "ForumCategoryID"))) %>' SelectedIndex='<%# intForumCatIDIndex %>' /></EditItemTemplate>
</asp:TemplateColumn>
<asp:TemplateColumn HeaderText="On">
<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "_OnOffStatus") %></ItemTemplate>
<EditItemTemplate><asp:CheckBox id="OnOffStatus" runat="server" Checked='<%# (bool)DataBinder.Eval(Container.DataItem, "OnOffStatus") %>' /></EditItemTemplate>
</asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Archived">
<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "_Archive") %></ItemTemplate>
<EditItemTemplate><asp:CheckBox id="Archive" runat="server" Checked='<%# (bool)DataBinder.Eval(Container.DataItem, "Archive") %>' /></EditItemTemplate>
</asp:TemplateColumn>
<asp:BoundColumn DataField="LastPostTime" HeaderText="Last post" ReadOnly="true" />
<asp:EditCommandColumn EditText="Edit" UpdateText="Update" CancelText="Cancel" />
</Columns>
</asp:DataGrid>
</asp:Panel>

<asp:Panel id="ForumRolePanel" runat="server">
Forum <asp:DropDownList id="ForumRoleSelectDropDown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="RefreshForumRolePanel" />
<table><tr>
<td>All roles<br /><asp:ListBox id="AllForumRoles" runat="server" Rows="8" /></td>
<td>Private (read) roles<br /><asp:ListBox id="PrivateForumRoles" runat="server" Rows="8" /><br />
<asp:LinkButton id="LinkButton3" runat="server" Text="Add" CommandArgument="Private" OnClick="AddForumRole" />
<asp:LinkButton id="LinkButton4" runat="server" Text="Remove" CommandArgument="Private" OnClick="DeleteForumRole" /></td>
<td>Post roles<br /><asp:ListBox id="PostForumRoles" runat="server" Rows="8" /><br />
<asp:LinkButton id="LinkButton5" runat="server" Text="Add" CommandArgument="Post" OnClick="AddForumRole" />
<asp:LinkButton id="LinkButton6" runat="server" Text="Remove" CommandArgument="Post" OnClick="DeleteForumRole" /></td>
</tr></table>
</asp:Panel>

<asp:Panel id="AddRolePanel" runat="server">
Role <asp:TextBox id="NewRoleTextBox" runat="server" />
<asp:LinkButton id="DoAddRoleButton" runat="server" Text="Add role" OnClick="AddRole" />
</asp:Panel>

<asp:Panel id="DeleteRolePanel" runat="server">
<asp:DropDownList id="DeleteRoleDropDown" runat="server" />
<asp:LinkButton id="DoDeleteRoleButton" runat="server" Text="Delete role" OnClick="DeleteRole" />
</asp:Panel>

<asp:Panel id="EditMemberPanel" runat="server">
<asp:Panel id="EditMemberSearch" runat="server">
<asp:TextBox id="MemberSearchText" runat="server" />
<asp:RadioButton id="NameRadio" runat="server" GroupName="SearchBy" Text="Name" />
<asp:RadioButton id="EmailRadio" runat="server" GroupName="SearchBy" Text="E-mail" />
<asp:RadioButton id="RoleRadio" runat="server" GroupName="SearchBy" Text="Role" />
<asp:LinkButton id="LinkButton7" runat="server" Text="Search" OnClick="DoMemberSearch" /><br />
<asp:ListBox id="MemberSearchList" runat="server" Rows="8" />
<asp:LinkButton id="LinkButton8" runat="server" Text="Edit" OnClick="DoLoadMemberEdit" />
</asp:Panel>
<asp:Panel id="EditMemberDetail" runat="server">
<table>
<tr><td>Name</td><td><asp:TextBox id="EditName" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox id="EditEmail" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox id="EditPassword" runat="server" /></td></tr>
<tr><td>Signature</td><td><asp:TextBox id="EditSig" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td>Location</td><td><asp:TextBox id="EditLoc" runat="server" /></td></tr>
<tr><td>Birthday</td><td><asp:TextBox id="EditDOB" runat="server" /></td></tr>
<tr><td>AIM</td><td><asp:TextBox id="EditAIM" runat="server" /></td></tr>
<tr><td>ICQ</td><td><asp:TextBox id="EditICQ" runat="server" /></td></tr>
<tr><td>Yahoo</td><td><asp:TextBox id="EditYahooMessenger" runat="server" /></td></tr>
<tr><td>MSN</td><td><asp:TextBox id="EditMSNMessenger" runat="server" /></td></tr>
<tr><td>Web</td><td><asp:TextBox id="EditWeb" runat="server" /></td></tr>
<tr><td>Time zone</td><td><asp:DropDownList id="EditTimeZoneDropDown" runat="server">
<asp:ListItem>-12</asp:ListItem><asp:ListItem>-11</asp:ListItem><asp:ListItem>-10</asp:ListItem><asp:ListItem>-9</asp:ListItem>
<asp:ListItem>-8</asp:ListItem><asp:ListItem>-7</asp:ListItem><asp:ListItem>-6</asp:ListItem><asp:ListItem>-5</asp:ListItem>
<asp:ListItem>-4</asp:ListItem><asp:ListItem>-3.5</asp:ListItem><asp:ListItem>-3</asp:ListItem><asp:ListItem>-2</asp:ListItem>
<asp:ListItem>-1</asp:ListItem><asp:ListItem>0</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem>
<asp:ListItem>3</asp:ListItem><asp:ListItem>3.5</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem>
<asp:ListItem>5.5</asp:ListItem><asp:ListItem>6</asp:ListItem><asp:ListItem>7</asp:ListItem><asp:ListItem>8</asp:ListItem>
<asp:ListItem>9</asp:ListItem><asp:ListItem>9.5</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem>
<asp:ListItem>12</asp:ListItem><asp:ListItem>13</asp:ListItem>
</asp:DropDownList>
<asp:CheckBox id="EditDaylightSavingsCheckBox" runat="server" Text="Daylight savings" /></td></tr>
<tr><td>Post quota</td><td><asp:TextBox id="EditQuotaPosts" runat="server" /> posts in <asp:TextBox id="EditQuotaDays" runat="server" /> days</td></tr>
<tr><td></td><td>
<asp:CheckBox id="EditMailingListCheckBox" runat="server" Text="Mailing list" />
<asp:CheckBox id="EditPlainTextCheckBox" runat="server" Text="Plain text editor" />
<asp:CheckBox id="EditShowDetailCheckBox" runat="server" Text="Show details" /></td></tr>
<tr><td>Roles</td><td><asp:CheckBoxList id="EditMemberRoles" runat="server" /></td></tr>
</table>
<asp:LinkButton id="SubmitEditButton" runat="server" Text="Save" OnClick="SavePeopleEdit" /> |
<asp:LinkButton id="DeleteMemberButton" runat="server" Text="Delete member" OnClick="DeleteMember" />
</asp:Panel>
</asp:Panel>

<asp:Panel id="BanEmailPanel" runat="server">
<asp:TextBox id="NewBanEmail" runat="server" />
<asp:LinkButton id="LinkButton9" runat="server" Text="Ban" OnClick="AddEmailBan" /><br />
<asp:ListBox id="BanEmailList" runat="server" Rows="8" />
<asp:LinkButton id="LinkButton10" runat="server" Text="Remove ban" OnClick="DeleteEmailBan" />
</asp:Panel>

<asp:Panel id="ApprovePicPanel" runat="server">
<asp:DataList id="ApprovePhotosDataList" runat="server" OnItemCommand="ProcessPhoto">
<ItemTemplate>
<%# DataBinder.Eval(Container.DataItem, "Name") %>
<asp:LinkButton runat="server" Text="Approve" CommandName="Approve" />
<asp:LinkButton runat="server" Text="Reject" CommandName="Reject" />
</ItemTemplate>
</asp:DataList>
</asp:Panel>

<asp:Panel id="MailUsersPanel" runat="server">
<asp:RadioButton id="AllEmailRadio" runat="server" GroupName="MailTo" Text="Everyone" />
<asp:RadioButton id="OptInEmailRadio" runat="server" GroupName="MailTo" Text="Opted-in members" />
<asp:RadioButton id="RoleEmailRadio" runat="server" GroupName="MailTo" Text="Role" />
<asp:DropDownList id="EmailRoleDropDown" runat="server" /><br />
Subject <asp:TextBox id="EmailMembersSubject" runat="server" /><br />
<asp:TextBox id="EmailMembersBody" runat="server" TextMode="MultiLine" Rows="10" Columns="60" /><br />
<asp:LinkButton id="DoMailingButton" runat="server" Text="Send mailing" OnClick="DoMailing" />
</asp:Panel>

<asp:Panel id="MailerStatusPanel" runat="server">
<asp:Label id="MailerStatusLabel" runat="server" />
<asp:LinkButton id="MailerStopButton" runat="server" Text="Stop" OnClick="StopMailer" />
</asp:Panel>
</form>
</body>
</html>
