using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The tests share the forms of one UI thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomPropertiesEditor.Tests {
    /// <summary>
    /// Drives the dialogs the way a user does, from the test's own thread.
    /// </summary>
    static class Ui {
        /// <summary>
        /// Runs call, which shows a modal form; meanwhile a Timer started before it runs each step in
        /// turn on the topmost visible form, once that form's type name is the step's.
        /// </summary>
        public static void Run(Action call, params (string form, Action<Form> act)[] steps) {
            int next = 0;
            using (Timer timer = new Timer { Interval = 50 }) {
                timer.Tick += (sender, e) => {
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    if (next < steps.Length && top?.GetType().Name == steps[next].form) {
                        Action<Form> act = steps[next++].act;
                        top.BeginInvoke((MethodInvoker)(() => act(top)));
                    }
                };
                timer.Start();
                call();
            }
            Assert.Equal(steps.Length, next);
        }

        public static T Find<T>(Control parent, string name) where T : Control {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Calls a control's protected method, as the windowing system does when the user acts.
        /// </summary>
        public static void Call(Control control, string method, params object[] args) {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, args);
        }

        /// <summary>
        /// A left click on the cell, as the grid receives it, then the work that it queued.
        /// </summary>
        public static void Click(DataGridView grid, int column, int row) {
            System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(column, row, false);
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0);
            Call(grid, "OnMouseDown", click);
            Call(grid, "OnMouseUp", click);
            Application.DoEvents();
        }
    }
}
