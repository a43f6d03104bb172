using System;
using System.Linq;

namespace DataUtils
{
    public class SqlGenerator
    {
        /// <summary>
        /// Turns a parameter list such as "@name, @url" into the SET part "name=@name, url=@url" of an UPDATE.
        /// </summary>
        public static string GenerateUpdateCommandPart(string paramList)
        {
            return string.Join(", ", paramList.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0)
                                              .Select(p => p.TrimStart('@') + "=" + p));
        }
    }
}
