<%@ Page Language="C#" %>
<%@ Register TagPrefix="vd" TagName="Loader" Src="Controls/ValvoDexLoader.ascx" %>
<html>
<head><title>ValvoDex</title></head>
<body>
<form id="HostForm" runat="server">
<h1><asp:Literal id="TitleBar" runat="server" /></h1>
<vd:Loader id="Loader" runat="server" />
</form>
</body>
</html>
