/*
 * Client-side helper for the homework-sharing service. Every server call is an HTTP GET through
 * WebClient on the server address with parameters in the query string; the plain-text reply is
 * either split on ';' into a list or compared with a fixed status word. Login state lives in the
 * file logged_in.hws, which LoginToZennenixServers writes as id=<id>;stay=<bool>, base64-encoded
 * and then reversed. ReadID and ReadStay undo those two steps in the opposite order. Most class
 * and homework calls chain through ReadID and GetClassFromID, so they need that file to exist
 * first.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace HWShareWPF
{
    public class CommonUsed
    {
        public CommonUsed()
        {

        }

        /// <summary>
        /// Base URL for every request: the HWSHARE_SERVER environment variable when it is set,
        /// otherwise a built-in default; request paths are appended to it directly.
        /// </summary>
        String server = Environment.GetEnvironmentVariable("HWSHARE_SERVER") ?? "http://ssl.homework-server.example";

        public String ReadClassesFromSSLZennenix()
        {
            WebClient wc = new WebClient();
            String result = wc.DownloadString(server + "/klas_exec.php");
            return result;
        }

        public String[] ReadStudiesFromSSLZennenix(String klas)
        {
            WebClient wc = new WebClient();
            String result = wc.DownloadString(server + "/getVakken.php?klas=" + klas);
            // Splitting on ';' keeps every piece, including an empty last one when the reply ends
            // with the separator.
            return result.Split(";".ToCharArray());
        }

        /// <summary>
        /// Only the exact reply FOUT counts as failure; any other reply, an empty one included,
        /// returns true. Register passes wachtwoord already MD5-hashed.
        /// </summary>
        public Boolean RegisterWithZennenix(String naam, String llnummer, int klasid, String wachtwoord, String heeftvakken)
        {
            WebClient wc = new WebClient();
            String result;
            result = wc.DownloadString(server + "/register.php?naam=" + Uri.EscapeDataString(naam) + "&llnummer=" + Uri.EscapeDataString(llnummer) + "&klasid=" + klasid + "&wachtwoord=" + wachtwoord + "&heeftvakken=" + heeftvakken);
            if (result == "FOUT")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the user name and the MD5 hex of the password. Any reply other than FOUT is taken
        /// as the user ID and saved, so ID 7 with stay true is stored as id=7;stay=True,
        /// base64-encoded and then reversed.
        /// </summary>
        public Boolean LoginToZennenixServers(String username, String password, Boolean stay)
        {
            WebClient wc = new WebClient();
            String result = wc.DownloadString(server + "/login.php?username=" + Uri.EscapeDataString(username) + "&pass=" + CalculateMD5Hash(password));
            if (result == "FOUT")
            {
                return false;
            }
            // The file goes in the current directory and replaces any earlier login file.
            StreamWriter sw = new StreamWriter(Path.Combine(Environment.CurrentDirectory, "logged_in.hws"));
            String finale = "id=" + result + ";stay=" + stay.ToString();
            finale = ReverseString(base64Encode(finale));
            sw.Write(finale);
            sw.Close();
            return true;
        }

        /// <summary>
        /// Returns the MD5 digest of the input's ASCII bytes as 32 uppercase hex characters, two
        /// per byte; ASCII encoding turns non-ASCII characters into '?' before hashing.
        /// </summary>
        public String CalculateMD5Hash(String input)
        {
            // step 1, calculate MD5 hash from input
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Checks only that the login file exists, not that its content can be decoded.
        /// </summary>
        public Boolean CheckForLogin()
        {
            Boolean result = File.Exists(Path.Combine(Environment.CurrentDirectory, "logged_in.hws"));
            if (result == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Encodes the text as UTF-8 and returns its base64 form; any error is rethrown with the
        /// original message appended.
        /// </summary>
        public String base64Encode(string data)
        {
            try
            {
                byte[] encData_byte = new byte[data.Length];
                encData_byte = System.Text.Encoding.UTF8.GetBytes(data);
                string encodedData = Convert.ToBase64String(encData_byte);
                return encodedData;
            }
            catch (Exception e)
            {
                throw new Exception("Error in base64Encode" + e.Message);
            }
        }

        /// <summary>
        /// Inverse of base64Encode: decodes base64 to bytes and then reads those bytes as UTF-8
        /// text; errors such as malformed base64 are rethrown with their message appended.
        /// </summary>
        public String base64Decode(string data)
        {
            try
            {
                System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
                System.Text.Decoder utf8Decode = encoder.GetDecoder();

                byte[] todecode_byte = Convert.FromBase64String(data);
                int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                char[] decoded_char = new char[charCount];
                utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                string result = new String(decoded_char);
                return result;
            }
            catch (Exception e)
            {
                throw new Exception("Error in base64Decode" + e.Message);
            }
        }

        /// <summary>
        /// Reverses the UTF-16 code units, so applying it twice returns the input; this is the
        /// outer step of the login file encoding.
        /// </summary>
        public String ReverseString(String s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// Decodes the first line of logged_in.hws and returns the text after '=' in the first ';'
        /// field, so id=7;stay=True gives 7. The relative path resolves against the current
        /// directory, the same place the file is written.
        /// </summary>
        public String ReadID()
        {
            String id;
            using (StreamReader sr = new StreamReader("logged_in.hws"))
            {
                id = base64Decode(ReverseString(sr.ReadLine()));
            }
            String[] first = id.Split(";".ToCharArray());
            String[] second = first[0].Split("=".ToCharArray());
            String theid = second[1];
            return theid;
        }

        public Boolean ReadStay()
        {
            using (StreamReader sr = new StreamReader("logged_in.hws"))
            {
                // True only when the decoded text ends in stay=True, which is how bool.ToString
                // writes a true value.
                return base64Decode(ReverseString(sr.ReadLine())).EndsWith("stay=True");
            }
        }

        /// <summary>
        /// Returns the raw reply, which every caller uses as the class name.
        /// </summary>
        public String GetClassFromID(String id)
        {
            string result;
            WebClient client = new WebClient();
            result = client.DownloadString(server + "/otheractions.php?action=classfromid&id=" + id);
            return result;
        }

        /// <summary>
        /// Makes two requests in order: the first turns the class name into a class ID, and the
        /// second uses that ID, the date and the user ID to fetch the items. The reply is split on
        /// ';' into entries that the windows then split on '|'.
        /// </summary>
        public String[] GetHomeWorkItems(String date, String klasnaam)
        {
            WebClient client = new WebClient();
            String result = client.DownloadString(server + "/otheractions.php?action=classid&klasnaam=" + klasnaam);
            String result2 = client.DownloadString(server + "/otheractions.php?action=homework&klasid=" + result + "&date=" + date + "&id=" + ReadID());
            return result2.Split(";".ToCharArray());
        }

        public String[] GetStudiesFromSelfID()
        {
            String id = ReadID();
            WebClient wc = new WebClient();
            String studies = wc.DownloadString(server + "/otheractions.php?action=studiesforperson&id=" + id);
            String[] studiesarray = studies.Split(";".ToCharArray());
            return studiesarray;
        }

        /// <summary>
        /// Looks up the logged-in user's class ID with the same two requests GetHomeWorkItems uses,
        /// then sends the item with the booleans written as True or False. Only the exact reply
        /// GOED counts as success.
        /// </summary>
        public Boolean AddHomeworkThings(String homeworkitem, String date, String study, Boolean check, Boolean test)
        {
            WebClient wc = new WebClient();
            String result = wc.DownloadString(server + "/otheractions.php?action=classid&klasnaam=" + GetClassFromID(ReadID()));
            String resultss = wc.DownloadString(server + "/AddHomework.php?item=" + Uri.EscapeDataString(homeworkitem) + "&date=" + date + "&study=" + study + "&check=" + check.ToString() + "&test=" + test.ToString() + "&klasid=" + result);
            if (resultss == "GOED")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only the exact reply GOED counts as success; of the three values, only the note text is
        /// URL-escaped.
        /// </summary>
        public Boolean AddNoteThings(String itemH, String date, String text)
        {
            WebClient wc = new WebClient();
            String resultss = wc.DownloadString(server + "/AddNote.php?item=" + itemH + "&date=" + date + "&text=" + Uri.EscapeDataString(text));
            if (resultss == "GOED")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
