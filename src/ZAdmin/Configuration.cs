namespace ZAdmin
{
    using DataUtils;

    public class Configuration
    {
        /// <summary>
        /// Stores a configuration key: added when isNewKey is set, else the value of the key already stored is changed.
        /// </summary>
        public static void UpdateKey(string key, string value, bool isNewKey)
        {
            if (isNewKey)
            {
                SqlInvoker.ExecuteNonQuery("INSERT INTO [Configuration] (name, value) VALUES (@name, @value)", "@name, @value", key, value);
            }
            else
            {
                SqlInvoker.ExecuteNonQuery("UPDATE [Configuration] SET value=@value WHERE name=@name", "@value, @name", value, key);
            }
        }
    }
}
