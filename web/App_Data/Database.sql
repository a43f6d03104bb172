CREATE TABLE [Users] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [username] nvarchar(100), [password] nvarchar(255), [role] int, [disabled] bit, [locked] bit, [first] nvarchar(100), [last] nvarchar(100), [avatar] nvarchar(255))
GO
CREATE TABLE [User_Roles] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [allow] nvarchar(max), [can_delete] bit)
GO
CREATE TABLE [Configuration] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [value] nvarchar(max))
GO
CREATE TABLE [Themes] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [is_default] bit, [css] nvarchar(max))
GO
CREATE TABLE [Theme_Parts] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [theme] nvarchar(100), [template] nvarchar(100), [part] nvarchar(100), [module] nvarchar(100))
GO
CREATE TABLE [Columns] ([id] int NOT NULL PRIMARY KEY, [description] nvarchar(255), [grid_size] int, [custom_order] int)
GO
CREATE TABLE [Articles] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [column_id] int, [title] nvarchar(255), [date] datetime, [thumbnail] nvarchar(255), [image] nvarchar(255), [text] nvarchar(max),
 [key1] nvarchar(255), [key2] nvarchar(255), [key3] nvarchar(255), [key4] nvarchar(255), [key5] nvarchar(255), [value1] nvarchar(max), [value2] nvarchar(max), [value3] nvarchar(max), [value4] nvarchar(max), [value5] nvarchar(max),
 [author] nvarchar(100), [author_alias] nvarchar(100), [published] bit, [summary] nvarchar(max), [show_title] bit, [title_linkable] bit, [show_author] bit, [show_date] bit, [readmore_text] nvarchar(100), [heading] nvarchar(255), [read_count] int NOT NULL DEFAULT 0)
GO
CREATE TABLE [Articles_List] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [categories] nvarchar(255), [leading] int, [intro] int, [columns] int, [links] int, [ordering] nvarchar(50),
 [spaging] bit, [spaging_results] bit, [stitle] bit, [sclickable] bit, [sauthor] bit, [sdate] bit, [shits] bit, [hits_text] nvarchar(100), [sreadmore] bit, [readmore_text] nvarchar(100))
GO
CREATE TABLE [Comment_Desc] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [avatar_width] int, [page_size] int, [email_text] nvarchar(100), [name_text] nvarchar(100), [avatar_enable] bit, [enable_bb] bit, [bb_desc] nvarchar(255),
 [bb_color] bit, [bb_size] bit, [bb_align] bit, [bb_url] bit, [bb_img] bit, [bb_list] bit, [bb_h] bit, [bb_hr] bit, [bb_qu] bit, [bb_video] bit, [bb_google] bit, [bb_wiki] bit,
 [bad_words] bit, [bad_words_replace] nvarchar(100), [anti_spam] bit, [default_avatar] nvarchar(255), [button_text] nvarchar(100), [bind_article] bit)
GO
CREATE TABLE [Comments] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [email] nvarchar(255), [name] nvarchar(100), [text] nvarchar(max), [date] datetime, [isadmin] bit, [descriptor] int, [article_id] int, [page] nvarchar(255))
GO
CREATE TABLE [Contacts] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(255), [alias] nvarchar(255), [category] int, [published] bit, [image] nvarchar(255), [position] nvarchar(255), [email] nvarchar(255),
 [address] nvarchar(255), [city] nvarchar(100), [state] nvarchar(100), [postal] nvarchar(50), [country] nvarchar(100), [telephone] nvarchar(50), [fax] nvarchar(50), [website] nvarchar(255), [other] nvarchar(max),
 [sform] bit, [sort1] nvarchar(100), [sort2] nvarchar(100), [sort3] nvarchar(100), [date] datetime, [semail] bit, [skype] nvarchar(100), [twitter] nvarchar(100), [facebook] nvarchar(255), [linkedin] nvarchar(255))
GO
CREATE TABLE [Contacts_Categories] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(255), [email] nvarchar(255), [formatemail] bit, [city] nvarchar(100), [address] nvarchar(255), [state] nvarchar(100),
 [postal] nvarchar(50), [country] nvarchar(100), [telephone] nvarchar(50), [fax] nvarchar(50), [website] nvarchar(255), [formatwebsite] bit)
