namespace ZAdmin
{
    using System.Data;
    using DataUtils;

    /// <summary>
    /// Data access for Pages. Pages are keyed by a string page_id and form a tree through the
    /// parent column, which holds the parent's page_id.
    /// </summary>
    public class Pages
    {
        /// <summary>
        /// Gets the pages.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetPages()
        {
            // Pages are sorted by parent first, so each parent's children are grouped together and
            // then ordered by order_id.
            return SqlInvoker.ExecuteReader("select * from Pages order by [parent], [order_id] ASC");
        }

        /// <summary>
        /// Gets the page by ID.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <returns></returns>
        public static DataTable GetPageByID(string ID)
        {
            return SqlInvoker.ExecuteReader("select * from Pages where page_id = @page_id", true, "@page_id", ID);
        }

        /// <summary>
        /// Updates the page.
        /// </summary>
        /// <param name="page_id">The page_id.</param>
        /// <param name="new_page_id">The new_page_id.</param>
        /// <param name="title">The title.</param>
        /// <param name="text">The text.</param>
        /// <param name="longTitle">The long title.</param>
        /// <param name="template">The template.</param>
        public static void UpdatePage(string page_id, string new_page_id, string title, string text, string longTitle, string template)
        {
            // Point the child pages of the old Page ID to the new Page ID.
            SqlInvoker.ExecuteNonQuery("UPDATE Pages SET parent=@parent WHERE parent=@old_parent", "@parent, @old_parent", new_page_id, page_id);

            // This runs after the children have been re-pointed. If it fails after that step has
            // taken effect, the children name new_page_id while this page still has the old id.
            // The row is found through @page_idold, the old id.
            SqlInvoker.ExecuteNonQuery("update Pages set [title]=@title, [text]=@text, [page_id]=@page_id, [long_title]=@long_title, [template]=@template where [page_id]=@page_idold", "@title, @text, @page_id, @long_title, @template, @page_idold", title, text, new_page_id, longTitle, template, page_id);
        }

        /// <summary>
        /// Updates the page.
        /// </summary>
        /// <param name="page_id">The page page_id.</param>
        /// <param name="new_page_id">The new Page new_page_id.</param>
        /// <param name="title">The title.</param>
        /// <param name="text">The text.</param>
        /// <param name="longTitle">The long title.</param>
        /// <param name="template">The template.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="enableClick">if set to <c>true</c> [enable click].</param>
        /// <param name="permission">The permission.</param>
        /// <param name="enableRedirect">if set to <c>true</c> [enable redirect].</param>
        /// <param name="redirectUrl">The redirect URL.</param>
        public static void UpdatePage(string page_id, string new_page_id, string title, string text, string longTitle, string template, string parent, bool enableClick, int permission, bool enableRedirect, string redirectUrl)
        {
            // Point the child pages of the old Page ID to the new Page ID.
            SqlInvoker.ExecuteNonQuery("UPDATE Pages SET parent=@parent WHERE parent=@old_parent", "@parent, @old_parent", new_page_id, page_id);

            // Update the page
            SqlInvoker.ExecuteNonQuery("update Pages set [title]=@title, [text]=@text, [page_id]=@page_id, [long_title]=@long_title, [template]=@template, [parent]=@parent, [enable_click]=@enable_click, [permission]=@permission, [enable_redirect]=@enable_redirect, [redirect_url]=@redirect_url WHERE [page_id]=@page_idold","@title, @text, @page_id, @long_title, @template, @parent, @enable_click, @permission, @enable_redirect, @redirect_url, @page_idold", title, text, new_page_id, longTitle, template, parent, enableClick, permission, enableRedirect, redirectUrl, page_id);
        }

        /// <summary>
        /// Adds the page.
        /// </summary>
        /// <param name="page_id">The page_id.</param>
        /// <param name="title">The title.</param>
        /// <param name="text">The text.</param>
        /// <param name="order_id">The order_id.</param>
        /// <param name="longTitle">The long title.</param>
        /// <param name="template">The template.</param>
        public static void AddPage(string page_id, string title, string text, int order_id, string longTitle, string template)
        {
            // parent and the other optional columns are not set here and are left to the table
            // defaults.
            SqlInvoker.ExecuteNonQuery("insert into Pages(title, text, page_id, order_id, long_title, template) values (@title, @text, @page_id, @order_id, @long_title, @template)","@title, @text, @page_id, @order_id, @long_title, @template", title, text, page_id, order_id, longTitle, template);
        }

        /// <summary>
        /// Adds the page.
        /// </summary>
        /// <param name="page_id">The page_id.</param>
        /// <param name="title">The title.</param>
        /// <param name="text">The text.</param>
        /// <param name="order_id">The order_id.</param>
        /// <param name="longTitle">The long title.</param>
        /// <param name="template">The template.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="enableClick">if set to <c>true</c> [enable click].</param>
        /// <param name="permission">The permission.</param>
        /// <param name="enableRedirect">if set to <c>true</c> [enable redirect].</param>
        /// <param name="redirectUrl">The redirect URL.</param>
        public static void AddPage(string page_id, string title, string text, int order_id, string longTitle, string template, string parent, bool enableClick, int permission, bool enableRedirect, string redirectUrl)
        {
            SqlInvoker.ExecuteNonQuery("insert into Pages(title, text, page_id, order_id, long_title, template, parent, enable_click, permission, enable_redirect, redirect_url) VALUES (@title, @text, @page_id, @order_id, @long_title, @template, @parent, @enable_click, @permission, @enable_redirect, @redirect_url)","@title, @text, @page_id, @order_id, @long_title, @template, @parent, @enable_click, @permission, @enable_redirect, @redirect_url", title, text, page_id, order_id, longTitle, template, parent, enableClick, permission, enableRedirect, redirectUrl);
        }

        /// <summary>
        /// Deletes the page.
        /// </summary>
        /// <param name="page_id">The Page ID.</param>
        public static void DeletePage(string page_id)
        {
            // Only the row with this page_id is removed. Rows whose parent names it are not
            // changed by this statement.
            SqlInvoker.ExecuteNonQuery("delete from Pages where page_id = @page_id", "@page_id", page_id);
        }

        /// <summary>
        /// Changes the page order.
        /// </summary>
        /// <param name="page_id">The page_id.</param>
        /// <param name="new_order_ID">The new_order_ID.</param>
        public static void ChangePageOrder(string page_id, int new_order_ID)
        {
            // Only this page's order_id changes. Siblings are not renumbered.
            SqlInvoker.ExecuteNonQuery("update Pages set [order_id]=@order_id where [page_id]=@page_id" ,"@order_id, @page_id", new_order_ID, page_id);
        }

        /// <summary>
        /// Deletes all pages.
        /// </summary>
        public static void DeleteAllPages()
        {
            // Every row in Pages is removed, with no filter.
            SqlInvoker.ExecuteNonQuery("DELETE FROM PAGES");
        }

        /// <summary>
        /// Sets the parent to empty.
        /// </summary>
        /// <param name="page_id">The page_id.</param>
        public static void SetParentToEmpty(string page_id)
        {
            // A parent of the empty string, not NULL, is what this method uses to make a page
            // top-level.
            SqlInvoker.ExecuteNonQuery("UPDATE Pages SET parent=@parent WHERE page_id=@page_id", "@parent, @page_id", string.Empty, page_id);
        }
    }
}
