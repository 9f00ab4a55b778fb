/*
 * Runs the CUSTPROPS command against an active drawing and checks its effects. ActiveDrawing fills
 * the drawing and resets FIELDEVAL. CustProps runs the command with its dialog driven by Ui.Run
 * and captures what it prints. Properties reads the custom properties back in order. The tests
 * expect OK to write the edited values and regenerate with flag 16 added to FIELDEVAL, then
 * restore FIELDEVAL. They expect Annuler to leave the properties, FIELDEVAL and the output
 * untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CustomPropertiesEditor.Tests {
    public class CommandsTests {
        /// <summary>
        /// Makes Plan.dwg, with the given name/value pairs, the active drawing, and sets FIELDEVAL to 3.
        /// </summary>
        static Database ActiveDrawing(params string[] namesAndValues) {
            Document doc = new Document("Plan.dwg");
            DatabaseSummaryInfoBuilder builder = new DatabaseSummaryInfoBuilder(doc.Database.SummaryInfo);
            // Arguments are read as name, value pairs; an odd count makes namesAndValues[i + 1]
            // throw on the last name.
            for (int i = 0; i < namesAndValues.Length; i += 2)
                builder.CustomPropertyTable.Add(namesAndValues[i], namesAndValues[i + 1]);
            doc.Database.SummaryInfo = builder.ToDatabaseSummaryInfo();
            Application.DocumentManager.MdiActiveDocument = doc;
            // The system variables are static and outlive each test, so every test starts from 3,
            // the base of the 19 expected below.
            Application.SetSystemVariable("FIELDEVAL", (short)3);
            return doc.Database;
        }

        static List<string> Properties(Database db) {
            List<string> properties = new List<string>();
            // The enumeration follows insertion order, which the ordered list comparisons in the
            // tests rely on.
            IDictionaryEnumerator entries = db.SummaryInfo.CustomProperties;
            while (entries.MoveNext())
                properties.Add(entries.Key + "=" + entries.Value);
            return properties;
        }

        /// <summary>
        /// Runs CUSTPROPS as the host does, with steps on its dialog, and returns what it printed.
        /// </summary>
        static string CustProps(Action<Form> onDialog) {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Every Console.WriteLine, including the regeneration line, goes into output until
            // Console.Out is restored.
            Console.SetOut(output);
            try {
                // One step, run once a form of type MainDialog is on top; Ui.Run fails the test if
                // the dialog never appears.
                Ui.Run(() => new Commands().CustPropsEditorCmd(), ("MainDialog", onDialog));
            } finally {
                // Restored in finally so that a failing command or step does not leave later tests
                // writing into this writer.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void OkWritesTheEditedPropertiesAndRegeneratesWithFieldEvalFlag16() {
            Database db = ActiveDrawing("Auteur", "Jean", "Projet", "Tour");
            string title = null;
            string output = CustProps(dialog => {
                title = dialog.Text;
                // Row 1 is "Projet", the second pair given, and cell 1 is its value.
                Ui.Find<DataGridView>(dialog, "dataGrid").Rows[1].Cells[1].Value = "Tour B";
                Ui.Find<Button>(dialog, "btnOk").PerformClick();
            });

            Assert.Equal("Propriétés personnalisées de Plan.dwg", title);
            Assert.Equal(new[] { "Auteur=Jean", "Projet=Tour B" }, Properties(db));
            // 19 is 3 with bit 16 set (3 + 16), so the regeneration ran with flag 16 added to
            // FIELDEVAL.
            Assert.Contains("FIELDEVAL = 19", output);
            Assert.Equal((short)3, Application.GetSystemVariable("FIELDEVAL"));
        }

        [Fact]
        public void AnnulerChangesNothing() {
            Database db = ActiveDrawing("Auteur", "Jean");
            string output = CustProps(dialog => {
                Ui.Find<DataGridView>(dialog, "dataGrid").Rows[0].Cells[1].Value = "Marie";
                Ui.Find<Button>(dialog, "btnCancel").PerformClick();
            });

            Assert.Equal(new[] { "Auteur=Jean" }, Properties(db));
            Assert.Equal((short)3, Application.GetSystemVariable("FIELDEVAL"));
            // An empty output means no regeneration was printed.
            Assert.Equal("", output);
        }
    }
}
