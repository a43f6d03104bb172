<%@ Page Language="C#" %>
<%@ Import Namespace="ZAdmin" %>
<%-- Example page: installs Z-Admin on a new database, then lists its news and published articles. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        InstallForm.Visible = Installer.NeedInstall();
        SiteContent.Visible = !InstallForm.Visible;
        if (SiteContent.Visible)
        {
            NewsList.DataSource = News.GetAllNews();
            NewsList.DataBind();
            ArticleList.DataSource = Articles.GetArticles(true);
            ArticleList.DataBind();
        }
    }

    protected void Install_Click(object sender, EventArgs e)
    {
        if (!Installer.CheckConnectionString(ConnectionString.Text))
        {
            Utils.JavaScript.Alert("Cannot connect to the database with this connection string.", this);
            return;
        }
        Installer.InstallZadmin(ConnectionString.Text, Username.Text, Utils.Security.GetMD5(Password.Text), FirstName.Text, LastName.Text);
        // the new web.config takes effect when the application restarts
        HttpRuntime.UnloadAppDomain();
        Response.Redirect("Default.aspx");
    }
</script>
<html>
<head><title>Z-Admin</title></head>
<body>
<form runat="server">
    <asp:ScriptManager runat="server" />
    <asp:Panel ID="InstallForm" runat="server">
        <h1>Install Z-Admin</h1>
        <p>Connection string <asp:TextBox ID="ConnectionString" runat="server" Columns="80" /></p>
        <p>Administrator <asp:TextBox ID="Username" runat="server" /> password <asp:TextBox ID="Password" runat="server" TextMode="Password" /></p>
        <p>First name <asp:TextBox ID="FirstName" runat="server" /> last name <asp:TextBox ID="LastName" runat="server" /></p>
        <asp:Button ID="Install" runat="server" Text="Install" OnClick="Install_Click" />
    </asp:Panel>
    <asp:Panel ID="SiteContent" runat="server">
        <h1>News</h1>
        <asp:Repeater ID="NewsList" runat="server">
            <ItemTemplate><h3><%# Eval("title") %></h3><p><small><%# Eval("date", "{0:yyyy-MM-dd}") %></small></p><%# Eval("text") %></ItemTemplate>
        </asp:Repeater>
        <h1>Articles</h1>
        <asp:Repeater ID="ArticleList" runat="server">
            <ItemTemplate><h3><%# Eval("title") %></h3><p><small>by <%# Eval("display_author") %></small></p><%# Eval("text") %></ItemTemplate>
        </asp:Repeater>
    </asp:Panel>
</form>
</body>
</html>
