namespace ZAdmin
{
    using System.Data;
    using DataUtils;

    /// <summary>
    /// Data access for Galleries. Galleries are identified by name, not by ID.
    /// </summary>
    public class Galleries
    {
        /// <summary>
        /// Gets the galleries.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetGalleries()
        {
            return SqlInvoker.ExecuteReader("select * from [Galleries] order by [name] ASC");
        }

        /// <summary>
        /// Adds the gallery.
        /// </summary>
        /// <param name="galleryName">Name of the gallery.</param>
        /// <param name="images">The images.</param>
        public static void AddGallery(string galleryName, string images)
        {
            SqlInvoker.ExecuteNonQuery("Insert into Galleries ([name], [images]) values (@name, @images)", "@name, @images", galleryName, images);
        }

        /// <summary>
        /// Updates the gallery.
        /// </summary>
        /// <param name="galleryName">Name of the gallery.</param>
        /// <param name="newGalleryName">New name of the gallery.</param>
        /// <param name="images">The images.</param>
        public static void UpdateGallery(string galleryName, string newGalleryName, string images)
        {
            // @name2 holds the current name and @name the new one. Every row with the current name
            // is renamed and given the same images.
            SqlInvoker.ExecuteNonQuery("update Galleries set [name]=@name, [images]=@images where name=@name2", "@name, @images, @name2", newGalleryName, images, galleryName);
        }

        /// <summary>
        /// Deletes the gallery.
        /// </summary>
        /// <param name="galleryName">Name of the gallery.</param>
        public static void DeleteGallery(string galleryName)
        {
            // Every gallery row with this name is removed.
            SqlInvoker.ExecuteNonQuery("delete from Galleries where [name] = @name", "@name", galleryName);
        }
    }
}
