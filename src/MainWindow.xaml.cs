/*
 * Main window. It shows today's date, shows or hides the homework area depending on whether the
 * login file exists, and opens the other windows. Clicking a calendar date loads that day's
 * homework for the user's class into HuiswerkBox. Clicking an item fetches the same data again and
 * shows that item's third and fourth '|' fields in Notes and Downloads. The Focused handler
 * repeats the login check, and EndLogin deletes the login file unless stay was chosen.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

namespace HWShareWPF
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Init(object sender, RoutedEventArgs e)
        {
            ChangeDateTime();

            CheckForLogin();
        }

        private void AddHomework(object sender, RoutedEventArgs e)
        {
            AddHomework home = new AddHomework();
            home.Show();
        }

        private void AddNote(object sender, RoutedEventArgs e)
        {
            AddNote note = new AddNote();
            note.Show();
        }

        private void ChangeDateTime()
        {
            Datetime.Text = DateTime.Now.ToLongDateString();
        }

        private void CheckForLogin()
        {
            CommonUsed cu = new CommonUsed();
            Boolean result = cu.CheckForLogin();
            if (result == true)
            {
                ShowAll();
            }
            else
            {
                HideAll();
            }
        }

        /// <summary>
        /// ShowAll undoes only the first two of these changes, so Notes, Downloads and their labels
        /// stay hidden until an item is clicked.
        /// </summary>
        private void HideAll()
        {
            gridthing.Visibility = Visibility.Hidden;
            text_not_logged_in.Visibility = Visibility.Visible;
            Notes.Visibility = Visibility.Hidden;
            Downloads.Visibility = Visibility.Hidden;
            note.Visibility = Visibility.Hidden;
            dl.Visibility = Visibility.Hidden;
        }

        private void ShowAll()
        {
            gridthing.Visibility = Visibility.Visible;
            text_not_logged_in.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Deleting the login file logs the user out; File.Delete does nothing when the file is
        /// already gone, and the check that follows hides the content.
        /// </summary>
        private void Refresh(object sender, RoutedEventArgs e)
        {
            File.Delete(Path.Combine(Environment.CurrentDirectory, "logged_in.hws"));
            CheckForLogin();
        }

        private void EndLogin(object sender, EventArgs e)
        {
            CommonUsed cu = new CommonUsed();
            // CheckForLogin is tested first because ReadStay opens the file; the && skips ReadStay
            // when the file is missing.
            if (cu.CheckForLogin() == true && cu.ReadStay() == false)
            {
                File.Delete(Path.Combine(Environment.CurrentDirectory, "logged_in.hws"));
            }
        }

        private void AddDownload(object sender, RoutedEventArgs e)
        {
            DownloadPage downloadpage = new DownloadPage();
            downloadpage.Show();
        }

        private void LoginRegister(object sender, RoutedEventArgs e)
        {
            LoginRegister login = new LoginRegister();
            login.Show();
        }

        private void GetItemsForDate(object sender, MouseButtonEventArgs e)
        {
            CommonUsed cu = new CommonUsed();
            DateTime? dt = kalender.SelectedDate;
            if (dt == null)
            {
                return;
            }
            // Uses the same culture-dependent short date format as AddNote, so both windows send
            // the server the same kind of date text.
            String date = dt.Value.Date.ToShortDateString();
            // The class name is fetched twice, once for the title and once for the query, and each
            // fetch is a separate request.
            homeworktitle.Text = "Huiswerk voor " + cu.GetClassFromID(cu.ReadID()) + " op " + date;
            String[] stuff = cu.GetHomeWorkItems(date, cu.GetClassFromID(cu.ReadID()));
            HuiswerkBox.Items.Clear();
            foreach(String item in stuff)
            {
                // Empty pieces from the ';' split are skipped; the first '|' field is the item ID,
                // kept in Name after the "names" prefix, and the second is the shown text.
                if (item.Length > 0)
                {
                    String selectstring = "|";
                    String[] items = item.Split(selectstring.ToCharArray());
                    TextBlock tb = new TextBlock();
                    tb.Text = items[1];
                    tb.Width = 170;
                    tb.Height = 40;
                    tb.Name = "names" + items[0];
                    tb.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(lbi_MouseLeftButtonUp);
                    tb.TextWrapping = TextWrapping.Wrap;
                    HuiswerkBox.Items.Add(tb);
                }
            }
            HuiswerkBox.Visibility = Visibility.Visible;
            homeworktitle.Visibility = Visibility.Visible;
        }

        private void Focused(object sender, EventArgs e)
        {
            CheckForLogin();
        }

        private void lbi_MouseLeftButtonUp(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CommonUsed cu = new CommonUsed();
            DateTime? dt = kalender.SelectedDate;
            if (dt == null)
            {
                return;
            }
            String date = dt.Value.Date.ToShortDateString();
            TextBlock senders = (TextBlock) sender;
            String thename = senders.Name;
            // Removes the five-letter "names" prefix to get the item ID back, so "names12" becomes
            // "12".
            thename = thename.Remove(0, 5);
            // The items are fetched again for the calendar's current date instead of reusing the
            // list built in GetItemsForDate.
            String[] stuff = cu.GetHomeWorkItems(date, cu.GetClassFromID(cu.ReadID()));
            Notes.Items.Clear();
            Downloads.Items.Clear();
            foreach(String item in stuff)
            {
                // Entries are matched on their first '|' field; a matching entry gives the note
                // text as its third field and the download text as its fourth.
                String[] items = item.Split("|".ToCharArray());
                if (items[0] == thename)
                {
                    TextBlock notetb = new TextBlock();
                    notetb.Text = items[2];
                    notetb.Width = 170;
                    notetb.Height = 40;
                    // Both new blocks reuse the clicked item's Name, so the item ID is also
                    // available to their click handlers.
                    notetb.Name = senders.Name;
                    notetb.TextWrapping = TextWrapping.Wrap;
                    notetb.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(tb_MouseLeftButtonUp);
                    Notes.Items.Add(notetb);
                    TextBlock notetb2 = new TextBlock();
                    notetb2.Text = items[3];
                    notetb2.Width = 150;
                    notetb2.Height = 40;
                    notetb2.Name = senders.Name;
                    notetb2.TextWrapping = TextWrapping.Wrap;
                    notetb2.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(tb2_MouseLeftButtonUp);
                    Downloads.Items.Add(notetb2);
                }
            }
            Notes.Visibility = Visibility.Visible;
            Downloads.Visibility = Visibility.Visible;
            dl.Visibility = Visibility.Visible;
            note.Visibility = Visibility.Visible;
        }

        private void tb_MouseLeftButtonUp(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void tb2_MouseLeftButtonUp(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
    }
}
