/*
 * Shows the custom properties in a two-column grid, names read-only and values editable. It keeps
 * the caller's dictionary in step with every add, remove and value edit. New names come from
 * InputBox. Grid event handlers decide when a row is selected for removal and when a value cell
 * enters edit mode. Selection colours are switched by hand so that only a deliberate row selection
 * is highlighted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CustomPropertiesEditor {
    public class MainDialog : Form {
        /// <summary>
        /// This is the caller's own dictionary, changed in place; the command reads it back after
        /// OK.
        /// </summary>
        internal Dictionary<string, string> Properties { get; private set; }

        public MainDialog(Dictionary<string, string> properties) {
            InitializeComponent();
            // Setting RowCount first creates empty rows that the loop fills by index. initialized
            // is still false, so CellValueChanged ignores these writes.
            dataGrid.RowCount = properties.Count;
            Properties = properties;

            int count = 0;
            foreach (KeyValuePair<string, string> item in properties) {
                dataGrid.Rows[count].Cells[0].Value = item.Key;
                dataGrid.Rows[count].Cells[1].Value = item.Value;
                count++;
            }
            dataGrid.ClearSelection();
            initialized = true;
        }

        bool initialized;

        #region Handles
        void btnAdd_Click(object sender, EventArgs e) {
            dataGrid.ClearSelection();
            InputBox inputBox = new InputBox(Properties);
            if (Application.ShowModalDialog(inputBox) == DialogResult.OK) {
                dataGrid.RowCount++;

                // Setting the value cell raises CellValueChanged before the key is in Properties,
                // so that handler's ContainsKey check skips it; the Add below then stores the pair
                // once.
                dataGrid.Rows[dataGrid.RowCount - 1].Cells[0].Value = inputBox.Key;
                dataGrid.Rows[dataGrid.RowCount - 1].Cells[1].Value = inputBox.Value;

                Properties.Add(inputBox.Key, inputBox.Value);
            }
            inputBox.Dispose();
            // Focus moves to OK, so Enter right after adding accepts the dialog.
            btnOk.Focus();
        }

        void btnRemove_Click(object sender, EventArgs e) {
            // MultiSelect is false, so at most one row is selected, and its name is the key
            // removed from Properties.
            foreach (DataGridViewRow row in dataGrid.SelectedRows) {
                string key = (string)row.Cells[0].Value;
                Properties.Remove(key);
                dataGrid.Rows.Remove(row);
            }
            btnRemove.Enabled = false;
            // No row stays selected after removal, so the plain colours are restored and the
            // Remove button is disabled.
            dataGrid.DefaultCellStyle.SelectionBackColor = SystemColors.Window;
            dataGrid.DefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
        }

        /// <summary>
        /// The default cell style paints selected cells like unselected ones. The highlight colours
        /// and the Remove button are turned on only while a row is selected, and off when it is
        /// deselected.
        /// </summary>
        void dataGrid_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e) {
            if ((e.StateChanged & DataGridViewElementStates.Selected) != 0) {
                if (e.Row.Selected && e.Row.Index < dataGrid.RowCount) {
                    btnRemove.Enabled = true;
                    dataGrid.DefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
                    dataGrid.DefaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
                } else {
                    btnRemove.Enabled = false;
                    dataGrid.DefaultCellStyle.SelectionBackColor = SystemColors.Window;
                    dataGrid.DefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
                }
            }
        }

        void dataGrid_CellClick(object sender, DataGridViewCellEventArgs e) {
            if (e.RowIndex < 0)
                return;

            // A row whose name is null or blank is never selected, and its cells are not edited.
            if (string.IsNullOrEmpty(dataGrid.Rows[e.RowIndex].Cells[0].Value?.ToString().Trim())) {
                dataGrid.ClearSelection();
                return;
            }

            // The name column is read-only. Clicking it selects the row for removal, once the grid's
            // own click handling is done, while any other column starts editing the value.
            if (e.ColumnIndex == 0) {
                BeginInvoke((MethodInvoker)(() => dataGrid.Rows[e.RowIndex].Selected = true));
                return;
            }

            // A click on any other column moves to the row's value cell and starts editing with
            // its text selected.
            dataGrid.CurrentCell = dataGrid.Rows[e.RowIndex].Cells[1];
            dataGrid.BeginEdit(true);
        }

        void dataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            if (initialized && e.RowIndex > -1 && e.ColumnIndex == 1) {
                // Convert.ToString turns a null cell into an empty string, so an emptied value is
                // stored as "".
                string key = (string)dataGrid.Rows[e.RowIndex].Cells[0].Value;
                if (Properties.ContainsKey(key))
                    Properties[key] = Convert.ToString(dataGrid.Rows[e.RowIndex].Cells[1].Value);
            }
        }

        void dataGrid_KeyPress(object sender, KeyPressEventArgs e) {
            if (e.KeyChar == '\r') {
                if (dataGrid.CurrentCell != null && dataGrid.CurrentCell.ColumnIndex == 1) {
                    // Enter in a value cell goes to the next row's value cell only if that row
                    // exists and its value is not blank; otherwise nothing happens.
                    int index = dataGrid.CurrentCell.RowIndex + 1;
                    if (index < dataGrid.RowCount && !string.IsNullOrEmpty(dataGrid.Rows[index].Cells[1].Value?.ToString().Trim())) {
                        dataGrid.CurrentCell = dataGrid.Rows[index].Cells[1];
                        dataGrid.BeginEdit(true);
                    }
                }
            }
        }

        void dataGrid_CurrentCellChanged(object sender, EventArgs e) {
            // Moving onto a value cell starts editing right away unless the value is blank; a
            // blank value is edited through a click instead.
            if (dataGrid.CurrentCell?.ColumnIndex == 1) {
                if (!string.IsNullOrEmpty(dataGrid.Rows[dataGrid.CurrentCell.RowIndex].Cells[1].Value?.ToString().Trim()))
                    dataGrid.BeginEdit(true);
            }
        }
        #endregion

        #region IDisposable
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        IContainer components;
        Button btnCancel;
        Button btnOk;
        DataGridView dataGrid;
        DataGridViewTextBoxColumn Nom;
        DataGridViewTextBoxColumn Valeur;
        Button btnRemove;
        Button btnAdd;
        ToolTip toolTip;

        void InitializeComponent() {
            components = new Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            btnCancel = new Button();
            btnOk = new Button();
            dataGrid = new DataGridView();
            Nom = new DataGridViewTextBoxColumn();
            Valeur = new DataGridViewTextBoxColumn();
            btnRemove = new Button();
            btnAdd = new Button();
            toolTip = new ToolTip(components);
            ((ISupportInitialize)(dataGrid)).BeginInit();
            SuspendLayout();

            // btnCancel
            btnCancel.Anchor = AnchorStyles.Bottom;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(181, 178);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 9;
            btnCancel.Text = "Annuler";
            btnCancel.UseVisualStyleBackColor = true;

            // btnOk
            btnOk.Anchor = AnchorStyles.Bottom;
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(79, 178);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 8;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;

            // dataGrid
            dataGrid.AllowUserToAddRows = false;
            dataGrid.AllowUserToDeleteRows = false;
            dataGrid.AllowUserToResizeRows = false;
            dataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGrid.Columns.AddRange(new DataGridViewColumn[] { Nom, Valeur });
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Window;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dataGrid.DefaultCellStyle = dataGridViewCellStyle1;
            dataGrid.Location = new Point(12, 41);
            dataGrid.MultiSelect = false;
            dataGrid.Name = "dataGrid";
            dataGrid.RowHeadersVisible = false;
            dataGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            dataGrid.Size = new Size(310, 125);
            dataGrid.TabIndex = 7;
            toolTip.SetToolTip(dataGrid, "Affiches les noms et les valeurs des propriétés personnalisées");
            dataGrid.CellClick += new DataGridViewCellEventHandler(dataGrid_CellClick);
            dataGrid.CellValueChanged += new DataGridViewCellEventHandler(dataGrid_CellValueChanged);
            dataGrid.CurrentCellChanged += new EventHandler(dataGrid_CurrentCellChanged);
            dataGrid.RowStateChanged += new DataGridViewRowStateChangedEventHandler(dataGrid_RowStateChanged);
            dataGrid.KeyPress += new KeyPressEventHandler(dataGrid_KeyPress);

            // Nom
            Nom.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Nom.HeaderText = "Nom";
            Nom.Name = "Nom";
            Nom.ReadOnly = true;

            // Valeur
            Valeur.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Valeur.HeaderText = "Valeur";
            Valeur.Name = "Valeur";

            // btnRemove
            btnRemove.Anchor = AnchorStyles.Top;
            btnRemove.Enabled = false;
            btnRemove.Location = new Point(181, 11);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(75, 23);
            btnRemove.TabIndex = 6;
            btnRemove.Text = "Supprimer";
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Click += new EventHandler(btnRemove_Click);

            // btnAdd
            btnAdd.Anchor = AnchorStyles.Top;
            btnAdd.Location = new Point(79, 11);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(75, 23);
            btnAdd.TabIndex = 5;
            btnAdd.Text = "Ajouter";
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += new EventHandler(btnAdd_Click);

            // MainDialog
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(334, 212);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(dataGrid);
            Controls.Add(btnRemove);
            Controls.Add(btnAdd);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(350, 250);
            Name = "MainDialog";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Propriétés personnalisées";
            ((ISupportInitialize)(dataGrid)).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
