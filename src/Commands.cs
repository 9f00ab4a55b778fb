/*
 * Reads the active drawing's custom summary properties into a string dictionary and lets the user
 * edit them in a modal MainDialog. On OK it writes the dialog's dictionary back as the whole
 * custom property table. It then regenerates the drawing with FIELDEVAL briefly changed, so fields
 * can show the new values.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CustomPropertiesEditor {
    public class Commands {
        [CommandMethod("CUSTPROPS")]
        public void CustPropsEditorCmd() {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            Dictionary<string, string> nvs = new Dictionary<string, string>();
            System.Collections.IDictionaryEnumerator customProperties = db.SummaryInfo.CustomProperties;
            while (customProperties.MoveNext()) {
                System.Collections.DictionaryEntry entry = customProperties.Entry;
                // Dictionary.Add throws on a repeated key, and both casts assume every key and
                // value is a string.
                nvs.Add((string)entry.Key, (string)entry.Value);
            }

            MainDialog dialog = new MainDialog(nvs);
            dialog.Text = string.Format("Propriétés personnalisées de {0}", System.IO.Path.GetFileName(doc.Name));
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dialog) == DialogResult.OK) {
                DatabaseSummaryInfoBuilder builder = new DatabaseSummaryInfoBuilder(db.SummaryInfo);
                System.Collections.IDictionary customPropTable = builder.CustomPropertyTable;
                // Clearing before refilling makes the table an exact copy of the dialog's
                // dictionary, so rows removed in the dialog are also removed from the drawing.
                customPropTable.Clear();
                foreach (KeyValuePair<string, string> item in dialog.Properties)
                    customPropTable.Add(item.Key, item.Value);

                db.SummaryInfo = builder.ToDatabaseSummaryInfo();
                // The original value is kept so the 16 bit is OR-ed in for this regen only: 15
                // becomes 31 and is then set back to 15.
                short fieldeval = (short)Application.GetSystemVariable("fieldeval");
                Application.SetSystemVariable("fieldeval", fieldeval | 16);
                ed.Regen();
                Application.SetSystemVariable("fieldeval", fieldeval);
            }
        }
    }
}
