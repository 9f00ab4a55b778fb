// A plain stand-in for AutoCAD's managed API, the host that can't run here: only the members that
// src/ and example/ call, doing their work in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.Runtime {
    /// <summary>
    /// Marks the method that the host runs when the user types GlobalName.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandMethodAttribute : Attribute {
        public string GlobalName { get; }

        public CommandMethodAttribute(string globalName) {
            GlobalName = globalName;
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core {
    public static class Application {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        // System variables by name, case-insensitively, each kept as given.
        static readonly Dictionary<string, object> systemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) {
            { "FIELDEVAL", (short)31 }
        };

        public static object GetSystemVariable(string name) {
            return systemVariables[name];
        }

        public static void SetSystemVariable(string name, object value) {
            systemVariables[name] = value;
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices {
    public static class Application {
        public static DialogResult ShowModalDialog(Form formToShow) {
            return formToShow.ShowDialog();
        }
    }

    public class DocumentCollection {
        public Document MdiActiveDocument { get; set; }
    }

    /// <summary>
    /// A drawing: its file name or path, its database and its editor.
    /// </summary>
    public class Document {
        public string Name { get; }
        public Database Database { get; } = new Database();
        public Editor Editor { get; } = new Editor();

        public Document(string name) {
            Name = name;
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices {
    public class Database {
        public DatabaseSummaryInfo SummaryInfo { get; set; } = new DatabaseSummaryInfo(new OrderedDictionary());
    }

    /// <summary>
    /// The drawing's summary info; its custom properties keep the order in which they were added.
    /// </summary>
    public class DatabaseSummaryInfo {
        internal readonly OrderedDictionary customProperties;

        internal DatabaseSummaryInfo(OrderedDictionary customProperties) {
            this.customProperties = customProperties;
        }

        public IDictionaryEnumerator CustomProperties {
            get { return customProperties.GetEnumerator(); }
        }
    }

    /// <summary>
    /// Edits a copy of a summary info; the edits reach a drawing only when ToDatabaseSummaryInfo()
    /// is assigned to its Database.SummaryInfo.
    /// </summary>
    public class DatabaseSummaryInfoBuilder {
        public IDictionary CustomPropertyTable { get; }

        public DatabaseSummaryInfoBuilder(DatabaseSummaryInfo info) {
            CustomPropertyTable = Copy(info.customProperties);
        }

        public DatabaseSummaryInfo ToDatabaseSummaryInfo() {
            return new DatabaseSummaryInfo(Copy(CustomPropertyTable));
        }

        static OrderedDictionary Copy(IDictionary properties) {
            OrderedDictionary copy = new OrderedDictionary();
            foreach (DictionaryEntry entry in properties)
                copy.Add(entry.Key, entry.Value);
            return copy;
        }
    }
}

namespace Autodesk.AutoCAD.EditorInput {
    public class Editor {
        /// <summary>
        /// Stands for the regeneration: prints the FIELDEVAL value in force.
        /// </summary>
        public void Regen() {
            Console.WriteLine("Regen, FIELDEVAL = {0}", ApplicationServices.Core.Application.GetSystemVariable("FIELDEVAL"));
        }
    }
}
