namespace NordeNia
{
    partial class DatabaseConfig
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
            this.groupBoxDatabase = new System.Windows.Forms.GroupBox();
            this.pbxWarning = new System.Windows.Forms.PictureBox();
            this.cbxSQLInstance = new System.Windows.Forms.ComboBox();
            this.btnCheckDBAccess = new System.Windows.Forms.Button();
            this.tbxDBConnectionStatus = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxDBDSN = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tbxDBName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbxDBUser = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbxDBPwd = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.numStartupWaitingTime = new System.Windows.Forms.NumericUpDown();
            this.groupBoxDatabase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupWaitingTime)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxDatabase
            // 
            this.groupBoxDatabase.Controls.Add(this.numStartupWaitingTime);
            this.groupBoxDatabase.Controls.Add(this.label5);
            this.groupBoxDatabase.Controls.Add(this.pbxWarning);
            this.groupBoxDatabase.Controls.Add(this.cbxSQLInstance);
            this.groupBoxDatabase.Controls.Add(this.btnCheckDBAccess);
            this.groupBoxDatabase.Controls.Add(this.tbxDBConnectionStatus);
            this.groupBoxDatabase.Controls.Add(this.label1);
            this.groupBoxDatabase.Controls.Add(this.tbxDBDSN);
            this.groupBoxDatabase.Controls.Add(this.label2);
            this.groupBoxDatabase.Controls.Add(this.label6);
            this.groupBoxDatabase.Controls.Add(this.tbxDBName);
            this.groupBoxDatabase.Controls.Add(this.label3);
            this.groupBoxDatabase.Controls.Add(this.tbxDBUser);
            this.groupBoxDatabase.Controls.Add(this.label4);
            this.groupBoxDatabase.Controls.Add(this.tbxDBPwd);
            this.groupBoxDatabase.Location = new System.Drawing.Point(3, 3);
            this.groupBoxDatabase.Name = "groupBoxDatabase";
            this.groupBoxDatabase.Size = new System.Drawing.Size(692, 176);
            this.groupBoxDatabase.TabIndex = 17;
            this.groupBoxDatabase.TabStop = false;
            this.groupBoxDatabase.Text = "Database";
            // 
            // pbxWarning
            // 
            this.pbxWarning.Image = global::NordeNia.Properties.Resources.StdWarning16;
            this.pbxWarning.Location = new System.Drawing.Point(576, 120);
            this.pbxWarning.Name = "pbxWarning";
            this.pbxWarning.Size = new System.Drawing.Size(16, 16);
            this.pbxWarning.TabIndex = 19;
            this.pbxWarning.TabStop = false;
            // 
            // cbxSQLInstance
            // 
            this.cbxSQLInstance.FormattingEnabled = true;
            this.cbxSQLInstance.Location = new System.Drawing.Point(193, 18);
            this.cbxSQLInstance.Name = "cbxSQLInstance";
            this.cbxSQLInstance.Size = new System.Drawing.Size(170, 21);
            this.cbxSQLInstance.TabIndex = 1;
            this.cbxSQLInstance.SelectedIndexChanged += new System.EventHandler(this.cbxAnyCtrl_TextChanged);
            this.cbxSQLInstance.TextChanged += new System.EventHandler(this.cbxAnyCtrl_TextChanged);
            // 
            // btnCheckDBAccess
            // 
            this.btnCheckDBAccess.Location = new System.Drawing.Point(445, 116);
            this.btnCheckDBAccess.Name = "btnCheckDBAccess";
            this.btnCheckDBAccess.Size = new System.Drawing.Size(116, 25);
            this.btnCheckDBAccess.TabIndex = 6;
            this.btnCheckDBAccess.Text = "Check DB access";
            this.btnCheckDBAccess.UseVisualStyleBackColor = true;
            this.btnCheckDBAccess.Click += new System.EventHandler(this.btnCheckDBAccess_Click);
            // 
            // tbxDBConnectionStatus
            // 
            this.tbxDBConnectionStatus.Location = new System.Drawing.Point(366, 19);
            this.tbxDBConnectionStatus.Multiline = true;
            this.tbxDBConnectionStatus.Name = "tbxDBConnectionStatus";
            this.tbxDBConnectionStatus.ReadOnly = true;
            this.tbxDBConnectionStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbxDBConnectionStatus.Size = new System.Drawing.Size(320, 81);
            this.tbxDBConnectionStatus.TabIndex = 16;
            this.tbxDBConnectionStatus.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "SQL Server Instance :";
            // 
            // tbxDBDSN
            // 
            this.tbxDBDSN.Location = new System.Drawing.Point(193, 123);
            this.tbxDBDSN.Name = "tbxDBDSN";
            this.tbxDBDSN.Size = new System.Drawing.Size(170, 20);
            this.tbxDBDSN.TabIndex = 5;
            this.tbxDBDSN.TextChanged += new System.EventHandler(this.cbxAnyCtrl_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Database Name :";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(13, 126);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(82, 13);
            this.label6.TabIndex = 14;
            this.label6.Text = "Database DSN:";
            // 
            // tbxDBName
            // 
            this.tbxDBName.Location = new System.Drawing.Point(193, 45);
            this.tbxDBName.Name = "tbxDBName";
            this.tbxDBName.Size = new System.Drawing.Size(170, 20);
            this.tbxDBName.TabIndex = 2;
            this.tbxDBName.TextChanged += new System.EventHandler(this.cbxAnyCtrl_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(84, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Database User :";
            // 
            // tbxDBUser
            // 
            this.tbxDBUser.Location = new System.Drawing.Point(193, 71);
            this.tbxDBUser.Name = "tbxDBUser";
            this.tbxDBUser.Size = new System.Drawing.Size(170, 20);
            this.tbxDBUser.TabIndex = 3;
            this.tbxDBUser.TextChanged += new System.EventHandler(this.cbxAnyCtrl_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(13, 100);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(108, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Database Password :";
            // 
            // tbxDBPwd
            // 
            this.tbxDBPwd.Location = new System.Drawing.Point(193, 97);
            this.tbxDBPwd.Name = "tbxDBPwd";
            this.tbxDBPwd.PasswordChar = '*';
            this.tbxDBPwd.Size = new System.Drawing.Size(170, 20);
            this.tbxDBPwd.TabIndex = 4;
            this.tbxDBPwd.TextChanged += new System.EventHandler(this.cbxAnyCtrl_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(13, 152);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(155, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "Waiting time at startup (in sec.):";
            // 
            // numStartupWaitingTime
            // 
            this.numStartupWaitingTime.Location = new System.Drawing.Point(193, 150);
            this.numStartupWaitingTime.Name = "numStartupWaitingTime";
            this.numStartupWaitingTime.Size = new System.Drawing.Size(120, 20);
            this.numStartupWaitingTime.TabIndex = 21;
            // 
            // DatabaseConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxDatabase);
            this.Name = "DatabaseConfig";
            this.Size = new System.Drawing.Size(701, 182);
            this.Load += new System.EventHandler(this.DatabaseConfig_Load);
            this.groupBoxDatabase.ResumeLayout(false);
            this.groupBoxDatabase.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartupWaitingTime)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxDatabase;
        private System.Windows.Forms.Button btnCheckDBAccess;
        private System.Windows.Forms.TextBox tbxDBConnectionStatus;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbxDBDSN;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbxDBName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbxDBUser;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbxDBPwd;
        private System.Windows.Forms.ComboBox cbxSQLInstance;
        private System.Windows.Forms.PictureBox pbxWarning;
        private System.Windows.Forms.NumericUpDown numStartupWaitingTime;
        private System.Windows.Forms.Label label5;
    }
}
