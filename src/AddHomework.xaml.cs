/*
 * Window for adding a homework item. On load it fills vakken with the studies the server returns
 * for the logged-in ID. On submit it sends the text, the chosen date, the selected study and both
 * check box states to CommonUsed.AddHomeworkThings, then shows success or failure in a message
 * box. Init reads the login file through ReadID, so it needs that file to exist.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace HWShareWPF
{
    public partial class AddHomework : Window
    {
        public AddHomework()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by both handlers; CommonUsed holds no state besides its server address.
        /// </summary>
        public CommonUsed cu = new CommonUsed();

        private void Init(object sender, RoutedEventArgs e)
        {
            String[] studies = cu.GetStudiesFromSelfID();
            foreach (String study in studies)
            {
                vakken.Items.Add(study);
            }
        }

        private void AddHomeworkThing(object sender, RoutedEventArgs e)
        {
            Boolean control;
            Boolean overhoring;
            // IsChecked is a nullable bool, so comparing it with true maps both unchecked and
            // indeterminate to false.
            if (this.controle.IsChecked == true)
            {
                control = true;
            }
            else
            {
                control = false;
            }
            if (this.overhoring.IsChecked == true)
            {
                overhoring = true;
            }
            else
            {
                overhoring = false;
            }
            // The null check short-circuits, so no request is made when no study is selected; an
            // unset date gives an empty string from the nullable ToString.
            Boolean result = vakken.SelectedItem != null && cu.AddHomeworkThings(whatto.Text, datep.SelectedDate.ToString(), vakken.SelectedItem.ToString(), control, overhoring);
            if (result == true)
            {
                MessageBox.Show("Gelukt. Je huiswerkitem is toegevoegd.");
            }
            else
            {
                MessageBox.Show("Het is niet gelukt een huiswerkitem toe te voegen.");
            }
        }
    }
}
