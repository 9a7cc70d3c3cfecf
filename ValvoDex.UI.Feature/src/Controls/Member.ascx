<%@ Control Language="C#" Inherits="ValvoDex.UI.Feature.Controls.Member" %>
<p><asp:Label id="ResultLabel" runat="server" /></p>
<asp:Panel id="RegisterPanel" runat="server">
<table>
<tr><td>Name</td><td><asp:TextBox id="NewName" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox id="NewEmail" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox id="NewPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td></td><td><asp:CheckBox id="NewListCheckBox" runat="server" Text="Send me the forum's mailings" /></td></tr>
</table>
<asp:LinkButton id="RegisterButton" runat="server" Text="Register" OnClick="Register" />
</asp:Panel>
<asp:Panel id="ProfilePanel" runat="server">
<table>
<tr><td>Name</td><td><asp:TextBox id="EditName" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox id="EditPassword" runat="server" TextMode="Password" /> (blank keeps it)</td></tr>
<tr><td>Signature</td><td><asp:TextBox id="EditSig" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td>Location</td><td><asp:TextBox id="EditLoc" runat="server" /></td></tr>
<tr><td>Birthday</td><td><asp:TextBox id="EditDOB" runat="server" /></td></tr>
<tr><td>AIM</td><td><asp:TextBox id="EditAIM" runat="server" /></td></tr>
<tr><td>ICQ</td><td><asp:TextBox id="EditICQ" runat="server" /></td></tr>
<tr><td>Yahoo</td><td><asp:TextBox id="EditYahooMessenger" runat="server" /></td></tr>
<tr><td>MSN</td><td><asp:TextBox id="EditMSNMessenger" runat="server" /></td></tr>
<tr><td>Web</td><td><asp:TextBox id="EditWeb" runat="server" /></td></tr>
<tr><td>Time zone</td><td><asp:DropDownList id="EditTimeZoneDropDown" runat="server">
<asp:ListItem>-12</asp:ListItem> <asp:ListItem>-11</asp:ListItem> <asp:ListItem>-10</asp:ListItem> 
<asp:ListItem>-9</asp:ListItem> <asp:ListItem>-8</asp:ListItem> <asp:ListItem>-7</asp:ListItem> 
<asp:ListItem>-6</asp:ListItem> <asp:ListItem>-5</asp:ListItem> <asp:ListItem>-4</asp:ListItem> 
<asp:ListItem>-3.5</asp:ListItem> <asp:ListItem>-3</asp:ListItem> <asp:ListItem>-2</asp:ListItem> 
<asp:ListItem>-1</asp:ListItem> <asp:ListItem>0</asp:ListItem> <asp:ListItem>1</asp:ListItem> 
<asp:ListItem>2</asp:ListItem> <asp:ListItem>3</asp:ListItem> <asp:ListItem>3.5</asp:ListItem> 
<asp:ListItem>4</asp:ListItem> <asp:ListItem>5</asp:ListItem> <asp:ListItem>5.5</asp:ListItem> 
<asp:ListItem>6</asp:ListItem> <asp:ListItem>7</asp:ListItem> <asp:ListItem>8</asp:ListItem> 
<asp:ListItem>9</asp:ListItem> <asp:ListItem>9.5</asp:ListItem> <asp:ListItem>10</asp:ListItem> 
<asp:ListItem>11</asp:ListItem> <asp:ListItem>12</asp:ListItem> <asp:ListItem>13</asp:ListItem>
</asp:DropDownList>
<asp:CheckBox id="EditDaylightSavingsCheckBox" runat="server" Text="Daylight savings" /></td></tr>
<tr><td></td><td>
<asp:CheckBox id="EditMailingListCheckBox" runat="server" Text="Send me the forum's mailings" />
<asp:CheckBox id="EditPlainTextCheckBox" runat="server" Text="Plain text editor" />
<asp:CheckBox id="EditShowDetailCheckBox" runat="server" Text="Show my details" />
<asp:CheckBox id="EditHideVanityCheckBox" runat="server" Text="Hide avatars and signatures" /></td></tr>
</table>
<asp:LinkButton id="SaveButton" runat="server" Text="Save" OnClick="SaveProfile" />
</asp:Panel>
