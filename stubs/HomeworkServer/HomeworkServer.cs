// Stands in for the homework server that HWShare calls over HTTP (src/CommonUsed.cs), which can't be had here.
// A small working replacement on HttpListener: the classes and their studies come from klassen.txt beside it,
// students, homework items and notes are kept in memory. It answers in plain text, as CommonUsed reads it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Stubs
{
    public class HomeworkServer
    {
        class Student
        {
            public String Naam, Llnummer, Wachtwoord, Vakken;
            public int Klasid;
        }

        class Item
        {
            public int Klasid;
            public String Date, Study, Text;
            public List<String> Notes = new List<String>();
        }

        readonly List<String> klassen = new List<String>();
        readonly Dictionary<String, String[]> vakken = new Dictionary<String, String[]>();
        readonly Dictionary<int, Student> students = new Dictionary<int, Student>();
        readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
        readonly HttpListener listener = new HttpListener();

        public static void Main(String[] args)
        {
            String prefix = args.Length > 0 ? args[0] : "http://localhost:8080/";
            new HomeworkServer(prefix).Start();
            Console.WriteLine("Huiswerkserver draait op " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public HomeworkServer(String prefix)
        {
            foreach (String line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "klassen.txt")))
            {
                String[] parts = line.Split('=');
                foreach (String klas in parts[0].Split(';'))
                {
                    klassen.Add(klas);
                    vakken[klas] = parts[1].Split(';');
                }
            }
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                String answer = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString);
                context.Response.StatusCode = answer == null ? 404 : 200;
                context.Response.ContentType = "text/plain; charset=utf-8";
                byte[] body = Encoding.UTF8.GetBytes(answer ?? "");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        String Answer(String path, NameValueCollection q)
        {
            switch (path)
            {
                case "/klas_exec.php":
                    return String.Join(";", klassen);
                case "/getVakken.php":
                    return vakken.ContainsKey(q["klas"] ?? "") ? String.Join(";", vakken[q["klas"]]) : "FOUT";
                case "/register.php":
                    return Register(q);
                case "/login.php":
                    int id = students.FirstOrDefault(s => s.Value.Llnummer == q["username"] && s.Value.Wachtwoord == q["pass"]).Key;
                    return id > 0 ? id.ToString() : "FOUT";
                case "/otheractions.php":
                    return OtherAction(q);
                case "/AddHomework.php":
                    int klasid = Klas(q["klasid"]);
                    if (String.IsNullOrEmpty(q["item"]) || Day(q["date"]).Length == 0 || klasid < 0)
                    {
                        return "FOUT";
                    }
                    items.Add(items.Count + 1, new Item { Klasid = klasid, Date = Day(q["date"]), Study = q["study"], Text = q["item"] });
                    return "GOED";
                case "/AddNote.php":
                    Item item = items.GetValueOrDefault(Number(q["item"]));
                    if (item == null || String.IsNullOrEmpty(q["text"]))
                    {
                        return "FOUT";
                    }
                    item.Notes.Add(q["text"]);
                    return "GOED";
            }
            return null;
        }

        String Register(NameValueCollection q)
        {
            int klasid = Klas(q["klasid"]);
            if (klasid < 0 || String.IsNullOrEmpty(q["naam"]) || String.IsNullOrEmpty(q["llnummer"]) || students.Values.Any(s => s.Llnummer == q["llnummer"]))
            {
                return "FOUT";
            }
            students.Add(students.Count + 1, new Student { Naam = q["naam"], Llnummer = q["llnummer"], Klasid = klasid, Wachtwoord = q["wachtwoord"], Vakken = q["heeftvakken"] });
            return "GOED";
        }

        String OtherAction(NameValueCollection q)
        {
            Student student = students.GetValueOrDefault(Number(q["id"]));
            switch (q["action"])
            {
                case "classfromid":
                    return student == null ? "FOUT" : klassen[student.Klasid];
                case "classid":
                    int klasid = klassen.IndexOf(q["klasnaam"]);
                    return klasid < 0 ? "FOUT" : klasid.ToString();
                case "studiesforperson":
                    return student == null ? "FOUT" : String.Join(";", Studies(student));
                case "homework":
                    StringBuilder sb = new StringBuilder();
                    foreach (KeyValuePair<int, Item> pair in items)
                    {
                        Item item = pair.Value;
                        if (student != null && item.Klasid.ToString() == q["klasid"] && item.Date == Day(q["date"]) && Studies(student).Contains(item.Study))
                        {
                            sb.Append(pair.Key + "|" + item.Study + ": " + item.Text + "|" + String.Join(" / ", item.Notes) + "|;");
                        }
                    }
                    return sb.ToString();
            }
            return "FOUT";
        }

        // A student who chose no studies (heeftvakken NULL, the lower classes) has all studies of the class.
        String[] Studies(Student student)
        {
            return student.Vakken == "NULL" ? vakken[klassen[student.Klasid]] : student.Vakken.Split(';');
        }

        int Klas(String klasid)
        {
            int klas = Number(klasid);
            return klas < klassen.Count ? klas : -1;
        }

        static int Number(String text)
        {
            int number;
            return int.TryParse(text, out number) && number >= 0 ? number : -1;
        }

        // AddHomework sends the date with its time, MainWindow the date alone: the part before the first space is the day.
        static String Day(String date)
        {
            return (date ?? "").Split(' ')[0];
        }
    }
}
