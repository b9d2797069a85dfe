/*
 * Runs CommonUsed against the in-memory homework server from the stubs folder. ServerFixture
 * starts one server for the whole test collection and puts its address in HWSHARE_SERVER. Each
 * test then registers and logs in fresh students and checks what comes back. Dates are built two
 * ways: as AddHomework sends them (date with time) and as MainWindow asks for them (date only).
 * The tests therefore also depend on the server matching both forms to the same day.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using HWShareWPF;
using Xunit;

namespace HWShare.Tests
{
    // Starts the stand-in homework server on a free port of this machine and points CommonUsed at it.
    public class ServerFixture
    {
        public ServerFixture()
        {
            // Binding to port 0 lets the system choose an unused port, and the listener is stopped
            // at once so the homework server can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            String server = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // HttpListener prefixes must end in a slash, so the slash is added here but left out
            // of the address stored in the environment.
            new Stubs.HomeworkServer(server + "/").Start();
            Environment.SetEnvironmentVariable("HWSHARE_SERVER", server);
        }
    }

    // One server, and one login file in the working directory: these tests do not run in parallel.
    [CollectionDefinition("server", DisableParallelization = true)]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// All tests share one server whose students and items last until the process ends. Every test
    /// therefore uses its own student numbers, because a second registration of a number fails.
    /// Each test also uses its own class and date, or Single and Empty would see another test's
    /// homework.
    /// </summary>
    [Collection("server")]
    public class JobTests
    {
        // Registers and logs in as LoginRegister does: the class by its index in the list, the password as MD5.
        static CommonUsed LogIn(String llnummer, String klas, String heeftvakken, Boolean stay = false)
        {
            CommonUsed cu = new CommonUsed();
            // A class missing from the list gives -1, which the server turns away, so the
            // registration assertion fails.
            int klasid = Array.IndexOf(cu.ReadClassesFromSSLZennenix().Split(';'), klas);
            Assert.True(cu.RegisterWithZennenix("Anna de Vries", llnummer, klasid, cu.CalculateMD5Hash("geheim"), heeftvakken));
            Assert.True(cu.LoginToZennenixServers(llnummer, "geheim", stay));
            return cu;
        }

        // As AddHomework sends the date: DatePicker.SelectedDate.ToString().
        static String PickedDate(int day)
        {
            DateTime? date = new DateTime(2026, 12, day);
            // A DateTime? prints date and time in the current culture, for example a date followed
            // by a time. The server keeps only the part before the first space. That part must
            // equal the short date used in Homework, so both run under the same culture.
            return date.ToString();
        }

        // As MainWindow.GetItemsForDate asks for the homework of a calendar date.
        static String[] Homework(CommonUsed cu, int day)
        {
            String date = new DateTime(2026, 12, day).Date.ToShortDateString();
            // The server ends every item with a semicolon, so empty entries are dropped before
            // counting. Each remaining item reads id|study: text|notes|, so after Split('|') index
            // 0 is the id, 1 the study and text, 2 the notes.
            return cu.GetHomeWorkItems(date, cu.GetClassFromID(cu.ReadID())).Where(item => item.Length > 0).ToArray();
        }

        [Fact]
        public void RegisterLowerAndUpperClass()
        {
            CommonUsed cu = new CommonUsed();
            String[] klassen = cu.ReadClassesFromSSLZennenix().Split(';');
            Assert.True(cu.RegisterWithZennenix("Piet Jansen", "1001", Array.IndexOf(klassen, "2b"), cu.CalculateMD5Hash("welkom"), "NULL"));
            int upper = Array.IndexOf(klassen, "5vwo");
            Assert.True(upper > 27);
            // The upper-class student takes only the first three studies of 5vwo, joined by
            // semicolons as the server stores them.
            String[] chosen = cu.ReadStudiesFromSSLZennenix(klassen[upper]).Take(3).ToArray();
            Assert.True(cu.RegisterWithZennenix("Piet Jansen", "1002", upper, cu.CalculateMD5Hash("welkom"), String.Join(";", chosen)));
            Assert.True(cu.LoginToZennenixServers("1002", "welkom", false));
            // Because this student chose studies, they come back as the stored list split on
            // semicolons, not as all studies of the class.
            Assert.Equal(chosen, cu.GetStudiesFromSelfID());
            // Number 1001 is already taken by the first registration, so this one fails even with
            // another name, class and password.
            Assert.False(cu.RegisterWithZennenix("Klaas Bakker", "1001", 0, cu.CalculateMD5Hash("anders"), "NULL"));
        }

        [Fact]
        public void LogInWritesTheLoginFile()
        {
            CommonUsed cu = LogIn("2001", "3c", "NULL");
            Assert.True(cu.CheckForLogin());
            Assert.Equal("3c", cu.GetClassFromID(cu.ReadID()));
            // No student has this password, so the server answers FOUT. Ids start at 1, so the
            // missing match (key 0) can't pass for an id.
            Assert.False(cu.LoginToZennenixServers("2001", "fout", false));
        }

        [Fact]
        public void StayFlagIsReadBack()
        {
            CommonUsed cu = LogIn("2101", "1a", "NULL", false);
            Assert.False(cu.ReadStay());
            // Logging in again as the same student is allowed; only the stay flag changes, and it
            // must be read back.
            Assert.True(cu.LoginToZennenixServers("2101", "geheim", true));
            Assert.True(cu.ReadStay());
        }

        [Fact]
        public void AddedHomeworkShowsOnItsDate()
        {
            CommonUsed cu = LogIn("3001", "1c", "NULL");
            // With NULL the student has every study of 1c, so index 3 takes the fourth study of
            // the class.
            String study = cu.GetStudiesFromSelfID()[3];
            Assert.True(cu.AddHomeworkThings("Hoofdstuk 4 lezen", PickedDate(14), study, false, true));
            String[] items = Homework(cu, 14).Single().Split('|');
            Assert.Equal(study + ": Hoofdstuk 4 lezen", items[1]);
            Assert.Empty(Homework(cu, 15));
            // The & must reach the server inside the item value. Unescaped, it would end the value
            // and leave only "Opgaven 1 ".
            Assert.True(cu.AddHomeworkThings("Opgaven 1 & 2", PickedDate(15), study, false, false));
            Assert.Equal(study + ": Opgaven 1 & 2", Homework(cu, 15).Single().Split('|')[1]);
            // A null DateTime? prints as an empty string, so the server's day is empty and it
            // answers FOUT.
            Assert.False(cu.AddHomeworkThings("Zonder datum", ((DateTime?)null).ToString(), study, false, false));
            // A student in 1d asks for the same date and sees nothing, because items are matched
            // on class id.
            Assert.Empty(Homework(LogIn("3002", "1d", "NULL"), 14));
        }

        [Fact]
        public void UpperClassSeesOnlyItsOwnStudies()
        {
            CommonUsed cu = LogIn("4001", "6vwo", "Latijn;Grieks");
            Assert.True(cu.AddHomeworkThings("Vertaling 12", PickedDate(16), "Latijn", false, false));
            Assert.True(cu.AddHomeworkThings("Vertaling 13", PickedDate(16), "Grieks", false, false));
            Assert.Equal(2, Homework(cu, 16).Length);
            // The second student shares Latijn but not Grieks, so only the Latijn item of that
            // class and date comes back.
            String item = Homework(LogIn("4002", "6vwo", "Latijn;Economie"), 16).Single();
            Assert.Contains("Latijn: Vertaling 12", item);
        }

        [Fact]
        public void NoteShowsWithItsHomework()
        {
            CommonUsed cu = LogIn("5001", "4havo", "Economie");
            Assert.True(cu.AddHomeworkThings("Opgaven 1 tot 5", PickedDate(17), "Economie", true, false));
            // The first part is the key the server gave the item, which is the only item on the
            // 17th.
            String id = Homework(cu, 17).Single().Split('|')[0];
            Assert.True(cu.AddNoteThings(id, PickedDate(17), "Opgave 3 hoeft niet"));
            Assert.Equal("Opgave 3 hoeft niet", Homework(cu, 17).Single().Split('|')[2]);
            // An empty note is refused and leaves the stored notes unchanged.
            Assert.False(cu.AddNoteThings(id, PickedDate(17), ""));
            Assert.True(cu.AddNoteThings(id, PickedDate(17), "Vraag 2 & 3 ook"));
            // Notes keep the order they were added in and are joined with " / " inside the third
            // part.
            Assert.Equal("Opgave 3 hoeft niet / Vraag 2 & 3 ook", Homework(cu, 17).Single().Split('|')[2]);
        }
    }
}
