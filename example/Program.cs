/*
 * Creates a drawing named by the first argument and adds each later NAME=VALUE argument to it as a
 * custom property. It then makes that drawing the active document. Next it invokes every public
 * method, in the loaded CustomPropertiesEditor assembly, whose command attribute names CUSTPROPS,
 * each on a new instance of its type. Finally it prints the drawing's custom properties and
 * FIELDEVAL as they stand after the command.
 */
using System;
using System.Collections;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CustomPropertiesEditor {
    /// <summary>
    /// Does the host's part: Example.exe DRAWING [NAME=VALUE ...] makes DRAWING the active document
    /// with those custom properties, runs CUSTPROPS from the plug-in's assembly, then prints the
    /// drawing's custom properties and FIELDEVAL.
    /// </summary>
    static class Program {
        static void Main(string[] args) {
            Document doc = new Document(args[0]);
            DatabaseSummaryInfoBuilder builder = new DatabaseSummaryInfoBuilder(doc.Database.SummaryInfo);
            for (int i = 1; i < args.Length; i++) {
                // The count of 2 keeps any later '=' in the value, so "Lot=A=2" gives name "Lot"
                // and value "A=2". An argument without '=' yields one element, and nameValue[1]
                // throws.
                string[] nameValue = args[i].Split(new[] { '=' }, 2);
                builder.CustomPropertyTable.Add(nameValue[0], nameValue[1]);
            }
            // The builder works on a copy, so the properties reach the drawing only through this
            // assignment.
            doc.Database.SummaryInfo = builder.ToDatabaseSummaryInfo();
            Application.DocumentManager.MdiActiveDocument = doc;

            foreach (Type type in Assembly.Load("CustomPropertiesEditor").GetTypes()) {
                foreach (MethodInfo method in type.GetMethods()) {
                    // The ?. operator gives null for methods without the attribute, so those never
                    // match.
                    if (method.GetCustomAttribute<CommandMethodAttribute>()?.GlobalName == "CUSTPROPS")
                        method.Invoke(Activator.CreateInstance(type), null);
                }
            }

            IDictionaryEnumerator properties = doc.Database.SummaryInfo.CustomProperties;
            while (properties.MoveNext())
                Console.WriteLine("{0}={1}", properties.Key, properties.Value);
            Console.WriteLine("FIELDEVAL={0}", Application.GetSystemVariable("FIELDEVAL"));
        }
    }
}
