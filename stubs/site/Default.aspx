<%@ Page Language="C#" %>
<%-- Stand-in for a SharePoint page: its form's submit wrapper, and the web parts (one, or ?parts=N) added while the page initialises. --%>
<script runat="server">
    protected void Page_Init(object sender, EventArgs e)
    {
        for (int i = 1; i <= int.Parse(this.Request["parts"] ?? "1"); i++)
        {
            this.Zone.Controls.Add(new global::RadGridAutoRefreshWebPart.RadGridAutoRefreshWebPart { ID = "WebPart" + i });
        }
    }
</script>
<!DOCTYPE html>
<html>
<head>
    <title>RadGrid auto refresh web part</title>
    <script type="text/javascript">
        function _spFormOnSubmitWrapper() { return true; }
    </script>
</head>
<body>
    <form id="aspnetForm" runat="server" onsubmit="return _spFormOnSubmitWrapper();">
        <asp:PlaceHolder ID="Zone" runat="server" />
    </form>
</body>
</html>
