/*
 * Modal form that asks for a new custom property name and value and checks the name against an
 * existing dictionary. After it closes with OK, the accepted pair is read from Key and Value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace CustomPropertiesEditor {
    public class InputBox : Form {
        #region Fields
        public string Key { get; private set; } = "";
        public string Value { get; private set; } = "";

        IContainer components;
        Label lblKey;
        TextBox txtKey;
        Label lblValue;
        TextBox txtValue;
        Button btnOk;
        Button btnCancel;
        #endregion

        /// <summary>
        /// The dictionary is only read here, for the duplicate check; the caller adds the accepted
        /// pair itself.
        /// </summary>
        public InputBox(Dictionary<string, string> properties) {
            InitializeComponent();
            this.properties = properties;
        }

        Dictionary<string, string> properties;

        /// <summary>
        /// Checks run in this order: blank name, existing name, then unsupported characters. Each
        /// failure shows a warning and returns without setting DialogResult, so the form stays
        /// open.
        /// </summary>
        void btnOk_Click(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(txtKey.Text.Trim())) {
                MessageBox.Show("Le nom ne peut pas être une chaine vide.", "Propriétés personnalisées",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The lookup uses the trimmed name, so " Rev " is rejected when "Rev" already exists.
            if (properties.ContainsKey(txtKey.Text.Trim())) {
                MessageBox.Show(string.Format("Le nom {0} existe déjà.\nVous devez entrer un autre nom.", txtKey.Text),
                    "Propriétés personnalisées", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (System.Text.RegularExpressions.Regex.IsMatch(txtKey.Text, @"[\\<>/\?"":;\*\|,=`]")) {
                MessageBox.Show("Le champ Nom contient des caractères non pris en charge.\r\nLes caractères suivants ne sont pas pris en charge :\r\n  \\ < > / ? \" : ; * | , = `",
                    "Propriétés personnalisées", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Key = txtKey.Text.Trim();
            // Unlike the name, the value is stored as typed, without trimming.
            Value = txtValue.Text;
            // Setting DialogResult closes the modal form; btnOk has no DialogResult of its own, so
            // accepting always goes through the checks above.
            DialogResult = DialogResult.OK;
        }

        #region IDisposable
        protected override void Dispose(bool disposing) {
            // components is never assigned in this form, so only the base disposal runs.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        void InitializeComponent() {
            lblKey = new Label();
            txtKey = new TextBox();
            lblValue = new Label();
            txtValue = new TextBox();
            btnOk = new Button();
            btnCancel = new Button();
            SuspendLayout();
            //
            // lblKey
            //
            lblKey.AutoSize = true;
            lblKey.Location = new System.Drawing.Point(13, 13);
            lblKey.Name = "lblKey";
            lblKey.Size = new System.Drawing.Size(167, 13);
            lblKey.TabIndex = 0;
            lblKey.Text = "Nom de la propriété personnalisée";
            //
            // txtKey
            //
            txtKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtKey.Location = new System.Drawing.Point(13, 30);
            txtKey.Name = "txtKey";
            txtKey.Size = new System.Drawing.Size(259, 20);
            txtKey.TabIndex = 1;
            //
            // lblValue
            //
            lblValue.AutoSize = true;
            lblValue.Location = new System.Drawing.Point(12, 62);
            lblValue.Name = "lblValue";
            lblValue.Size = new System.Drawing.Size(37, 13);
            lblValue.TabIndex = 2;
            lblValue.Text = "Valeur";
            //
            // txtValue
            //
            txtValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtValue.Location = new System.Drawing.Point(13, 78);
            txtValue.Name = "txtValue";
            txtValue.Size = new System.Drawing.Size(259, 20);
            txtValue.TabIndex = 3;
            //
            // btnOk
            //
            btnOk.Anchor = AnchorStyles.Bottom;
            btnOk.Location = new System.Drawing.Point(54, 112);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(75, 23);
            btnOk.TabIndex = 4;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += new EventHandler(btnOk_Click);
            //
            // btnCancel
            //
            btnCancel.Anchor = AnchorStyles.Bottom;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(156, 112);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Annuler";
            btnCancel.UseVisualStyleBackColor = true;
            //
            // InputBox
            //
            AcceptButton = btnOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(284, 147);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(txtValue);
            Controls.Add(lblValue);
            Controls.Add(txtKey);
            Controls.Add(lblKey);
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(1800, 185);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(300, 185);
            Name = "InputBox";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Ajouter une propriété personnalisée";
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
