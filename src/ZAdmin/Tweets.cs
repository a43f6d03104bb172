/*
 * Stores embedded tweet-widget settings in the Tweets table: it lists them, fetches one by name,
 * adds one, updates one by id and deletes one by id. The insert takes its columns from the same
 * twenty-name parameter string that the update passes to SqlGenerator, so renaming a parameter
 * also renames the column it targets.
 */
using DataUtils;
using System.Data;

namespace ZAdmin
{
    public class Tweets
    {
        public static DataTable GetAllWidgets()
        {
            // Returns the newest widgets first, by descending ID.
            return SqlInvoker.ExecuteReader("SELECT * FROM [Tweets] ORDER BY ID DESC");
        }

        public static DataTable GetWidgetByName(string name)
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Tweets] WHERE name=@name", true, "@name", name);
        }

        public static void AddWidget(string name, string username, bool scrollbar, int tweets, bool avatars,
                                     bool timestamps, bool hashtags, string shellBackground, string shellText,
                                     string tweetBackground, string tweetText, string links, int width, int height,
                                     bool autoWidth, int tweet_type, string search, string title, string caption,
                                     bool topTweets)
        {
            // There are twenty names here. In two places, "@shelltext,@tweetbkgnd" and
            // "@search,@title", no space follows the comma, and after stripping these still form
            // valid column lists such as shelltext,tweetbkgnd.
            string paramStr =
                "@name, @username, @scrollbar, @tweets, @avatars, @timestamps, @hashtags, @shellbkgnd, @shelltext,@tweetbkgnd, @tweettext, @links, @width, @height, @autowidth, @tweet_type, @search,@title, @caption, @toptweets";

            // Column names come from the parameters, so shellBackground is stored in shellbkgnd,
            // tweetBackground in tweetbkgnd and topTweets in toptweets.
            string sqlStatement = "INSERT INTO [Tweets] (" +
                                  paramStr.Replace("@", "") +
                                  ") VALUES (" +
                                  paramStr +
                                  ")";

            // The twenty values follow the twenty names in order; for example, the sixteenth,
            // tweet_type, fills @tweet_type.
            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[]
                                           {
                                               name, username, scrollbar, tweets, avatars, timestamps, hashtags,
                                               shellBackground, shellText,
                                               tweetBackground, tweetText, links, width, height, autoWidth, tweet_type,
                                               search, title, caption,
                                               topTweets
                                           });
        }

        public static void UpdateWidget(int id, string name, string username, bool scrollbar, int tweets, bool avatars,
                                        bool timestamps, bool hashtags, string shellBackground, string shellText,
                                        string tweetBackground, string tweetText, string links, int width, int height,
                                        bool autoWidth, int tweet_type, string search, string title, string caption,
                                        bool topTweets)
        {
            string paramStr =
                "@name, @username, @scrollbar, @tweets, @avatars, @timestamps, @hashtags, @shellbkgnd, @shelltext,@tweetbkgnd, @tweettext, @links, @width, @height, @autowidth, @tweet_type, @search,@title, @caption, @toptweets";

            // The SET part is generated before @id is appended, so id appears only in the WHERE
            // clause.
            string preparedUpdate = SqlGenerator.GenerateUpdateCommandPart(paramStr);

            paramStr = paramStr + ", @id";

            string sqlStatement = "UPDATE [Tweets] SET " +
                                  preparedUpdate +
                                  " WHERE ID=@ID";

            // id goes last to match the appended @id, giving twenty-one values in all.
            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[]
                                           {
                                               name, username, scrollbar, tweets, avatars, timestamps, hashtags,
                                               shellBackground, shellText,
                                               tweetBackground, tweetText, links, width, height, autoWidth, tweet_type,
                                               search, title, caption,
                                               topTweets, id
                                           });
        }

        public static void DeleteWidget(int id)
        {
            // Removes only the widget with this ID.
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Tweets] WHERE ID=@ID", "@ID", id);
        }
    }
}
