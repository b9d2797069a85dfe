/*
 * Window for attaching a note to an existing homework item. Picking a date loads that day's items
 * for the user's class into itemsH. Each item is a TextBlock whose Name carries the item ID after
 * a five-character prefix. AddNoteThing strips that prefix and sends the ID, the date and the note
 * text to CommonUsed.AddNoteThings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace HWShareWPF
{
    public partial class AddNote : Window
    {
        public AddNote()
        {
            InitializeComponent();
        }

        private void GetItemsForDate(object sender, SelectionChangedEventArgs e)
        {
            itemsH.Items.Clear();
            // The list is cleared first, so clearing the date leaves it empty instead of showing
            // the previous day's items.
            if (date.SelectedDate == null)
            {
                return;
            }
            CommonUsed cu = new CommonUsed();
            String day = date.SelectedDate.Value.Date.ToShortDateString();
            String[] stuff = cu.GetHomeWorkItems(day, cu.GetClassFromID(cu.ReadID()));
            foreach (String item in stuff)
            {
                // Splitting the reply on ';' can give empty pieces, such as one after a trailing
                // separator, and these are skipped; each other piece is read as id|text|..., so
                // items[0] is the ID and items[1] the shown text.
                if (item.Length > 0)
                {
                    String[] items = item.Split("|".ToCharArray());
                    TextBlock tb = new TextBlock();
                    tb.Text = items[1];
                    tb.Width = 170;
                    tb.Name = "names" + items[0];
                    tb.TextWrapping = TextWrapping.Wrap;
                    itemsH.Items.Add(tb);
                }
            }
        }

        private void AddNoteThing(object sender, RoutedEventArgs e)
        {
            CommonUsed cu = new CommonUsed();
            TextBlock item = (TextBlock) itemsH.SelectedItem;
            // Remove(0, 5) drops the "names" prefix, so a Name of "names42" yields the ID "42"; no
            // request is made when nothing is selected.
            Boolean result = item != null && cu.AddNoteThings(item.Name.Remove(0, 5), date.SelectedDate.ToString(), note.Text);
            if (result == true)
            {
                MessageBox.Show("Gelukt. Je opmerking is toegevoegd.");
            }
            else
            {
                MessageBox.Show("Het is niet gelukt een opmerking toe te voegen.");
            }
        }
    }
}
