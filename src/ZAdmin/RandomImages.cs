namespace ZAdmin
{
    using System.Data;
    using DataUtils;

    /// <summary>
    /// Data access for Random_Images entries, which are read by name and changed by id.
    /// </summary>
    public class RandomImages
    {
        /// <summary>
        /// Gets all random images.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetAllRandomImages()
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Random_Images] ORDER BY name ASC");
        }

        /// <summary>
        /// Gets the random image by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static DataTable GetRandomImageByName(string name)
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Random_Images] WHERE name = @name", true, "@name", name);
        }

        /// <summary>
        /// Adds the random image.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="imageTypes">The image types.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="link">The link.</param>
        /// <param name="maxWidth">Width of the max.</param>
        /// <param name="maxHeight">Height of the max.</param>
        public static void AddRandomImage(string name, string imageTypes, string folder, string link, int maxWidth, int maxHeight)
        {
            // The column names are these parameter names without the '@': "@image_types" gives the
            // column "image_types". The values must follow the same order.
            string paramList = "@name, @image_types, @folder, @link, @max_width, @max_height";
            string query = "INSERT INTO [Random_Images] (" + paramList.Replace("@", "") + ") VALUES (" + paramList + ")";
            SqlInvoker.ExecuteNonQuery(query, paramList, name, imageTypes, folder, link, maxWidth, maxHeight);
        }

        /// <summary>
        /// Updates the random image.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <param name="imageTypes">The image types.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="link">The link.</param>
        /// <param name="maxWidth">Width of the max.</param>
        /// <param name="maxHeight">Height of the max.</param>
        public static void UpdateRandomImage(int id, string name, string imageTypes, string folder, string link, int maxWidth, int maxHeight)
        {
            string paramList = "@name, @image_types, @folder, @link, @max_width, @max_height";
            // The SET part is generated before @id is added, so id appears only in the WHERE
            // clause.
            string query = "UPDATE [Random_Images] SET " + SqlGenerator.GenerateUpdateCommandPart(paramList) + " WHERE id=@id";
            // id is appended last, to match its position as the last value argument.
            paramList += ", @id";
            SqlInvoker.ExecuteNonQuery(query, paramList, name, imageTypes, folder, link, maxWidth, maxHeight, id);
        }

        /// <summary>
        /// Deletes the random image.
        /// </summary>
        /// <param name="id">The id.</param>
        public static void DeleteRandomImage(int id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Random_Images] WHERE id=@id", "@id", id);
        }
    }
}
