namespace ZAdmin
{
    using System.Data;
    using DataUtils;
    using MethodExtensions;

    /// <summary>
    /// Data access for CustomPages. Pages are addressed by numeric id, or by alias through
    /// GetPageID.
    /// </summary>
    public class CustomPages
    {
        /// <summary>
        /// Gets the pages.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetPages()
        {
            // Pages come back ascending by order_id. Pages with the same order_id have no fixed
            // relative order.
            return SqlInvoker.ExecuteReader("select * from CustomPages order by [order_id] ASC");
        }

        /// <summary>
        /// Gets the page by ID.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <returns></returns>
        public static DataTable GetPageByID(int ID)
        {
            return SqlInvoker.ExecuteReader("select * from CustomPages where ID = @ID", true, "@ID", ID);
        }

        /// <summary>
        /// Gets the page ID.
        /// </summary>
        /// <param name="alias">The alias.</param>
        /// <returns></returns>
        public static int GetPageID(string alias)
        {
            // Callers receive 0 for an alias that has no page.
            return SqlInvoker.ExecuteScalar("SELECT id FROM CustomPages WHERE alias=@alias", "@alias", alias).NullToZero();
        }

        /// <summary>
        /// Updates the page.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="alias">The alias.</param>
        /// <param name="title">The title.</param>
        /// <param name="text">The text.</param>
        /// <param name="order_id">The order_id.</param>
        /// <param name="group_name">Name of the group.</param>
        /// <param name="showTitle">if set to <c>true</c> [show title].</param>
        /// <param name="template">The template.</param>
        /// <param name="permission">The permission.</param>
        public static void UpdatePage(int id, string alias, string title, string text, int order_id, string group_name, bool showTitle, string template, int permission)
        {
            // The parameter names follow the value arguments, not the column order in the SET
            // clause. The id comes last.
            SqlInvoker.ExecuteNonQuery("update CustomPages set [title]=@title, [text]=@text, [alias]=@alias, [order_id]=@order_id, [group_name]=@group_name, [show_title]=@show_title, [template]=@template, [permission]=@permission where [id]=@id", "@title, @text, @alias, @order_id, @group_name, @show_title, @template, @permission, @id", title, text, alias, order_id, group_name, showTitle, template, permission, id);
        }

        /// <summary>
        /// Adds the page.
        /// </summary>
        /// <param name="alias">The alias.</param>
        /// <param name="title">The title.</param>
        /// <param name="text">The text.</param>
        /// <param name="order_id">The order_id.</param>
        /// <param name="group_name">Name of the group.</param>
        /// <param name="showTitle">if set to <c>true</c> [show title].</param>
        /// <param name="template">The template.</param>
        /// <param name="permission">The permission.</param>
        public static void AddPage(string alias, string title, string text, int order_id, string group_name, bool showTitle, string template, int permission)
        {
            SqlInvoker.ExecuteNonQuery("insert into CustomPages(title, text, alias, order_id, group_name, show_title, template, permission) values (@title, @text, @alias, @order_id, @group_name, @show_title, @template, @permission)", "@title, @text, @alias, @order_id, @group_name, @show_title, @template, @permission", title, text, alias, order_id, group_name, showTitle, template, permission);
        }

        /// <summary>
        /// Deletes the page.
        /// </summary>
        /// <param name="id">The id.</param>
        public static void DeletePage(int id)
        {
            SqlInvoker.ExecuteNonQuery("delete from CustomPages where id = @id", "@id", id);
        }

        /// <summary>
        /// Changes the page order.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="new_order_ID">The new_order_ID.</param>
        public static void ChangePageOrder(int id, int new_order_ID)
        {
            // Only this page's order_id changes. Other pages are not shifted, so two pages can end
            // up with the same order_id.
            SqlInvoker.ExecuteNonQuery("update CustomPages set [order_id]=@order_id where [id]=@id", "@order_id, @id", new_order_ID, id);
        }
    }
}
