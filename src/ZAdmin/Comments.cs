namespace ZAdmin
{
    using System;
    using System.Data;
    using DataUtils;
    using MethodExtensions;

    /// <summary>
    /// Data access for comment descriptors (Comment_Desc) and the comments (Comments) that refer to
    /// them by descriptor ID.
    /// </summary>
    public class Comments
    {
        /// <summary>
        /// Gets the comment descriptors.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetCommentDescriptors()
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Comment_Desc] ORDER BY [name] ASC");
        }

        /// <summary>
        /// Adds the new comment descriptor.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="avatarSize">Size of the avatar.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="emailText">The email text.</param>
        /// <param name="nameText">The name text.</param>
        /// <param name="displayAvatar">if set to <c>true</c> [display avatar].</param>
        /// <param name="enableBB">if set to <c>true</c> [enable BB].</param>
        /// <param name="bbDesc">The BB desc.</param>
        /// <param name="enableBBColor">if set to <c>true</c> [enable BB color].</param>
        /// <param name="enableBBSize">if set to <c>true</c> [enable BB size].</param>
        /// <param name="enableBBAlign">if set to <c>true</c> [enable BB align].</param>
        /// <param name="enableBBUrl">if set to <c>true</c> [enable BB URL].</param>
        /// <param name="enableBBImg">if set to <c>true</c> [enable BB img].</param>
        /// <param name="enableBBList">if set to <c>true</c> [enable BB list].</param>
        /// <param name="enableBBH">if set to <c>true</c> [enable BBH].</param>
        /// <param name="enableBBHR">if set to <c>true</c> [enable BBHR].</param>
        /// <param name="enableBBQuote">if set to <c>true</c> [enable BB quote].</param>
        /// <param name="enableBBVideo">if set to <c>true</c> [enable BB video].</param>
        /// <param name="enableBBGoogle">if set to <c>true</c> [enable BB google].</param>
        /// <param name="enableBBWiki">if set to <c>true</c> [enable BB wiki].</param>
        /// <param name="badWords">if set to <c>true</c> [bad words].</param>
        /// <param name="badWordsReplace">The bad words replace.</param>
        /// <param name="antiSpam">if set to <c>true</c> [anti spam].</param>
        /// <param name="defaultAvatar">The default avatar.</param>
        /// <param name="buttonText">The button text.</param>
        /// <param name="bindToArticle">if set to <c>true</c> [bind to article].</param>
        public static void AddCommentDescriptor(string name, int avatarSize, int pageSize, string emailText, string nameText, bool displayAvatar, bool enableBB, string bbDesc, bool enableBBColor, bool enableBBSize, bool enableBBAlign, bool enableBBUrl, bool enableBBImg, bool enableBBList, bool enableBBH, bool enableBBHR, bool enableBBQuote, bool enableBBVideo, bool enableBBGoogle, bool enableBBWiki, bool badWords, string badWordsReplace, bool antiSpam, string defaultAvatar, string buttonText, bool bindToArticle)
        {
            // The column names are these parameter names without the '@'. The argument names
            // differ from the columns: avatarSize goes to avatar_width, displayAvatar to
            // avatar_enable, enableBBQuote to bb_qu and bindToArticle to bind_article. The value
            // order must match this list.
            string sqlParameters = "@name, @avatar_width, @page_size, @email_text, @name_text, @avatar_enable, @enable_bb, @bb_desc, @bb_color, @bb_size, @bb_align, @bb_url, @bb_img, @bb_list, @bb_h, @bb_hr, @bb_qu, @bb_video, @bb_google, @bb_wiki, @bad_words, @bad_words_replace, @anti_spam, @default_avatar, @button_text, @bind_article";
            string fieldsPart = sqlParameters.Replace("@", "");
            string query = "INSERT INTO [Comment_Desc] (" + fieldsPart + ") VALUES (" + sqlParameters + ")";
            SqlInvoker.ExecuteNonQuery(query, sqlParameters, name, avatarSize, pageSize, emailText, nameText, displayAvatar, enableBB, bbDesc, enableBBColor, enableBBSize, enableBBAlign, enableBBUrl, enableBBImg, enableBBList, enableBBH, enableBBHR, enableBBQuote, enableBBVideo, enableBBGoogle, enableBBWiki, badWords, badWordsReplace, antiSpam, defaultAvatar, buttonText, bindToArticle);
        }

        /// <summary>
        /// Updates the comment descriptor.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <param name="avatarSize">Size of the avatar.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="emailText">The email text.</param>
        /// <param name="nameText">The name text.</param>
        /// <param name="displayAvatar">if set to <c>true</c> [display avatar].</param>
        /// <param name="enableBB">if set to <c>true</c> [enable BB].</param>
        /// <param name="bbDesc">The BB desc.</param>
        /// <param name="enableBBColor">if set to <c>true</c> [enable BB color].</param>
        /// <param name="enableBBSize">if set to <c>true</c> [enable BB size].</param>
        /// <param name="enableBBAlign">if set to <c>true</c> [enable BB align].</param>
        /// <param name="enableBBUrl">if set to <c>true</c> [enable BB URL].</param>
        /// <param name="enableBBImg">if set to <c>true</c> [enable BB img].</param>
        /// <param name="enableBBList">if set to <c>true</c> [enable BB list].</param>
        /// <param name="enableBBH">if set to <c>true</c> [enable BBH].</param>
        /// <param name="enableBBHR">if set to <c>true</c> [enable BBHR].</param>
        /// <param name="enableBBQuote">if set to <c>true</c> [enable BB quote].</param>
        /// <param name="enableBBVideo">if set to <c>true</c> [enable BB video].</param>
        /// <param name="enableBBGoogle">if set to <c>true</c> [enable BB google].</param>
        /// <param name="enableBBWiki">if set to <c>true</c> [enable BB wiki].</param>
        /// <param name="badWords">if set to <c>true</c> [bad words].</param>
        /// <param name="badWordsReplace">The bad words replace.</param>
        /// <param name="antiSpam">if set to <c>true</c> [anti spam].</param>
        /// <param name="defaultAvatar">The default avatar.</param>
        /// <param name="buttonText">The button text.</param>
        /// <param name="bindToArticle">if set to <c>true</c> [bind to article].</param>
        public static void UpdateCommentDescriptor(int id, string name, int avatarSize, int pageSize, string emailText, string nameText, bool displayAvatar, bool enableBB, string bbDesc, bool enableBBColor, bool enableBBSize, bool enableBBAlign, bool enableBBUrl, bool enableBBImg, bool enableBBList, bool enableBBH, bool enableBBHR, bool enableBBQuote, bool enableBBVideo, bool enableBBGoogle, bool enableBBWiki, bool badWords, string badWordsReplace, bool antiSpam, string defaultAvatar, string buttonText, bool bindToArticle)
        {
            string sqlParameters = "@name, @avatar_width, @page_size, @email_text, @name_text, @avatar_enable, @enable_bb, @bb_desc, @bb_color, @bb_size, @bb_align, @bb_url, @bb_img, @bb_list, @bb_h, @bb_hr, @bb_qu, @bb_video, @bb_google, @bb_wiki, @bad_words, @bad_words_replace, @anti_spam, @default_avatar, @button_text, @bind_article";
            // The SET part is built before @id is appended, so id appears only in the WHERE clause
            // and is passed last.
            string updateCommand = SqlGenerator.GenerateUpdateCommandPart(sqlParameters);
            string query = "UPDATE [Comment_Desc] SET " + updateCommand + " WHERE id=@id";
            sqlParameters += ", @id";
            SqlInvoker.ExecuteNonQuery(query, sqlParameters, name, avatarSize, pageSize, emailText, nameText, displayAvatar, enableBB, bbDesc, enableBBColor, enableBBSize, enableBBAlign, enableBBUrl, enableBBImg, enableBBList, enableBBH, enableBBHR, enableBBQuote, enableBBVideo, enableBBGoogle, enableBBWiki, badWords, badWordsReplace, antiSpam, defaultAvatar, buttonText, bindToArticle, id);
        }

        /// <summary>
        /// Deletes the comment descriptor.
        /// </summary>
        /// <param name="id">The id.</param>
        public static void DeleteCommentDescriptor(int id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Comment_Desc] WHERE id=@id", "@id", id);
        }

        /// <summary>
        /// Gets the comment descriptor by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static DataTable GetCommentDescriptorByName(string name)
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Comment_Desc] WHERE name=@name", true, "@name", name);
        }

        /// <summary>
        /// Gets the comment descriptor by ID.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <returns></returns>
        public static DataTable GetCommentDescriptorByID(int ID)
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Comment_Desc] WHERE id=@id", true, "@id", ID);
        }

        /// <summary>
        /// Gets the comment descriptor ID.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        /// <returns></returns>
        public static int GetCommentDescriptorID(string descriptor)
        {
            // Callers treat a result of 0 as meaning no descriptor has this name.
            return SqlInvoker.ExecuteScalar("SELECT ID FROM [Comment_Desc] WHERE name=@name", "@name", descriptor).NullToZero();
        }

        /// <summary>
        /// Adds the comment.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        /// <param name="email">The email.</param>
        /// <param name="name">The name.</param>
        /// <param name="comment">The comment.</param>
        /// <param name="isAdmin">if set to <c>true</c> [is admin].</param>
        public static void AddComment(string descriptor, string email, string name, string comment, bool isAdmin)
        {
            // When the descriptor name is unknown, nothing is inserted and no error is raised. The
            // caller cannot tell the comment was dropped.
            int commentDesc = GetCommentDescriptorID(descriptor);
            if (commentDesc == 0)
            {
                return;
            }

            // Columns are derived by removing the '@': "@email, @isadmin" gives "email, isadmin".
            // article_id and page are not set here and are left to the table defaults.
            string sqlParameters = "@email, @name, @text, @date, @isadmin, @descriptor";
            string fieldsPart = sqlParameters.Replace("@", "");
            string query = "INSERT INTO [Comments] (" + fieldsPart + ") VALUES (" + sqlParameters + ")";
            // The date is taken from the web server's local clock at insert time, not supplied by
            // the caller.
            SqlInvoker.ExecuteNonQuery(query, sqlParameters, email, name, comment, DateTime.Now, isAdmin, commentDesc);
        }

        /// <summary>
        /// Adds the comment.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        /// <param name="email">The email.</param>
        /// <param name="name">The name.</param>
        /// <param name="comment">The comment.</param>
        /// <param name="isAdmin">if set to <c>true</c> [is admin].</param>
        /// <param name="articleID">The article ID.</param>
        /// <param name="pageName">Name of the page.</param>
        public static void AddComment(string descriptor, string email, string name, string comment, bool isAdmin, int articleID, string pageName)
        {
            // This has the same silent early return as the shorter overload when the descriptor
            // name does not resolve.
            int commentDesc = GetCommentDescriptorID(descriptor);
            if (commentDesc == 0)
            {
                return;
            }

            // This overload also binds the comment to an article and page. GetCommentsByName with
            // the same three values finds these rows.
            string sqlParameters = "@email, @name, @text, @date, @isadmin, @descriptor, @article_id, @page";
            string fieldsPart = sqlParameters.Replace("@", "");
            string query = "INSERT INTO [Comments] (" + fieldsPart + ") VALUES (" + sqlParameters + ")";
            SqlInvoker.ExecuteNonQuery(query, sqlParameters, email, name, comment, DateTime.Now, isAdmin, commentDesc, articleID, pageName);
        }

        /// <summary>
        /// Gets all comments.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetAllComments()
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Comments] ORDER BY Date DESC", false, "");
        }

        /// <summary>
        /// Gets the comments by name.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        /// <returns></returns>
        public static DataTable GetCommentsByName(string descriptor)
        {
            // An unknown name resolves to 0 and is still queried. Only comments with no article_id
            // are returned, which are the ones added by the shorter AddComment.
            int commentDesc = GetCommentDescriptorID(descriptor);
            return SqlInvoker.ExecuteReader("SELECT * FROM [Comments] WHERE descriptor=@descriptor AND article_id IS NULL ORDER BY Date DESC", false, "@descriptor", commentDesc);
        }

        /// <summary>
        /// Gets the comments by name.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        /// <param name="articleID">The article ID.</param>
        /// <param name="pageName">Name of the page.</param>
        /// <returns></returns>
        public static DataTable GetCommentsByName(string descriptor, int articleID, string pageName)
        {
            int commentDesc = GetCommentDescriptorID(descriptor);
            // The page is compared case-insensitively and without surrounding spaces on both
            // sides, so a stored "  Home " matches a pageName of "home". A null pageName throws
            // before the query runs.
            return SqlInvoker.ExecuteReader("SELECT * FROM [Comments] WHERE descriptor=@descriptor AND article_id = @article_id AND lower(rtrim(ltrim(page))) = @page ORDER BY Date DESC", false, "@descriptor, @article_id, @page", commentDesc, articleID, pageName.ToLower().Trim());
        }

        /// <summary>
        /// Deletes the comment.
        /// </summary>
        /// <param name="id">The id.</param>
        public static void DeleteComment(int id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Comments] WHERE ID=@ID", "@ID", id);
        }

        /// <summary>
        /// Gets the last comments.
        /// </summary>
        /// <param name="commentCount">The comment count.</param>
        /// <returns></returns>
        public static DataTable GetLastComments(int commentCount)
        {
            // commentCount is placed into TOP as digits: 10 gives "SELECT TOP 10". The newest
            // comments come first. A count of 0 returns no rows.
            return SqlInvoker.ExecuteReader("SELECT TOP " + commentCount + " * FROM [Comments] ORDER BY Date DESC", false, "");
        }
    }
}
