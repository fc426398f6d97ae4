/*
 * Settings view for an MS SQL connection, where the user picks a database entry, an authentication
 * mode, a server, a database name and credentials. Each button builds a new connection object from
 * the current field values, then tests it, generates the database or generates a query file, and
 * reports the outcome in a MsgBox dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DB.CustomControls;
using Database;

namespace DB.Views
{
    /// <summary>
    /// Logika interakcji dla klasy MSSQL.xaml
    /// </summary>
    public partial class MSSQL
    {
        public MSSQL()
        {
            InitializeComponent();
            Fill();
            rbWinAuth.IsChecked = true;
        }

        /// <summary>
        /// Items are Tuple&lt;string, string&gt; pairs, where Item1 is the visible text and Item2
        /// becomes SelectedValue.
        /// </summary>
        private void Fill()
        {
            cbxDatabase.DisplayMemberPath = "Item1";
            cbxDatabase.SelectedValuePath = "Item2";
            cbxDatabase.ItemsSource = new Dictionaries().DatabaseSource();
        }

        private void SelectedAuthorizeMethod(object sender, RoutedEventArgs e)
        {
            // Both radio buttons use this handler; only the Windows option hides the login and
            // password fields, and any other sender shows them.
            if (((RadioButton) sender).Name == "rbWinAuth")
            {
                gPass.Visibility = Visibility.Hidden;
                gLogin.Visibility = Visibility.Hidden;
                return;
            }

            gPass.Visibility = Visibility.Visible;
            gLogin.Visibility = Visibility.Visible;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (new ConectedDatabase(DatabaseTypeEnum.MSSQL).GetDatabase(rbSSAuth.IsChecked.Value, tbxUser.Text, tbxPassword.Text, tbxDbName.Text, tbxServer.Text).TestConnection())
            {
                MsgBox.Show("Połączenie poprawne", "Test połączenia");
                return;
            }
            MsgBox.Show("Nie udało się nawiązać połączenia z bazą danych", "Test połączenia");
        }

        private void ClearText(object sender, RoutedEventArgs e)
        {
            var txtbox = ((TextBox)sender);
            txtbox.Text = string.Empty;
            // The handler unsubscribes itself, so only the first focus clears the initial text and
            // later focuses keep what the user typed.
            txtbox.GotFocus -= ClearText;
        }

        private void GenerateDatabase_Click(object sender, RoutedEventArgs e)
        {
            var con = new ConectedDatabase(DatabaseTypeEnum.MSSQL).GetDatabase(rbSSAuth.IsChecked.Value, tbxUser.Text, tbxPassword.Text, tbxDbName.Text, tbxServer.Text);
            if (cbxDatabase.SelectedValue == null)
            {
                MsgBox.Show("Proszę wybrać bazę danych");
                return;
            }
            // Order matters: a missing selection is reported first, then an unreachable server,
            // and only after both checks is generation attempted.
            if (!con.TestConnection())
            {
                MsgBox.Show("Nie udało się nawiązać połączenia z bazą danych");
                return;
            }
            if (con.GenerateFullDatabase(cbxDatabase.SelectedValue.ToString()))
            {
                MsgBox.Show("Baza danych została wygenerowana poprawnie", "Sukces");
                return;
            }
            // Any false result from GenerateFullDatabase is reported with the already-exists
            // message.
            MsgBox.Show("Baza danych już istnieje");
        }

        private void CbxDatabase_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies the display text (Item1), not the key, into the database-name field,
            // overwriting any name typed there.
            tbxDbName.Text = ((Tuple<string, string>)cbxDatabase.SelectedItem).Item1;
        }
        private void GenerateQuery_Click(object sender, RoutedEventArgs e)
        {
            var con =
                new ConectedDatabase(DatabaseTypeEnum.MSSQL).GetDatabase(rbSSAuth.IsChecked.Value,
                    tbxUser.Text, tbxPassword.Text, tbxDbName.Text, tbxServer.Text);
            if (cbxDatabase.SelectedValue == null)
            {
                MsgBox.Show("Proszę wybrać bazę danych");
                return;
            }

            // Unlike database generation, no connection test runs first, and a false result is
            // reported as an existing file.
            if (con.GenerateFullQueryies(cbxDatabase.SelectedValue.ToString()))
            {
                MsgBox.Show("Plik został wygenerowany poprawnie", "Sukces");
                return;
            }

            MsgBox.Show("Plik już istnieje");
        }
    }
}
