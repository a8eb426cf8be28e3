using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SL_GOConnector
{
    partial class SLgsSutaInfoCleanupControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.companyPanel = new System.Windows.Forms.Panel();
            this.companyComboBox = new System.Windows.Forms.ComboBox();
            this.companyLabel = new System.Windows.Forms.Label();
            this.companyNameLabel = new System.Windows.Forms.Label();
            this.removeGrid = new System.Windows.Forms.DataGridView();
            this.qtr_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.yr_column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.state_column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sutaid_column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.remove_column = new System.Windows.Forms.DataGridViewLinkColumn();
            this.showallCB = new System.Windows.Forms.CheckBox();
            this.companyPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.removeGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // companyPanel
            // 
            this.companyPanel.Controls.Add(this.companyComboBox);
            this.companyPanel.Location = new System.Drawing.Point(86, 12);
            this.companyPanel.Name = "companyPanel";
            this.companyPanel.Size = new System.Drawing.Size(200, 30);
            this.companyPanel.TabIndex = 0;
            this.companyPanel.Visible = false;
            // 
            // companyComboBox
            // 
            this.companyComboBox.FormattingEnabled = true;
            this.companyComboBox.Location = new System.Drawing.Point(4, 4);
            this.companyComboBox.Name = "companyComboBox";
            this.companyComboBox.Size = new System.Drawing.Size(193, 21);
            this.companyComboBox.TabIndex = 0;
            this.companyComboBox.SelectedIndexChanged += new System.EventHandler(this.companyComboBox_SelectedIndexChanged);
            // 
            // companyLabel
            // 
            this.companyLabel.AutoSize = true;
            this.companyLabel.Location = new System.Drawing.Point(22, 17);
            this.companyLabel.Name = "companyLabel";
            this.companyLabel.Size = new System.Drawing.Size(54, 13);
            this.companyLabel.TabIndex = 1;
            this.companyLabel.Text = "Company:";
            // 
            // companyNameLabel
            // 
            this.companyNameLabel.AutoSize = true;
            this.companyNameLabel.Location = new System.Drawing.Point(83, 17);
            this.companyNameLabel.Name = "companyNameLabel";
            this.companyNameLabel.Size = new System.Drawing.Size(35, 13);
            this.companyNameLabel.TabIndex = 2;
            this.companyNameLabel.Text = "label1";
            // 
            // removeGrid
            // 
            this.removeGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.removeGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.removeGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.removeGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.qtr_Column,
            this.yr_column,
            this.state_column,
            this.sutaid_column,
            this.remove_column});
            this.removeGrid.Location = new System.Drawing.Point(25, 66);
            this.removeGrid.Name = "removeGrid";
            this.removeGrid.RowHeadersVisible = false;
            this.removeGrid.Size = new System.Drawing.Size(504, 228);
            this.removeGrid.TabIndex = 3;
            this.removeGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.removeGrid_CellContentClick);
            // 
            // qtr_Column
            // 
            this.qtr_Column.HeaderText = "Quarter";
            this.qtr_Column.Name = "qtr_Column";
            // 
            // yr_column
            // 
            this.yr_column.HeaderText = "Year";
            this.yr_column.Name = "yr_column";
            // 
            // state_column
            // 
            this.state_column.HeaderText = "State";
            this.state_column.Name = "state_column";
            // 
            // sutaid_column
            // 
            this.sutaid_column.HeaderText = "SutaID";
            this.sutaid_column.Name = "sutaid_column";
            // 
            // remove_column
            // 
            this.remove_column.HeaderText = "Remove";
            this.remove_column.Name = "remove_column";
            // 
            // showallCB
            // 
            this.showallCB.AutoSize = true;
            this.showallCB.Location = new System.Drawing.Point(448, 24);
            this.showallCB.Name = "showallCB";
            this.showallCB.Size = new System.Drawing.Size(67, 17);
            this.showallCB.TabIndex = 4;
            this.showallCB.Text = "Show All";
            this.showallCB.UseVisualStyleBackColor = true;
            this.showallCB.CheckedChanged += new System.EventHandler(this.showallCB_CheckedChanged);
            // 
            // SLgsSutaInfoCleanupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.showallCB);
            this.Controls.Add(this.removeGrid);
            this.Controls.Add(this.companyNameLabel);
            this.Controls.Add(this.companyLabel);
            this.Controls.Add(this.companyPanel);
            this.Name = "SLgsSutaInfoCleanupControl";
            this.Size = new System.Drawing.Size(647, 358);
            this.companyPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.removeGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Panel companyPanel;
        private ComboBox companyComboBox;
        private Label companyLabel;
        private Label companyNameLabel;
        private DataGridView removeGrid;
        private DataGridViewTextBoxColumn qtr_Column;
        private DataGridViewTextBoxColumn yr_column;
        private DataGridViewTextBoxColumn state_column;
        private DataGridViewTextBoxColumn sutaid_column;
        private DataGridViewLinkColumn remove_column;
        private CheckBox showallCB;
    }
}
