namespace ZAdmin
{
    using System.Data;
    using DataUtils;

    /// <summary>
    /// Data access for YouTube playlists, which are read by name and changed by ID.
    /// </summary>
    public class YouTube
    {
        /// <summary>
        /// Gets the you tube playlists.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetYouTubePlaylists()
        {
            // The highest ID comes first.
            return SqlInvoker.ExecuteReader("SELECT * FROM [YouTube] ORDER BY [ID] DESC");
        }

        /// <summary>
        /// Adds the you tube playlist.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="playlist">The playlist.</param>
        /// <param name="pagesize">The pagesize.</param>
        /// <param name="plWidth">Width of the pl.</param>
        public static void AddYouTubePlaylist(string name, int width, int height, string playlist, int pagesize, string plWidth)
        {
            // Unlike the other classes, the column names here are written out separately, so
            // fields and parameters must be kept in the same order by hand.
            string fields = "name, width, height, playlist, pagesize, plwidth";
            string parameters = "@name, @width, @height, @playlist, @pagesize, @plwidth";
            string query = "INSERT INTO [YouTube] (" + fields + ") VALUES (" + parameters + ")";
            SqlInvoker.ExecuteNonQuery(query, parameters, name, width, height, playlist, pagesize, plWidth);
        }

        /// <summary>
        /// Updates the you tube playlist.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <param name="name">The name.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="playlist">The playlist.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="plWidth">Width of the pl.</param>
        public static void UpdateYouTubePlaylist(int ID, string name, int width, int height, string playlist, int pageSize, string plWidth)
        {
            string parameters = "@name, @width, @height, @playlist, @pagesize, @plwidth";
            // The SET part is built from the six column parameters before the key is appended.
            string updateCommand = SqlGenerator.GenerateUpdateCommandPart(parameters);
            // The key is appended last, to match ID being the last value argument.
            parameters += ", @id";
            string query = "UPDATE YouTube SET " + updateCommand + " WHERE ID=@ID";
            SqlInvoker.ExecuteNonQuery(query, parameters, name, width, height, playlist, pageSize, plWidth, ID);
        }

        /// <summary>
        /// Deletes the you tube playlist.
        /// </summary>
        /// <param name="ID">The ID.</param>
        public static void DeleteYouTubePlaylist(int ID)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM YouTube WHERE ID=@ID", "@ID", ID);
        }

        /// <summary>
        /// Gets the you tube playlist.
        /// </summary>
        /// <param name="playlist">The playlist.</param>
        /// <returns></returns>
        public static DataTable GetYouTubePlaylist(string playlist)
        {
            // The playlist argument is matched against the name column, not the playlist column.
            return SqlInvoker.ExecuteReader("SELECT * FROM [YouTube] WHERE name=@name", true, "@name", playlist);
        }
    }
}
