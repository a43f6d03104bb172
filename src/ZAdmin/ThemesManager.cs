namespace ZAdmin
{
    using DataUtils;

    public class ThemesManager
    {
        /// <summary>
        /// Places a module into a part of a theme's template.
        /// </summary>
        public static void AddModuleToTemplatePart(string theme, string template, string part, string module)
        {
            SqlInvoker.ExecuteNonQuery("INSERT INTO [Theme_Parts] (theme, template, part, module) VALUES (@theme, @template, @part, @module)", "@theme, @template, @part, @module", theme, template, part, module);
        }
    }
}
