namespace sEAA
{
    partial class sEAA
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(sEAA));
            this.txtLog = new System.Windows.Forms.TextBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.checkBoxdDelete = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.BackColor = System.Drawing.Color.Black;
            this.txtLog.ForeColor = System.Drawing.Color.MediumSeaGreen;
            this.txtLog.Location = new System.Drawing.Point(12, 42);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.Size = new System.Drawing.Size(686, 561);
            this.txtLog.TabIndex = 12;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(12, 12);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 11;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // checkBoxdDelete
            // 
            this.checkBoxdDelete.AutoSize = true;
            this.checkBoxdDelete.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.checkBoxdDelete.Location = new System.Drawing.Point(111, 11);
            this.checkBoxdDelete.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.checkBoxdDelete.Name = "checkBoxdDelete";
            this.checkBoxdDelete.Size = new System.Drawing.Size(593, 24);
            this.checkBoxdDelete.TabIndex = 14;
            this.checkBoxdDelete.Text = "Να διαγραφούν οι υπάρχοντες κλάδοι παραγωγής κατά το αίτημα τροποποίησης";
            this.checkBoxdDelete.UseVisualStyleBackColor = true;
            // 
            // sEAA
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(710, 615);
            this.Controls.Add(this.checkBoxdDelete);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.btnStart);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "sEAA";
            this.Text = "sEAA";
            this.Load += new System.EventHandler(this.sEAA_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
