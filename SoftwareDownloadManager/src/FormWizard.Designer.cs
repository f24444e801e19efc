namespace SoftwareDownloadManager
{
    partial class FormWizard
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormWizard));
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_Next = new System.Windows.Forms.Button();
            this.panel_selectOS = new System.Windows.Forms.Panel();
            this.comboBox_OS = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.checkedListBox_OS = new System.Windows.Forms.CheckedListBox();
            this.panel_selectModel = new System.Windows.Forms.Panel();
            this.button5 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.listBox_Models = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label_Model = new System.Windows.Forms.Label();
            this.textBox_FindModel = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.panel_selectFormat = new System.Windows.Forms.Panel();
            this.label11 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.textBox_OutputDirectory = new System.Windows.Forms.TextBox();
            this.textBox_Author = new System.Windows.Forms.TextBox();
            this.textBox_Name = new System.Windows.Forms.TextBox();
            this.label_OutputDirectory = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox_FormatAvailable = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_back = new System.Windows.Forms.Button();
            this.listView_quaratixs = new System.Windows.Forms.ListView();
            this.button_build = new System.Windows.Forms.Button();
            this.button_modify = new System.Windows.Forms.Button();
            this.OutputfolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label_select_quaratixs = new System.Windows.Forms.Label();
            this.label_select_format = new System.Windows.Forms.Label();
            this.label_select_model = new System.Windows.Forms.Label();
            this.label_select_os = new System.Windows.Forms.Label();
            this.panel_selectquaratixs = new System.Windows.Forms.Panel();
            this.button_select_latest = new System.Windows.Forms.Button();
            this.button_select_none = new System.Windows.Forms.Button();
            this.button_select_all = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.panel_selectOS.SuspendLayout();
            this.panel_selectModel.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel_selectFormat.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel_selectquaratixs.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // button_Next
            // 
            resources.ApplyResources(this.button_Next, "button_Next");
            this.button_Next.Name = "button_Next";
            this.button_Next.UseVisualStyleBackColor = true;
            this.button_Next.Click += new System.EventHandler(this.button_Next_Click);
            // 
            // panel_selectOS
            // 
            this.panel_selectOS.Controls.Add(this.comboBox_OS);
            this.panel_selectOS.Controls.Add(this.label4);
            this.panel_selectOS.Controls.Add(this.label7);
            this.panel_selectOS.Controls.Add(this.checkedListBox_OS);
            resources.ApplyResources(this.panel_selectOS, "panel_selectOS");
            this.panel_selectOS.Name = "panel_selectOS";
            this.panel_selectOS.VisibleChanged += new System.EventHandler(this.panel_selectOS_VisibleChanged);
            // 
            // comboBox_OS
            // 
            resources.ApplyResources(this.comboBox_OS, "comboBox_OS");
            this.comboBox_OS.FormattingEnabled = true;
            this.comboBox_OS.Name = "comboBox_OS";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.DodgerBlue;
            this.label7.Name = "label7";
            // 
            // checkedListBox_OS
            // 
            this.checkedListBox_OS.CheckOnClick = true;
            this.checkedListBox_OS.FormattingEnabled = true;
            resources.ApplyResources(this.checkedListBox_OS, "checkedListBox_OS");
            this.checkedListBox_OS.Name = "checkedListBox_OS";
            this.checkedListBox_OS.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_OS_ItemCheck);
            // 
            // panel_selectModel
            // 
            this.panel_selectModel.Controls.Add(this.button5);
            this.panel_selectModel.Controls.Add(this.button4);
            this.panel_selectModel.Controls.Add(this.button3);
            this.panel_selectModel.Controls.Add(this.button2);
            this.panel_selectModel.Controls.Add(this.groupBox2);
            this.panel_selectModel.Controls.Add(this.groupBox1);
            this.panel_selectModel.Controls.Add(this.label8);
            resources.ApplyResources(this.panel_selectModel, "panel_selectModel");
            this.panel_selectModel.Name = "panel_selectModel";
            this.panel_selectModel.VisibleChanged += new System.EventHandler(this.panel_selectModel_VisibleChanged);
            // 
            // button5
            // 
            this.button5.Image = global::SoftwareDownloadManager.Properties.Resources.Arrow_LLeft;
            resources.ApplyResources(this.button5, "button5");
            this.button5.Name = "button5";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button4
            // 
            this.button4.Image = global::SoftwareDownloadManager.Properties.Resources.Arrow_Right;
            resources.ApplyResources(this.button4, "button4");
            this.button4.Name = "button4";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button3
            // 
            this.button3.Image = global::SoftwareDownloadManager.Properties.Resources.Arrow_Left;
            resources.ApplyResources(this.button3, "button3");
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button2
            // 
            this.button2.Image = global::SoftwareDownloadManager.Properties.Resources.Arrow_RRight;
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.tableLayoutPanel3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.listBox_Models, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // listBox_Models
            // 
            resources.ApplyResources(this.listBox_Models, "listBox_Models");
            this.listBox_Models.FormattingEnabled = true;
            this.listBox_Models.Name = "listBox_Models";
            this.listBox_Models.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox_Models.Sorted = true;
            this.listBox_Models.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listBox_Models_KeyUp);
            this.listBox_Models.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listBox_Models_MouseDoubleClick);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.listBox1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // listBox1
            // 
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Name = "listBox1";
            this.listBox1.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox1.Sorted = true;
            this.listBox1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listBox1_MouseClick);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.label_Model, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.textBox_FindModel, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // label_Model
            // 
            resources.ApplyResources(this.label_Model, "label_Model");
            this.label_Model.Name = "label_Model";
            // 
            // textBox_FindModel
            // 
            resources.ApplyResources(this.textBox_FindModel, "textBox_FindModel");
            this.textBox_FindModel.Name = "textBox_FindModel";
            this.textBox_FindModel.TextChanged += new System.EventHandler(this.textBox_FindModel_TextChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.DodgerBlue;
            this.label8.Name = "label8";
            // 
            // panel_selectFormat
            // 
            this.panel_selectFormat.Controls.Add(this.label11);
            this.panel_selectFormat.Controls.Add(this.button1);
            this.panel_selectFormat.Controls.Add(this.textBox_OutputDirectory);
            this.panel_selectFormat.Controls.Add(this.textBox_Author);
            this.panel_selectFormat.Controls.Add(this.textBox_Name);
            this.panel_selectFormat.Controls.Add(this.label_OutputDirectory);
            this.panel_selectFormat.Controls.Add(this.label3);
            this.panel_selectFormat.Controls.Add(this.label2);
            this.panel_selectFormat.Controls.Add(this.comboBox_FormatAvailable);
            this.panel_selectFormat.Controls.Add(this.label1);
            resources.ApplyResources(this.panel_selectFormat, "panel_selectFormat");
            this.panel_selectFormat.Name = "panel_selectFormat";
            this.panel_selectFormat.VisibleChanged += new System.EventHandler(this.panel_selectFormat_VisibleChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.DodgerBlue;
            this.label11.Name = "label11";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox_OutputDirectory
            // 
            resources.ApplyResources(this.textBox_OutputDirectory, "textBox_OutputDirectory");
            this.textBox_OutputDirectory.Name = "textBox_OutputDirectory";
            this.textBox_OutputDirectory.TextChanged += new System.EventHandler(this.textBox_Name_TextChanged);
            // 
            // textBox_Author
            // 
            resources.ApplyResources(this.textBox_Author, "textBox_Author");
            this.textBox_Author.Name = "textBox_Author";
            this.textBox_Author.TextChanged += new System.EventHandler(this.textBox_Name_TextChanged);
            // 
            // textBox_Name
            // 
            resources.ApplyResources(this.textBox_Name, "textBox_Name");
            this.textBox_Name.Name = "textBox_Name";
            this.textBox_Name.TextChanged += new System.EventHandler(this.textBox_Name_TextChanged);
            // 
            // label_OutputDirectory
            // 
            resources.ApplyResources(this.label_OutputDirectory, "label_OutputDirectory");
            this.label_OutputDirectory.Name = "label_OutputDirectory";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // comboBox_FormatAvailable
            // 
            this.comboBox_FormatAvailable.FormattingEnabled = true;
            this.comboBox_FormatAvailable.Items.AddRange(new object[] {
            resources.GetString("comboBox_FormatAvailable.Items"),
            resources.GetString("comboBox_FormatAvailable.Items1"),
            resources.GetString("comboBox_FormatAvailable.Items2"),
            resources.GetString("comboBox_FormatAvailable.Items3")});
            resources.ApplyResources(this.comboBox_FormatAvailable, "comboBox_FormatAvailable");
            this.comboBox_FormatAvailable.Name = "comboBox_FormatAvailable";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // button_back
            // 
            resources.ApplyResources(this.button_back, "button_back");
            this.button_back.Name = "button_back";
            this.button_back.UseVisualStyleBackColor = true;
            this.button_back.Click += new System.EventHandler(this.button_Back_Click);
            // 
            // listView_quaratixs
            // 
            resources.ApplyResources(this.listView_quaratixs, "listView_quaratixs");
            this.listView_quaratixs.Name = "listView_quaratixs";
            this.listView_quaratixs.UseCompatibleStateImageBehavior = false;
            this.listView_quaratixs.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView_quaratixs_ItemChecked);
            this.listView_quaratixs.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView_quaratixs_MouseClick);
            // 
            // button_build
            // 
            resources.ApplyResources(this.button_build, "button_build");
            this.button_build.Name = "button_build";
            this.button_build.UseVisualStyleBackColor = true;
            this.button_build.Click += new System.EventHandler(this.button_build_Click);
            // 
            // button_modify
            // 
            resources.ApplyResources(this.button_modify, "button_modify");
            this.button_modify.Name = "button_modify";
            this.button_modify.UseVisualStyleBackColor = true;
            this.button_modify.Click += new System.EventHandler(this.button_modify_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.label_select_quaratixs);
            this.panel1.Controls.Add(this.label_select_format);
            this.panel1.Controls.Add(this.label_select_model);
            this.panel1.Controls.Add(this.label_select_os);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label_select_quaratixs
            // 
            resources.ApplyResources(this.label_select_quaratixs, "label_select_quaratixs");
            this.label_select_quaratixs.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.label_select_quaratixs.Name = "label_select_quaratixs";
            // 
            // label_select_format
            // 
            resources.ApplyResources(this.label_select_format, "label_select_format");
            this.label_select_format.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.label_select_format.Name = "label_select_format";
            // 
            // label_select_model
            // 
            resources.ApplyResources(this.label_select_model, "label_select_model");
            this.label_select_model.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.label_select_model.Name = "label_select_model";
            // 
            // label_select_os
            // 
            resources.ApplyResources(this.label_select_os, "label_select_os");
            this.label_select_os.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.label_select_os.Name = "label_select_os";
            // 
            // panel_selectquaratixs
            // 
            this.panel_selectquaratixs.Controls.Add(this.button_select_latest);
            this.panel_selectquaratixs.Controls.Add(this.button_select_none);
            this.panel_selectquaratixs.Controls.Add(this.button_select_all);
            this.panel_selectquaratixs.Controls.Add(this.label5);
            this.panel_selectquaratixs.Controls.Add(this.listView_quaratixs);
            resources.ApplyResources(this.panel_selectquaratixs, "panel_selectquaratixs");
            this.panel_selectquaratixs.Name = "panel_selectquaratixs";
            this.panel_selectquaratixs.VisibleChanged += new System.EventHandler(this.panel_selectquaratixs_VisibleChanged);
            // 
            // button_select_latest
            // 
            resources.ApplyResources(this.button_select_latest, "button_select_latest");
            this.button_select_latest.Name = "button_select_latest";
            this.button_select_latest.UseVisualStyleBackColor = true;
            this.button_select_latest.Click += new System.EventHandler(this.button_select_latest_Click);
            // 
            // button_select_none
            // 
            resources.ApplyResources(this.button_select_none, "button_select_none");
            this.button_select_none.Name = "button_select_none";
            this.button_select_none.UseVisualStyleBackColor = true;
            this.button_select_none.Click += new System.EventHandler(this.button_select_none_Click);
            // 
            // button_select_all
            // 
            resources.ApplyResources(this.button_select_all, "button_select_all");
            this.button_select_all.Name = "button_select_all";
            this.button_select_all.UseVisualStyleBackColor = true;
            this.button_select_all.Click += new System.EventHandler(this.button_select_all_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.DodgerBlue;
            this.label5.Name = "label5";
            // 
            // FormWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button_modify);
            this.Controls.Add(this.button_build);
            this.Controls.Add(this.button_back);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Next);
            this.Controls.Add(this.panel_selectOS);
            this.Controls.Add(this.panel_selectquaratixs);
            this.Controls.Add(this.panel_selectModel);
            this.Controls.Add(this.panel_selectFormat);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormWizard";
            this.Load += new System.EventHandler(this.FormOsSelection_Load);
            this.panel_selectOS.ResumeLayout(false);
            this.panel_selectOS.PerformLayout();
            this.panel_selectModel.ResumeLayout(false);
            this.panel_selectModel.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panel_selectFormat.ResumeLayout(false);
            this.panel_selectFormat.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel_selectquaratixs.ResumeLayout(false);
            this.panel_selectquaratixs.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_Next;
        private System.Windows.Forms.Panel panel_selectOS;
        private System.Windows.Forms.CheckedListBox checkedListBox_OS;
        private System.Windows.Forms.Panel panel_selectModel;
        private System.Windows.Forms.Panel panel_selectFormat;
        private System.Windows.Forms.ComboBox comboBox_FormatAvailable;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_back;
        private System.Windows.Forms.Label label_OutputDirectory;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox textBox_OutputDirectory;
        private System.Windows.Forms.TextBox textBox_Author;
        private System.Windows.Forms.TextBox textBox_Name;
        public System.Windows.Forms.ListView listView_quaratixs;
        private System.Windows.Forms.Button button_build;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button button_modify;
        private System.Windows.Forms.ComboBox comboBox_OS;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.FolderBrowserDialog OutputfolderBrowser;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label_select_quaratixs;
        private System.Windows.Forms.Label label_select_format;
        private System.Windows.Forms.Label label_select_model;
        private System.Windows.Forms.Label label_select_os;
        private System.Windows.Forms.Panel panel_selectquaratixs;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ListBox listBox_Models;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button button_select_none;
        private System.Windows.Forms.Button button_select_all;
        private System.Windows.Forms.Button button_select_latest;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TextBox textBox_FindModel;
        private System.Windows.Forms.Label label_Model;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button2;
    }
}
