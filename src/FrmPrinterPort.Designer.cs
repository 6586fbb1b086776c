namespace TT_1000
{
    partial class FrmPrinterPort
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmPrinterPort));
            this.lb_usbport = new System.Windows.Forms.ListBox();
            this.button1 = new System.Windows.Forms.Button();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.bt_chiudi = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.bt_install = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.backgroundWorkerMain = new System.ComponentModel.BackgroundWorker();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lbreport = new System.Windows.Forms.Label();
            this.img_spinner = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lb_spinner = new System.Windows.Forms.Label();
            this.backgroundWorkerTestPrint = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.img_spinner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lb_usbport
            // 
            this.lb_usbport.FormattingEnabled = true;
            this.lb_usbport.Location = new System.Drawing.Point(15, 284);
            this.lb_usbport.Name = "lb_usbport";
            this.lb_usbport.Size = new System.Drawing.Size(224, 134);
            this.lb_usbport.TabIndex = 0;
            this.lb_usbport.Visible = false;
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.button1.Location = new System.Drawing.Point(18, 224);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(381, 111);
            this.button1.TabIndex = 1;
            this.button1.Text = "Send Print Test";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // bt_chiudi
            // 
            this.bt_chiudi.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bt_chiudi.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.bt_chiudi.Location = new System.Drawing.Point(18, 367);
            this.bt_chiudi.Name = "bt_chiudi";
            this.bt_chiudi.Size = new System.Drawing.Size(381, 51);
            this.bt_chiudi.TabIndex = 2;
            this.bt_chiudi.Text = "Close";
            this.bt_chiudi.UseVisualStyleBackColor = true;
            this.bt_chiudi.Click += new System.EventHandler(this.bt_chiudi_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label1.Location = new System.Drawing.Point(7, 208);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(449, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = " - Select a USB port and make a test print. (Send Print Test And Save Button)";
            this.label1.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(5, 180);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(398, 15);
            this.label2.TabIndex = 4;
            this.label2.Text = " - Make sure the printer is on and connected to the computer.";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 238);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(214, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = " - If the print is successful close the window,";
            this.label3.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(216, 238);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(272, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "otherwise repeat the operation by selecting another port.";
            this.label4.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label5.Location = new System.Drawing.Point(12, 268);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "PORT";
            this.label5.Visible = false;
            // 
            // bt_install
            // 
            this.bt_install.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bt_install.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.bt_install.Location = new System.Drawing.Point(421, 224);
            this.bt_install.Name = "bt_install";
            this.bt_install.Size = new System.Drawing.Size(141, 184);
            this.bt_install.TabIndex = 8;
            this.bt_install.Text = "Install Printer";
            this.bt_install.UseVisualStyleBackColor = true;
            this.bt_install.Click += new System.EventHandler(this.bt_install_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 27.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(241, 70);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(274, 42);
            this.label6.TabIndex = 10;
            this.label6.Text = "TT 1000 - 1300";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(255, 112);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(63, 13);
            this.label7.TabIndex = 11;
            this.label7.Text = "Sydaria S.r.l ";
            // 
            // backgroundWorkerMain
            // 
            this.backgroundWorkerMain.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerMain_DoWork);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(15, 461);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(547, 10);
            this.progressBar1.TabIndex = 12;
            // 
            // lbreport
            // 
            this.lbreport.AutoSize = true;
            this.lbreport.Location = new System.Drawing.Point(15, 442);
            this.lbreport.Name = "lbreport";
            this.lbreport.Size = new System.Drawing.Size(10, 13);
            this.lbreport.TabIndex = 13;
            this.lbreport.Text = "-";
            // 
            // img_spinner
            // 
            this.img_spinner.Image = ((System.Drawing.Image)(resources.GetObject("img_spinner.Image")));
            this.img_spinner.Location = new System.Drawing.Point(421, 414);
            this.img_spinner.Name = "img_spinner";
            this.img_spinner.Size = new System.Drawing.Size(19, 17);
            this.img_spinner.TabIndex = 14;
            this.img_spinner.TabStop = false;
            this.img_spinner.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(15, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(198, 155);
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            // 
            // lb_spinner
            // 
            this.lb_spinner.AutoSize = true;
            this.lb_spinner.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_spinner.ForeColor = System.Drawing.Color.DarkRed;
            this.lb_spinner.Location = new System.Drawing.Point(446, 413);
            this.lb_spinner.Name = "lb_spinner";
            this.lb_spinner.Size = new System.Drawing.Size(45, 16);
            this.lb_spinner.TabIndex = 15;
            this.lb_spinner.Text = "label8";
            this.lb_spinner.Visible = false;
            // 
            // backgroundWorkerTestPrint
            // 
            this.backgroundWorkerTestPrint.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerTestPrint_DoWork);
            // 
            // FrmPrinterPort
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(617, 483);
            this.Controls.Add(this.lb_spinner);
            this.Controls.Add(this.img_spinner);
            this.Controls.Add(this.lbreport);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.bt_install);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bt_chiudi);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.lb_usbport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmPrinterPort";
            this.Text = "Printer Port";
            this.Shown += new System.EventHandler(this.FrmPrinterPort_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.img_spinner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ListBox lb_usbport;
        private System.Windows.Forms.Button button1;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.Button bt_chiudi;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button bt_install;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.ComponentModel.BackgroundWorker backgroundWorkerMain;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label lbreport;
        private System.Windows.Forms.PictureBox img_spinner;
        private System.Windows.Forms.Label lb_spinner;
        private System.ComponentModel.BackgroundWorker backgroundWorkerTestPrint;
    }
}
