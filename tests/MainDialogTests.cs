/*
 * Tests MainDialog on its own, shown modelessly over a dictionary of three properties. Each check
 * reads both the grid and that same dictionary, so every edit must reach both. xUnit builds a new
 * instance per test, which gives each test a fresh dialog and dictionary, and Dispose closes the
 * dialog. Ajouter opens a modal input box, so Add drives it through Ui.Run. Each step either fills
 * and confirms the box or closes a warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CustomPropertiesEditor.Tests {
    public class MainDialogTests : IDisposable {
        /// <summary>
        /// The dialog receives this instance, and the assertions read it back to see its edits.
        /// "Phase" starts blank.
        /// </summary>
        readonly Dictionary<string, string> properties = new Dictionary<string, string> {
            { "Auteur", "Jean" }, { "Projet", "Tour" }, { "Phase", "" }
        };
        readonly MainDialog dialog;
        readonly DataGridView grid;

        public MainDialogTests() {
            dialog = new MainDialog(properties);
            // Show rather than ShowDialog, so the constructor returns and the tests can act on the
            // open dialog.
            dialog.Show();
            // The grid is on screen before a test acts on it, as it is for a user.
            Application.DoEvents();
            grid = Ui.Find<DataGridView>(dialog, "dataGrid");
        }

        public void Dispose() {
            dialog.Dispose();
        }

        IEnumerable<object> Names() {
            return grid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells[0].Value);
        }

        /// <summary>
        /// Ajouter, then the given steps on the input box and its warnings.
        /// </summary>
        void Add(params (string form, Action<Form> act)[] steps) {
            // Ui.Run asserts that every step ran, so a warning that never appears fails the test.
            Ui.Run(() => Ui.Find<Button>(dialog, "btnAdd").PerformClick(), steps);
        }

        static (string, Action<Form>) Entry(string name, string value) {
            return ("InputBox", box => {
                Ui.Find<TextBox>(box, "txtKey").Text = name;
                Ui.Find<TextBox>(box, "txtValue").Text = value;
                Ui.Find<Button>(box, "btnOk").PerformClick();
            });
        }

        [Fact]
        public void AjouterAddsTheTrimmedNameAndTheValue() {
            // Leading and trailing spaces are expected to be dropped from the name, while the
            // inner space of the value stays.
            Add(Entry("  Lot ", "A 2"));

            DataGridViewRow last = grid.Rows[grid.RowCount - 1];
            Assert.Equal(new object[] { "Lot", "A 2" }, new[] { last.Cells[0].Value, last.Cells[1].Value });
            Assert.Equal("A 2", properties["Lot"]);
        }

        [Fact]
        public void InputBoxWarnsAndStaysOpenOnABlankRepeatedOrInvalidName() {
            Add(Entry("Lot", "A 2"));
            int warnings = 0;
            (string, Action<Form>) warned = ("MessageBoxForm", message => { warnings++; message.Close(); });
            // Four rejected entries: a blank name, " Auteur ", which repeats a name once trimmed,
            // "Lot", added just before, and "Lot;2". Each is followed by a warning step. The box
            // must still be open after each warning for the next entry to find it. Annuler finally
            // closes it.
            Add(Entry("  ", "x"), warned, Entry(" Auteur ", "x"), warned, Entry("Lot", "x"), warned, Entry("Lot;2", "x"), warned,
                ("InputBox", box => Ui.Find<Button>(box, "btnCancel").PerformClick()));

            Assert.Equal(4, warnings);
            Assert.Equal(new[] { "Auteur", "Projet", "Phase", "Lot" }, properties.Keys);
            Assert.Equal(new[] { "Auteur", "Projet", "Phase", "Lot" }, Names());
        }

        [Fact]
        public void ClickOnANameSelectsItsRowAndSupprimerRemovesIt() {
            Button remove = Ui.Find<Button>(dialog, "btnRemove");
            // Column 0 of row 1 is the name cell of "Projet".
            Ui.Click(grid, 0, 1);
            Assert.True(grid.Rows[1].Selected);
            Assert.True(remove.Enabled);

            remove.PerformClick();
            Assert.Equal(new[] { "Auteur", "Phase" }, Names());
            Assert.False(properties.ContainsKey("Projet"));
            Assert.False(remove.Enabled);
        }

        [Fact]
        public void EditedValueIsKeptAndEnterMovesToTheNextValueUnlessBlank() {
            // Column 1 of row 0 is the value of "Auteur"; the next line expects this click to have
            // opened the cell for editing.
            Ui.Click(grid, 1, 0);
            grid.EditingControl.Text = "Marie";
            Ui.Call(grid, "ProcessDialogKey", Keys.Enter);
            Assert.Equal("Marie", properties["Auteur"]);
            Assert.Equal(1, grid.CurrentCell.RowIndex);
            // Selecting a value cell, rather than a name, leaves Supprimer disabled.
            Assert.False(Ui.Find<Button>(dialog, "btnRemove").Enabled);

            grid.CurrentCell = grid.Rows[0].Cells[1];
            Ui.Call(grid, "OnKeyPress", new KeyPressEventArgs('\r'));
            Assert.Equal(1, grid.CurrentCell.RowIndex);
            // The second Enter stays on row 1; the row after it holds the blank "Phase" value.
            Ui.Call(grid, "OnKeyPress", new KeyPressEventArgs('\r'));
            Assert.Equal(1, grid.CurrentCell.RowIndex);

            // Ctrl+0 clears a value to the grid's null value, which is kept as an empty value.
            grid.CurrentCell = grid.Rows[2].Cells[1];
            Ui.Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.D0));
            Assert.Equal("", properties["Phase"]);
        }
    }
}
