/*
 * Exercises the comment and contact data classes against a fresh database per test. Each test
 * first hands itself to Site.Outside, which reruns it inside a hosted copy of the web application
 * and then returns true, so only that hosted run reaches the database calls. Each test adds rows,
 * reads them back through the class's getters, changes and deletes them, and checks each result.
 * The expected orders and values show how each getter sorts its rows and what it returns for
 * unknown names or ids.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace ZAdmin.Tests
{
    public class CommentsContactsTests
    {
        /// <summary>
        /// Only the descriptor name and page size vary between calls; every other argument is
        /// fixed, so the two descriptors differ only in those two values.
        /// </summary>
        private static void AddDescriptor(string name, int pageSize)
        {
            Comments.AddCommentDescriptor(name, 48, pageSize, "Email", "Name", true, true, "BB", false, false, false, true, false, false, false, false, true, false, false, false, true, "***", true, "a.png", "Send", false);
        }

        [Fact]
        public void Comment_descriptors_and_comments_are_added_read_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            AddDescriptor("news", 10);
            AddDescriptor("blog", 5);
            // Descriptors come back sorted by name, so "blog" comes before "news" even though it
            // was added second.
            Assert.Equal(new object[] { "blog", "news" }, Site.Column(Comments.GetCommentDescriptors(), "name"));
            int id = Comments.GetCommentDescriptorID("news");
            // Renames "news" to "notes" and changes the page size from 10 to 20, which the next
            // assertions read back through both the id lookup and the name lookup.
            Comments.UpdateCommentDescriptor(id, "notes", 64, 20, "Mail", "Who", false, false, "", true, true, true, true, true, true, true, true, true, true, true, true, false, "", false, "", "Post", true);
            DataRow row = Comments.GetCommentDescriptorByID(id).Rows[0];
            Assert.Equal(new object[] { "notes", 20, "Post", true }, new[] { row["name"], row["page_size"], row["button_text"], row["bind_article"] });
            Assert.Equal(id, Comments.GetCommentDescriptorByName("notes").Rows[0]["id"]);

            // Comments must go to an existing descriptor name. The first is not bound to an
            // article; the second is bound to article 7 under " Home ", with spaces and mixed
            // case.
            Comments.AddComment("notes", "ann@example.com", "Ann", "On the page", false);
            Comments.AddComment("notes", "bob@example.com", "Bob", "On the article", true, 7, " Home ");
            Comments.AddComment("nobody", "cy@example.com", "Cy", "Lost", false);
            // Only two rows exist because the comment sent to the unknown descriptor "nobody" is
            // expected not to be stored.
            Assert.Equal(2, Comments.GetAllComments().Rows.Count);
            // Asking without an article returns only the unbound page comment, not the comment
            // bound to article 7.
            Assert.Equal(new object[] { "On the page" }, Site.Column(Comments.GetCommentsByName("notes"), "text"));
            // " Home " was stored but "HOME" finds it, so the test expects the key to be trimmed
            // and compared without regard to case. Article 8 with "home" finds nothing.
            Assert.Equal(new object[] { "On the article" }, Site.Column(Comments.GetCommentsByName("notes", 7, "HOME"), "text"));
            Assert.Empty(Comments.GetCommentsByName("notes", 8, "home").Rows);
            Assert.Single(Comments.GetLastComments(1).Rows);

            // With only the unbound comment matching "notes", Rows[0] is that comment, and
            // deleting it leaves the article comment.
            Comments.DeleteComment((int)Comments.GetCommentsByName("notes").Rows[0]["ID"]);
            Assert.Single(Comments.GetAllComments().Rows);
            Comments.DeleteCommentDescriptor(id);
            // After the descriptor is deleted, looking its name up gives 0, not an exception.
            Assert.Equal(0, Comments.GetCommentDescriptorID("notes"));
        }

        private static void AddContact(string name, int category, DateTime date)
        {
            // Derives the alias from the lower-cased name and the email from the name; the date is
            // the only other argument that varies.
            Contacts.AddContact(name, name.ToLower(), category, true, "", "Editor", name + "@example.com", "1 Main St", "Town", "ST", "12345", "Land", "555", "556", "http://example.com", "other", true, "a", "b", "c", date, false, "sk", "tw", "fb", "li");
        }

        [Fact]
        public void Contacts_categories_lists_and_form_data_are_kept()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            Contacts.AddCategory("Staff", "staff@example.com", true, "Town", "1 Main St", "ST", "12345", "Land", "555", "556", "http://example.com", false);
            Contacts.AddCategory("Board", "board@example.com", false, "City", "2 High St", "ST", "12345", "Land", "555", "556", "http://example.com", true);
            // Categories come back sorted by name, so Rows[1] on the next line is "Staff".
            Assert.Equal(new object[] { "Board", "Staff" }, Site.Column(Contacts.GetCategories(), "name"));
            int staff = (int)Contacts.GetCategories().Rows[1]["id"];
            Contacts.SaveCategory(staff, "Team", "team@example.com", false, "Village", "3 Low St", "ST", "12345", "Land", "557", "558", "http://example.org", true);
            DataRow category = Contacts.GetCategoryByID(staff);
            Assert.Equal(new object[] { "Team", "Village", "3 Low St", "557", true }, new[] { category["name"], category["city"], category["address"], category["telephone"], category["formatwebsite"] });
            // An unknown category id gives null rather than an empty row.
            Assert.Null(Contacts.GetCategoryByID(999));

            AddContact("Zoe", staff, new DateTime(2026, 1, 2));
            AddContact("Adam", staff, new DateTime(2026, 1, 3));
            // Contacts are sorted by name, so "Adam" comes first and Rows[1] is "Zoe" although she
            // was added first.
            Assert.Equal(new object[] { "Adam", "Zoe" }, Site.Column(Contacts.GetContacts(), "name"));
            int zoe = (int)Contacts.GetContacts().Rows[1]["ID"];
            Contacts.SaveContact(zoe, "Zoe Smith", "zs", staff, false, "z.png", "Chief", "zoe@example.org", "4 Road", "Town", "ST", "12345", "Land", "559", "560", "http://zoe.example", "notes", false, "x", "y", "z", new DateTime(2026, 5, 6), true, "s", "t", "f", "l");
            // GetContactsExt takes a raw filter expression and a sort column; the filter finds the
            // contact by the alias "zs" that SaveContact just set.
            DataRow contact = Contacts.GetContactsExt("alias='zs'", "name").Rows[0];
            Assert.Equal(new object[] { "Zoe Smith", "Chief", "560", new DateTime(2026, 5, 6), true }, new[] { contact["name"], contact["position"], contact["fax"], contact["date"], contact["semail"] });

            // A list pointing at the Staff category, so the next step can check that deleting the
            // category also changes the list.
            Contacts_Lists.AddContactsList("Everyone", staff, 1, true, true, 10, 2, true, "More", "name;email", true, 2, 3);
            // Deleting a category is expected to keep its contacts and lists but set their
            // category to -1.
            Contacts.DeleteCategory(staff);
            Assert.Single(Contacts.GetCategories().Rows);
            Assert.Equal(new object[] { -1, -1 }, Site.Column(Contacts.GetContacts(), "category"));
            Assert.Equal(-1, Contacts_Lists.GetListByName("Everyone")["category"]);
            Contacts.DeleteContact(zoe);
            Assert.Equal(new object[] { "Adam" }, Site.Column(Contacts.GetContacts(), "name"));

            // Before any save there is no contact form row, so the getter returns null.
            Assert.Null(Contacts.GetContactFormData());
            Contacts.SaveContactFormData("Name", "Email", "Subject", "Message", "Send", "", "", "", true);
            // The second save replaces the first instead of adding a row, so the table holds a
            // single row with the second save's values.
            Contacts.SaveContactFormData("Your name", "Your email", "Topic", "Text", "Go", "spam@example.com", "offer", "buy", false);
            DataRow form = Contacts.GetContactFormData();
            Assert.Equal(new object[] { "Your name", "Go", "spam@example.com", false }, new[] { form["name"], form["button"], form["banemails"], form["emailcheck"] });
            Assert.Single(DataUtils.SqlInvoker.ExecuteReader("SELECT * FROM [Contacts_CF]").Rows);
        }

        [Fact]
        public void Contacts_lists_are_added_saved_read_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            // Two lists are added so that, after one is deleted, exactly one is left.
            Contacts_Lists.AddContactsList("Staff", 1, 1, true, true, 10, 2, true, "More", "name", true, 2, 3);
            Contacts_Lists.AddContactsList("Board", 1, 1, false, false, 5, 1, false, "", "email", false, 0, 0);
            // Lists come back sorted by name.
            Assert.Equal(new object[] { "Board", "Staff" }, Site.Column(Contacts_Lists.GetLists(), "name"));
            int id = (int)Contacts_Lists.GetListByName("Staff")["id"];
            Contacts_Lists.SaveContactsList(id, "Team", 2, 3, false, false, 25, 4, false, "Details", "name;fax", false, 5, 6);
            DataRow list = Contacts_Lists.GetListByName("Team");
            Assert.Equal(new object[] { 2, 25, 4, "name;fax", 6, false }, new[] { list["category"], list["cpp"], list["columns"], list["visibles"], list["sort3"], list["nameclick"] });
            Contacts_Lists.DeleteContactsList(id);
            // A deleted or unknown list name gives null.
            Assert.Null(Contacts_Lists.GetListByName("Team"));
            Assert.Single(Contacts_Lists.GetLists().Rows);
        }
    }
}
