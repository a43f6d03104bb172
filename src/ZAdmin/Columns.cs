namespace ZAdmin
{
    using DataUtils;

    public class Columns
    {
        /// <summary>
        /// Adds the column that articles are filed under.
        /// </summary>
        public static void AddColumn(int columnID, string name, int gridSize, int customOrder)
        {
            SqlInvoker.ExecuteNonQuery("INSERT INTO [Columns] (id, description, grid_size, custom_order) VALUES (@id, @description, @grid_size, @custom_order)", "@id, @description, @grid_size, @custom_order", columnID, name, gridSize, customOrder);
        }
    }
}
