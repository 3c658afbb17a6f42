using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace HTS62_Programming_Tool
{
    partial class ReflashInfo
    {

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReflashInfo));
            this.textInfo = new System.Windows.Forms.TextBox();
            this.pictureFail = new System.Windows.Forms.PictureBox();
            this.pictureOK = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureFail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureOK)).BeginInit();
            this.SuspendLayout();
            // 
            // textInfo
            // 
            this.textInfo.BackColor = System.Drawing.SystemColors.Control;
            this.textInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textInfo.Location = new System.Drawing.Point(155, 46);
            this.textInfo.Multiline = true;
            this.textInfo.Name = "textInfo";
            this.textInfo.Size = new System.Drawing.Size(229, 83);
            this.textInfo.TabIndex = 0;
            this.textInfo.TabStop = false;
            this.textInfo.Text = "Firmware update status";
            // 
            // pictureFail
            // 
            this.pictureFail.Image = ((System.Drawing.Image)(resources.GetObject("pictureFail.Image")));
            this.pictureFail.Location = new System.Drawing.Point(87, 46);
            this.pictureFail.Name = "pictureFail";
            this.pictureFail.Size = new System.Drawing.Size(48, 48);
            this.pictureFail.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureFail.TabIndex = 2;
            this.pictureFail.TabStop = false;
            // 
            // pictureOK
            // 
            this.pictureOK.Image = ((System.Drawing.Image)(resources.GetObject("pictureOK.Image")));
            this.pictureOK.Location = new System.Drawing.Point(87, 46);
            this.pictureOK.Name = "pictureOK";
            this.pictureOK.Size = new System.Drawing.Size(48, 48);
            this.pictureOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureOK.TabIndex = 1;
            this.pictureOK.TabStop = false;
            // 
            // ReflashInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textInfo);
            this.Controls.Add(this.pictureFail);
            this.Controls.Add(this.pictureOK);
            this.Name = "ReflashInfo";
            this.Size = new System.Drawing.Size(430, 150);
            ((System.ComponentModel.ISupportInitialize)(this.pictureFail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureOK)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textInfo;
        private System.Windows.Forms.PictureBox pictureFail;
        private System.Windows.Forms.PictureBox pictureOK;
    }
}