GO
CREATE TABLE [Contacts_Lists] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(255), [category] int, [sort] int, [nameclick] bit, [paging] bit, [cpp] int, [columns] int, [detail] bit,
 [detailtext] nvarchar(100), [visibles] nvarchar(255), [pagingresults] bit, [sort2] int, [sort3] int)
GO
CREATE TABLE [Contacts_CF] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [email] nvarchar(100), [subject] nvarchar(100), [message] nvarchar(100), [button] nvarchar(100),
 [banemails] nvarchar(max), [bansubjects] nvarchar(max), [banmessages] nvarchar(max), [emailcheck] bit)
GO
CREATE TABLE [Custom_Items] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [caching] int, [header] nvarchar(max), [footer] nvarchar(max), [item] nvarchar(max), [altitem] nvarchar(max),
 [separator] nvarchar(max), [using] nvarchar(max), [code] nvarchar(max), [guid] nvarchar(50))
GO
CREATE TABLE [CustomPages] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [title] nvarchar(255), [text] nvarchar(max), [alias] nvarchar(255), [order_id] int, [group_name] nvarchar(100), [show_title] bit, [template] nvarchar(100), [permission] int)
GO
CREATE TABLE [Download_Paths] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [path_name] nvarchar(100), [location] nvarchar(255), [extensions] nvarchar(255), [render_header] bit, [render_type] bit, [render_size] bit, [render_date] bit, [render_icon] bit)
GO
CREATE TABLE [Dynamic_Text] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [code] nvarchar(max), [caching] int, [guid] nvarchar(50))
GO
CREATE TABLE [Galleries] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [images] nvarchar(max))
GO
CREATE TABLE [Html_Snippets] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [html] nvarchar(max))
GO
CREATE TABLE [Modules] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [description] nvarchar(255), [filename] nvarchar(255), [properties] nvarchar(max))
GO
CREATE TABLE [News] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [title] nvarchar(255), [date] datetime, [text] nvarchar(max))
GO
CREATE TABLE [Pages] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [page_id] nvarchar(100), [title] nvarchar(255), [text] nvarchar(max), [order_id] int, [long_title] nvarchar(255), [template] nvarchar(100),
 [parent] nvarchar(100), [enable_click] bit, [permission] int, [enable_redirect] bit, [redirect_url] nvarchar(255))
GO
CREATE TABLE [Rss_Manager] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [url] nvarchar(255), [maxitems] int)
GO
CREATE TABLE [Random_Images] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [image_types] nvarchar(100), [folder] nvarchar(255), [link] nvarchar(255), [max_width] int, [max_height] int)
GO
CREATE TABLE [Tweets] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [username] nvarchar(100), [scrollbar] bit, [tweets] int, [avatars] bit, [timestamps] bit, [hashtags] bit,
 [shellbkgnd] nvarchar(20), [shelltext] nvarchar(20), [tweetbkgnd] nvarchar(20), [tweettext] nvarchar(20), [links] nvarchar(20), [width] int, [height] int, [autowidth] bit, [tweet_type] int,
 [search] nvarchar(255), [title] nvarchar(255), [caption] nvarchar(255), [toptweets] bit)
GO
CREATE TABLE [Web_Links] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [title] nvarchar(255), [url] nvarchar(255), [active] bit, [order_ID] int, [ccount] int NOT NULL DEFAULT 0, [description] nvarchar(max), [thumbnail] nvarchar(255))
GO
CREATE TABLE [Wrappers] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [url] nvarchar(255), [width] nvarchar(20), [height] nvarchar(20), [scrollbars] nvarchar(20), [border] bit, [lightbox] bit, [link_text] nvarchar(255), [window_title] nvarchar(255))
GO
CREATE TABLE [XmlContent] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [xml_name] nvarchar(100), [xmlfile] nvarchar(255), [xslfile] nvarchar(255), [xmlUrl] nvarchar(255), [isXmlUrl] bit)
GO
CREATE TABLE [YouTube] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(100), [width] int, [height] int, [playlist] nvarchar(255), [pagesize] int, [plwidth] nvarchar(20))
GO
