using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Security.Cryptography;
using System.Threading;
using Microsoft.Deployment.Compression;
using Microsoft.Deployment.Compression.Cab;

namespace SoftwareDownloadManager
{
    partial class formMain
        : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support.<para />
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formMain));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView_QuaraTixsForMyPC = new System.Windows.Forms.TreeView();
            this.triStateTreeView_QuaraTixs = new IXVEVO.Libraries.TriStateTreeViewComponent.TriStateTreeView();
            this.toolStrip_Catalog = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel_ProductCatalog = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_Apply = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_CancelApply = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_ClearAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_FindModel = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_Wizard = new System.Windows.Forms.ToolStripButton();
            this.toolStrip_CatalogTitle = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel_ProductCatalog2 = new System.Windows.Forms.ToolStripLabel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.listView_RemoteQuaraTixs = new System.Windows.Forms.ListView();
            this.contextMenuStrip_RemoteQuaratixs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ViewRemoteQuaratixCVA = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_HideRemoteQuaraTix = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_RemoteQuaraTixs = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel_AvailableQuaraTixs = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_ShowLatestQuaraTixs = new System.Windows.Forms.ToolStripButton();
            this.toolStripDropDownButton_Select = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItem_SelectLatest = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SelectCritical = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SelectRecommended = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SelectAllQuaraTixs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SSMCompliant = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Supersede = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SelectNoQuaraTixs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTextBox_HardwareId = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButton_FindHardwareId = new System.Windows.Forms.ToolStripButton();
            this.toolStrip_RemoteQuaraTixsTitle = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel_AvailableQuaraTixs2 = new System.Windows.Forms.ToolStripLabel();
            this.listView_LocalQuaraTixs = new System.Windows.Forms.ListView();
            this.contextMenuStrip_LocalQuaraTixs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_ViewLocalQuaraTixReleaseNotes = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ViewLocalQuaraTixCVA = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_InstallManually = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_CopyQuaraTixToDirectory = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_LocalQuaraTixs = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel_DownloadedQuaraTixs = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_Download = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_CancelDownload = new System.Windows.Forms.ToolStripButton();
            this.toolStripComboBox_DownloadAction = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripButton_OpenDownloadDirectory = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton_Explore = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItem_DownloadDirectory = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_UnpackDirectory = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_GenerateReport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButton_UpdateCVAFiles = new System.Windows.Forms.ToolStripButton();
            this.toolStrip_LocalQuaraTixsTitle = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel_DownloadedQuaraTixs2 = new System.Windows.Forms.ToolStripLabel();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.listView_AvailableQuaraTixs = new System.Windows.Forms.ListView();
            this.contextMenuStrip_AvailableQuaraTixs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ViewAvailableQuaraTixCVAFile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_HideAvailableQuaraTix = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_AvailableQuaraTixs = new System.Windows.Forms.ToolStrip();
            this.toolStripButton_Install = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton_Select = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItem_SelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SelectNewerVersions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SelectNotInstalled = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SelectNone = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_AvailableQuaraTixsTitle = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel_AvailableQuaraTixs3 = new System.Windows.Forms.ToolStripLabel();
            this.listView_InstalledQuaraTixs = new System.Windows.Forms.ListView();
            this.contextMenuStrip_InstalledQuaraTixs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ViewInstalledQuaraTixCVA = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_UnhideInstalledQuaraTix = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_InstalledQuaraTixs = new System.Windows.Forms.ToolStrip();
            this.toolStrip_InstalledQuaraTixsTitle = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel_InstalledQuaraTixs = new System.Windows.Forms.ToolStripLabel();
            this.menuStrip_Main = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItem_File = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Open = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Save = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_RecentConfigurationFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_OpenCatalogZip = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_OpenCatalog = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_CheckForUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_CatalogInformation = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Tools = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_History = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ConfigurationOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_RestoreDefaultConfiguration = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Help = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_GeneralInformationGuide = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ContactHP = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SupportForum = new System.Windows.Forms.ToolStripMenuItem();
            this.checkNewVersionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_About = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_Main = new System.Windows.Forms.ToolStrip();
            this.toolStripButton_Open = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_Save = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_History = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_ConfigurationOptions = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_Help = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_UpdateMode = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_PersonalMode = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_EnterpriseMode = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel_Date = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButton_DriverPackMode = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar2 = new System.Windows.Forms.ToolStripProgressBar();
            this.imageList_LocalQuaraTixs = new System.Windows.Forms.ImageList(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.fileSystemWatcher1 = new System.IO.FileSystemWatcher();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.imageList_CommonPlatforms = new System.Windows.Forms.ImageList(this.components);
            this.folderBrowserDialog_CopyQuaraTix = new System.Windows.Forms.FolderBrowserDialog();
            this.backgroundWorker_Analyze = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker_Build = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker_Compress = new System.ComponentModel.BackgroundWorker();
            this.BCM_Timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.toolStrip_Catalog.SuspendLayout();
            this.toolStrip_CatalogTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.contextMenuStrip_RemoteQuaratixs.SuspendLayout();
            this.toolStrip_RemoteQuaraTixs.SuspendLayout();
            this.toolStrip_RemoteQuaraTixsTitle.SuspendLayout();
            this.contextMenuStrip_LocalQuaraTixs.SuspendLayout();
            this.toolStrip_LocalQuaraTixs.SuspendLayout();
            this.toolStrip_LocalQuaraTixsTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.contextMenuStrip_AvailableQuaraTixs.SuspendLayout();
            this.toolStrip_AvailableQuaraTixs.SuspendLayout();
            this.toolStrip_AvailableQuaraTixsTitle.SuspendLayout();
            this.contextMenuStrip_InstalledQuaraTixs.SuspendLayout();
            this.toolStrip_InstalledQuaraTixsTitle.SuspendLayout();
            this.menuStrip_Main.SuspendLayout();
            this.toolStrip_Main.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView_QuaraTixsForMyPC);
            this.splitContainer1.Panel1.Controls.Add(this.triStateTreeView_QuaraTixs);
            this.splitContainer1.Panel1.Controls.Add(this.toolStrip_Catalog);
            this.splitContainer1.Panel1.Controls.Add(this.toolStrip_CatalogTitle);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            // 
            // treeView_QuaraTixsForMyPC
            // 
            resources.ApplyResources(this.treeView_QuaraTixsForMyPC, "treeView_QuaraTixsForMyPC");
            this.treeView_QuaraTixsForMyPC.Name = "treeView_QuaraTixsForMyPC";
            // 
            // triStateTreeView_QuaraTixs
            // 
            resources.ApplyResources(this.triStateTreeView_QuaraTixs, "triStateTreeView_QuaraTixs");
            this.triStateTreeView_QuaraTixs.Name = "triStateTreeView_QuaraTixs";
            this.triStateTreeView_QuaraTixs.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.triStateTreeView_QuaraTixs_BeforeCheck);
            this.triStateTreeView_QuaraTixs.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.triStateTreeView_QuaraTixs_AfterCheck);
            this.triStateTreeView_QuaraTixs.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.triStateTreeView_QuaraTixs_BeforeExpand);
            // 
            // toolStrip_Catalog
            // 
            this.toolStrip_Catalog.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel_ProductCatalog,
            this.toolStripSeparator12,
            this.toolStripButton_Apply,
            this.toolStripButton_CancelApply,
            this.toolStripButton_ClearAll,
            this.toolStripButton_FindModel,
            this.toolStripButton_Wizard});
            resources.ApplyResources(this.toolStrip_Catalog, "toolStrip_Catalog");
            this.toolStrip_Catalog.Name = "toolStrip_Catalog";
            // 
            // toolStripLabel_ProductCatalog
            // 
            this.toolStripLabel_ProductCatalog.Name = "toolStripLabel_ProductCatalog";
            resources.ApplyResources(this.toolStripLabel_ProductCatalog, "toolStripLabel_ProductCatalog");
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // toolStripButton_Apply
            // 
            this.toolStripButton_Apply.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_refresh_SW_16;
            resources.ApplyResources(this.toolStripButton_Apply, "toolStripButton_Apply");
            this.toolStripButton_Apply.Name = "toolStripButton_Apply";
            this.toolStripButton_Apply.Click += new System.EventHandler(this.toolStripButton_Apply_Click);
            // 
            // toolStripButton_CancelApply
            // 
            this.toolStripButton_CancelApply.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_cancel_SW_16;
            resources.ApplyResources(this.toolStripButton_CancelApply, "toolStripButton_CancelApply");
            this.toolStripButton_CancelApply.Name = "toolStripButton_CancelApply";
            this.toolStripButton_CancelApply.Click += new System.EventHandler(this.toolStripButton_CancelApply_Click);
            // 
            // toolStripButton_ClearAll
            // 
            resources.ApplyResources(this.toolStripButton_ClearAll, "toolStripButton_ClearAll");
            this.toolStripButton_ClearAll.Name = "toolStripButton_ClearAll";
            this.toolStripButton_ClearAll.Click += new System.EventHandler(this.toolStripButton_ClearAll_Click);
            // 
            // toolStripButton_FindModel
            // 
            this.toolStripButton_FindModel.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_enlarge_SW_16;
            resources.ApplyResources(this.toolStripButton_FindModel, "toolStripButton_FindModel");
            this.toolStripButton_FindModel.Name = "toolStripButton_FindModel";
            this.toolStripButton_FindModel.Click += new System.EventHandler(this.toolStripButton_FindModel_Click);
            this.toolStripButton_FindModel.EnabledChanged += new System.EventHandler(this.toolStripButton_FindModel_EnabledChanged);
            // 
            // toolStripButton_Wizard
            // 
            this.toolStripButton_Wizard.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton_Wizard.Image = global::SoftwareDownloadManager.Properties.Resources.wizard;
            resources.ApplyResources(this.toolStripButton_Wizard, "toolStripButton_Wizard");
            this.toolStripButton_Wizard.Name = "toolStripButton_Wizard";
            this.toolStripButton_Wizard.Click += new System.EventHandler(this.toolStripButton_Wizard_Click);
            this.toolStripButton_Wizard.EnabledChanged += new System.EventHandler(this.toolStripButton_Wizard_EnabledChanged);
            // 
            // toolStrip_CatalogTitle
            // 
            this.toolStrip_CatalogTitle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel_ProductCatalog2});
            resources.ApplyResources(this.toolStrip_CatalogTitle, "toolStrip_CatalogTitle");
            this.toolStrip_CatalogTitle.Name = "toolStrip_CatalogTitle";
            this.toolStrip_CatalogTitle.Tag = "TitleStrip";
            // 
            // toolStripLabel_ProductCatalog2
            // 
            resources.ApplyResources(this.toolStripLabel_ProductCatalog2, "toolStripLabel_ProductCatalog2");
            this.toolStripLabel_ProductCatalog2.Name = "toolStripLabel_ProductCatalog2";
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.listView_RemoteQuaraTixs);
            this.splitContainer2.Panel1.Controls.Add(this.toolStrip_RemoteQuaraTixs);
            this.splitContainer2.Panel1.Controls.Add(this.toolStrip_RemoteQuaraTixsTitle);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.listView_LocalQuaraTixs);
            this.splitContainer2.Panel2.Controls.Add(this.toolStrip_LocalQuaraTixs);
            this.splitContainer2.Panel2.Controls.Add(this.toolStrip_LocalQuaraTixsTitle);
            // 
            // listView_RemoteQuaraTixs
            // 
            this.listView_RemoteQuaraTixs.ContextMenuStrip = this.contextMenuStrip_RemoteQuaratixs;
            resources.ApplyResources(this.listView_RemoteQuaraTixs, "listView_RemoteQuaraTixs");
            this.listView_RemoteQuaraTixs.Name = "listView_RemoteQuaraTixs";
            this.listView_RemoteQuaraTixs.UseCompatibleStateImageBehavior = false;
            this.listView_RemoteQuaraTixs.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_RemoteQuaratixs_ColumnClick);
            this.listView_RemoteQuaraTixs.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView_RemoteQuaraTixs_ItemChecked);
            this.listView_RemoteQuaraTixs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_RemoteQuaraTixs_KeyDown);
            // 
            // contextMenuStrip_RemoteQuaratixs
            // 
            this.contextMenuStrip_RemoteQuaratixs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes,
            this.toolStripMenuItem_ViewRemoteQuaratixCVA,
            this.toolStripMenuItem_HideRemoteQuaraTix});
            this.contextMenuStrip_RemoteQuaratixs.Name = "contextMenuStrip_ViewQuaraTixNotes";
            resources.ApplyResources(this.contextMenuStrip_RemoteQuaratixs, "contextMenuStrip_RemoteQuaratixs");
            this.contextMenuStrip_RemoteQuaratixs.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_RemoteQuaratixs_Opening);
            // 
            // toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes
            // 
            this.toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes.Name = "toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes";
            resources.ApplyResources(this.toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes, "toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes");
            this.toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes.Click += new System.EventHandler(this.toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes_Click);
            // 
            // toolStripMenuItem_ViewRemoteQuaratixCVA
            // 
            this.toolStripMenuItem_ViewRemoteQuaratixCVA.Name = "toolStripMenuItem_ViewRemoteQuaratixCVA";
            resources.ApplyResources(this.toolStripMenuItem_ViewRemoteQuaratixCVA, "toolStripMenuItem_ViewRemoteQuaratixCVA");
            this.toolStripMenuItem_ViewRemoteQuaratixCVA.Click += new System.EventHandler(this.toolStripMenuItem_ViewRemoteQuaratixCVA_Click);
            // 
            // toolStripMenuItem_HideRemoteQuaraTix
            // 
            this.toolStripMenuItem_HideRemoteQuaraTix.Name = "toolStripMenuItem_HideRemoteQuaraTix";
            resources.ApplyResources(this.toolStripMenuItem_HideRemoteQuaraTix, "toolStripMenuItem_HideRemoteQuaraTix");
            this.toolStripMenuItem_HideRemoteQuaraTix.Click += new System.EventHandler(this.toolStripMenuItem_HideRemoteQuaraTix_Click);
            // 
            // toolStrip_RemoteQuaraTixs
            // 
            this.toolStrip_RemoteQuaraTixs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel_AvailableQuaraTixs,
            this.toolStripSeparator13,
            this.toolStripButton_ShowLatestQuaraTixs,
            this.toolStripDropDownButton_Select,
            this.toolStripTextBox_HardwareId,
            this.toolStripButton_FindHardwareId});
            resources.ApplyResources(this.toolStrip_RemoteQuaraTixs, "toolStrip_RemoteQuaraTixs");
            this.toolStrip_RemoteQuaraTixs.Name = "toolStrip_RemoteQuaraTixs";
            // 
            // toolStripLabel_AvailableQuaraTixs
            // 
            this.toolStripLabel_AvailableQuaraTixs.Name = "toolStripLabel_AvailableQuaraTixs";
            resources.ApplyResources(this.toolStripLabel_AvailableQuaraTixs, "toolStripLabel_AvailableQuaraTixs");
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // toolStripButton_ShowLatestQuaraTixs
            // 
            this.toolStripButton_ShowLatestQuaraTixs.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton_ShowLatestQuaraTixs.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_fullscreen_SW_16;
            resources.ApplyResources(this.toolStripButton_ShowLatestQuaraTixs, "toolStripButton_ShowLatestQuaraTixs");
            this.toolStripButton_ShowLatestQuaraTixs.Name = "toolStripButton_ShowLatestQuaraTixs";
            this.toolStripButton_ShowLatestQuaraTixs.Click += new System.EventHandler(this.toolStripButton_ShowLatestQuaraTixs_Click);
            // 
            // toolStripDropDownButton_Select
            // 
            this.toolStripDropDownButton_Select.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_SelectLatest,
            this.toolStripMenuItem_SelectCritical,
            this.toolStripMenuItem_SelectRecommended,
            this.toolStripMenuItem_SelectAllQuaraTixs,
            this.toolStripMenuItem_SSMCompliant,
            this.toolStripMenuItem_Supersede,
            this.toolStripMenuItem_SelectNoQuaraTixs});
            this.toolStripDropDownButton_Select.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_edit_SW_16;
            resources.ApplyResources(this.toolStripDropDownButton_Select, "toolStripDropDownButton_Select");
            this.toolStripDropDownButton_Select.Name = "toolStripDropDownButton_Select";
            this.toolStripDropDownButton_Select.EnabledChanged += new System.EventHandler(this.toolStripDropDownButton_Select_EnabledChanged);
            // 
            // toolStripMenuItem_SelectLatest
            // 
            this.toolStripMenuItem_SelectLatest.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_update_SW_16;
            this.toolStripMenuItem_SelectLatest.Name = "toolStripMenuItem_SelectLatest";
            resources.ApplyResources(this.toolStripMenuItem_SelectLatest, "toolStripMenuItem_SelectLatest");
            this.toolStripMenuItem_SelectLatest.Click += new System.EventHandler(this.toolStripMenuItem_SelectLatest_Click);
            // 
            // toolStripMenuItem_SelectCritical
            // 
            this.toolStripMenuItem_SelectCritical.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_critical_15_ST;
            this.toolStripMenuItem_SelectCritical.Name = "toolStripMenuItem_SelectCritical";
            resources.ApplyResources(this.toolStripMenuItem_SelectCritical, "toolStripMenuItem_SelectCritical");
            this.toolStripMenuItem_SelectCritical.Click += new System.EventHandler(this.toolStripMenuItem_SelectCritical_Click);
            // 
            // toolStripMenuItem_SelectRecommended
            // 
            this.toolStripMenuItem_SelectRecommended.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_minor_15_ST;
            this.toolStripMenuItem_SelectRecommended.Name = "toolStripMenuItem_SelectRecommended";
            resources.ApplyResources(this.toolStripMenuItem_SelectRecommended, "toolStripMenuItem_SelectRecommended");
            this.toolStripMenuItem_SelectRecommended.Click += new System.EventHandler(this.toolStripMenuItem_SelectRecommended_Click);
            // 
            // toolStripMenuItem_SelectAllQuaraTixs
            // 
            this.toolStripMenuItem_SelectAllQuaraTixs.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_normal_15_ST;
            this.toolStripMenuItem_SelectAllQuaraTixs.Name = "toolStripMenuItem_SelectAllQuaraTixs";
            resources.ApplyResources(this.toolStripMenuItem_SelectAllQuaraTixs, "toolStripMenuItem_SelectAllQuaraTixs");
            this.toolStripMenuItem_SelectAllQuaraTixs.Click += new System.EventHandler(this.toolStripMenuItem_SelectAllQuaraTixs_Click);
            // 
            // toolStripMenuItem_SSMCompliant
            // 
            this.toolStripMenuItem_SSMCompliant.Image = global::SoftwareDownloadManager.Properties.Resources.ssm;
            this.toolStripMenuItem_SSMCompliant.Name = "toolStripMenuItem_SSMCompliant";
            resources.ApplyResources(this.toolStripMenuItem_SSMCompliant, "toolStripMenuItem_SSMCompliant");
            this.toolStripMenuItem_SSMCompliant.Click += new System.EventHandler(this.toolStripMenuItem_SSMCompliant_Click);
            // 
            // toolStripMenuItem_Supersede
            // 
            this.toolStripMenuItem_Supersede.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_refresh_SW_16;
            this.toolStripMenuItem_Supersede.Name = "toolStripMenuItem_Supersede";
            resources.ApplyResources(this.toolStripMenuItem_Supersede, "toolStripMenuItem_Supersede");
            this.toolStripMenuItem_Supersede.Click += new System.EventHandler(this.toolStripMenuItem_Supersede_Click);
            // 
            // toolStripMenuItem_SelectNoQuaraTixs
            // 
            this.toolStripMenuItem_SelectNoQuaraTixs.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_notallowed_15_ST;
            this.toolStripMenuItem_SelectNoQuaraTixs.Name = "toolStripMenuItem_SelectNoQuaraTixs";
            resources.ApplyResources(this.toolStripMenuItem_SelectNoQuaraTixs, "toolStripMenuItem_SelectNoQuaraTixs");
            this.toolStripMenuItem_SelectNoQuaraTixs.Click += new System.EventHandler(this.toolStripMenuItem_SelectNoQuaraTixs_Click);
            // 
            // toolStripTextBox_HardwareId
            // 
            this.toolStripTextBox_HardwareId.Name = "toolStripTextBox_HardwareId";
            resources.ApplyResources(this.toolStripTextBox_HardwareId, "toolStripTextBox_HardwareId");
            this.toolStripTextBox_HardwareId.Click += new System.EventHandler(this.toolStripTextBox_HardwareId_Click);
            // 
            // toolStripButton_FindHardwareId
            // 
            this.toolStripButton_FindHardwareId.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_FindHardwareId.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_enlarge_SW_16;
            resources.ApplyResources(this.toolStripButton_FindHardwareId, "toolStripButton_FindHardwareId");
            this.toolStripButton_FindHardwareId.Name = "toolStripButton_FindHardwareId";
            this.toolStripButton_FindHardwareId.Click += new System.EventHandler(this.toolStripButton_FindHardwareId_Click);
            // 
            // toolStrip_RemoteQuaraTixsTitle
            // 
            this.toolStrip_RemoteQuaraTixsTitle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel_AvailableQuaraTixs2});
            resources.ApplyResources(this.toolStrip_RemoteQuaraTixsTitle, "toolStrip_RemoteQuaraTixsTitle");
            this.toolStrip_RemoteQuaraTixsTitle.Name = "toolStrip_RemoteQuaraTixsTitle";
            this.toolStrip_RemoteQuaraTixsTitle.Tag = "TitleStrip";
            // 
            // toolStripLabel_AvailableQuaraTixs2
            // 
            resources.ApplyResources(this.toolStripLabel_AvailableQuaraTixs2, "toolStripLabel_AvailableQuaraTixs2");
            this.toolStripLabel_AvailableQuaraTixs2.Name = "toolStripLabel_AvailableQuaraTixs2";
            // 
            // listView_LocalQuaraTixs
            // 
            this.listView_LocalQuaraTixs.CheckBoxes = true;
            this.listView_LocalQuaraTixs.ContextMenuStrip = this.contextMenuStrip_LocalQuaraTixs;
            this.listView_LocalQuaraTixs.FullRowSelect = true;
            resources.ApplyResources(this.listView_LocalQuaraTixs, "listView_LocalQuaraTixs");
            this.listView_LocalQuaraTixs.Name = "listView_LocalQuaraTixs";
            this.listView_LocalQuaraTixs.UseCompatibleStateImageBehavior = false;
            this.listView_LocalQuaraTixs.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_LocalQuaraTixs_ColumnClick);
            this.listView_LocalQuaraTixs.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView_RemoteQuaraTixs_ItemChecked);
            this.listView_LocalQuaraTixs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_RemoteQuaraTixs_KeyDown);
            this.listView_LocalQuaraTixs.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_LocalQuaraTixs_MouseDown);
            // 
            // contextMenuStrip_LocalQuaraTixs
            // 
            this.contextMenuStrip_LocalQuaraTixs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_ViewLocalQuaraTixReleaseNotes,
            this.toolStripMenuItem_ViewLocalQuaraTixCVA,
            this.toolStripMenuItem_InstallManually,
            this.toolStripMenuItem_CopyQuaraTixToDirectory});
            this.contextMenuStrip_LocalQuaraTixs.Name = "contextMenuStrip_LocalQuaraTixs";
            resources.ApplyResources(this.contextMenuStrip_LocalQuaraTixs, "contextMenuStrip_LocalQuaraTixs");
            this.contextMenuStrip_LocalQuaraTixs.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_LocalQuaraTixs_Opening);
            // 
            // toolStripMenuItem_ViewLocalQuaraTixReleaseNotes
            // 
            this.toolStripMenuItem_ViewLocalQuaraTixReleaseNotes.Name = "toolStripMenuItem_ViewLocalQuaraTixReleaseNotes";
            resources.ApplyResources(this.toolStripMenuItem_ViewLocalQuaraTixReleaseNotes, "toolStripMenuItem_ViewLocalQuaraTixReleaseNotes");
            this.toolStripMenuItem_ViewLocalQuaraTixReleaseNotes.Click += new System.EventHandler(this.toolStripMenuItem_ViewLocalQuaraTixReleaseNotes_Click);
            // 
            // toolStripMenuItem_ViewLocalQuaraTixCVA
            // 
            this.toolStripMenuItem_ViewLocalQuaraTixCVA.Name = "toolStripMenuItem_ViewLocalQuaraTixCVA";
            resources.ApplyResources(this.toolStripMenuItem_ViewLocalQuaraTixCVA, "toolStripMenuItem_ViewLocalQuaraTixCVA");
            this.toolStripMenuItem_ViewLocalQuaraTixCVA.Click += new System.EventHandler(this.toolStripMenuItem_ViewLocalQuaraTixCVA_Click);
            // 
            // toolStripMenuItem_InstallManually
            // 
            this.toolStripMenuItem_InstallManually.Name = "toolStripMenuItem_InstallManually";
            resources.ApplyResources(this.toolStripMenuItem_InstallManually, "toolStripMenuItem_InstallManually");
            this.toolStripMenuItem_InstallManually.Click += new System.EventHandler(this.toolStripMenuItem_InstallManually_Click);
            // 
            // toolStripMenuItem_CopyQuaraTixToDirectory
            // 
            this.toolStripMenuItem_CopyQuaraTixToDirectory.Name = "toolStripMenuItem_CopyQuaraTixToDirectory";
            resources.ApplyResources(this.toolStripMenuItem_CopyQuaraTixToDirectory, "toolStripMenuItem_CopyQuaraTixToDirectory");
            this.toolStripMenuItem_CopyQuaraTixToDirectory.Click += new System.EventHandler(this.toolStripMenuItem_CopyQuaraTixToDirectory_Click);
            // 
            // toolStrip_LocalQuaraTixs
            // 
            this.toolStrip_LocalQuaraTixs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel_DownloadedQuaraTixs,
            this.toolStripSeparator14,
            this.toolStripButton_Download,
            this.toolStripButton_CancelDownload,
            this.toolStripComboBox_DownloadAction,
            this.toolStripButton_OpenDownloadDirectory,
            this.toolStripSplitButton_Explore,
            this.toolStripButton_UpdateCVAFiles});
            resources.ApplyResources(this.toolStrip_LocalQuaraTixs, "toolStrip_LocalQuaraTixs");
            this.toolStrip_LocalQuaraTixs.Name = "toolStrip_LocalQuaraTixs";
            // 
            // toolStripLabel_DownloadedQuaraTixs
            // 
            this.toolStripLabel_DownloadedQuaraTixs.Name = "toolStripLabel_DownloadedQuaraTixs";
            resources.ApplyResources(this.toolStripLabel_DownloadedQuaraTixs, "toolStripLabel_DownloadedQuaraTixs");
            this.toolStripLabel_DownloadedQuaraTixs.Click += new System.EventHandler(this.toolStripLabel_DownloadedQuaraTixs_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
            // 
            // toolStripButton_Download
            // 
            this.toolStripButton_Download.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_FolderDownload_SW_16;
            resources.ApplyResources(this.toolStripButton_Download, "toolStripButton_Download");
            this.toolStripButton_Download.Name = "toolStripButton_Download";
            this.toolStripButton_Download.Click += new System.EventHandler(this.toolStripButton_Download_Click);
            // 
            // toolStripButton_CancelDownload
            // 
            this.toolStripButton_CancelDownload.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_cancel_SW_16;
            resources.ApplyResources(this.toolStripButton_CancelDownload, "toolStripButton_CancelDownload");
            this.toolStripButton_CancelDownload.Name = "toolStripButton_CancelDownload";
            this.toolStripButton_CancelDownload.Click += new System.EventHandler(this.toolStripButton_CancelDownload_Click);
            // 
            // toolStripComboBox_DownloadAction
            // 
            this.toolStripComboBox_DownloadAction.Items.AddRange(new object[] {
            resources.GetString("toolStripComboBox_DownloadAction.Items"),
            resources.GetString("toolStripComboBox_DownloadAction.Items1"),
            resources.GetString("toolStripComboBox_DownloadAction.Items2")});
            this.toolStripComboBox_DownloadAction.Name = "toolStripComboBox_DownloadAction";
            resources.ApplyResources(this.toolStripComboBox_DownloadAction, "toolStripComboBox_DownloadAction");
            this.toolStripComboBox_DownloadAction.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox_DownloadAction_SelectedIndexChanged);
            this.toolStripComboBox_DownloadAction.TextChanged += new System.EventHandler(this.toolStripComboBox_DownloadAction_TextChanged);
            // 
            // toolStripButton_OpenDownloadDirectory
            // 
            this.toolStripButton_OpenDownloadDirectory.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_folderView_16_SW;
            resources.ApplyResources(this.toolStripButton_OpenDownloadDirectory, "toolStripButton_OpenDownloadDirectory");
            this.toolStripButton_OpenDownloadDirectory.Name = "toolStripButton_OpenDownloadDirectory";
            this.toolStripButton_OpenDownloadDirectory.Click += new System.EventHandler(this.toolStripButton_OpenDownloadDirectory_Click);
            // 
            // toolStripSplitButton_Explore
            // 
            this.toolStripSplitButton_Explore.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_DownloadDirectory,
            this.toolStripMenuItem_UnpackDirectory,
            this.toolStripMenuItem_GenerateReport});
            this.toolStripSplitButton_Explore.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_folderView_16_SW;
            resources.ApplyResources(this.toolStripSplitButton_Explore, "toolStripSplitButton_Explore");
            this.toolStripSplitButton_Explore.Name = "toolStripSplitButton_Explore";
            // 
            // toolStripMenuItem_DownloadDirectory
            // 
            this.toolStripMenuItem_DownloadDirectory.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_folderView_16_SW;
            this.toolStripMenuItem_DownloadDirectory.Name = "toolStripMenuItem_DownloadDirectory";
            resources.ApplyResources(this.toolStripMenuItem_DownloadDirectory, "toolStripMenuItem_DownloadDirectory");
            this.toolStripMenuItem_DownloadDirectory.Click += new System.EventHandler(this.toolStripMenuItem_DownloadDirectory_Click);
            // 
            // toolStripMenuItem_UnpackDirectory
            // 
            this.toolStripMenuItem_UnpackDirectory.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_folderView_16_SW;
            this.toolStripMenuItem_UnpackDirectory.Name = "toolStripMenuItem_UnpackDirectory";
            resources.ApplyResources(this.toolStripMenuItem_UnpackDirectory, "toolStripMenuItem_UnpackDirectory");
            this.toolStripMenuItem_UnpackDirectory.Click += new System.EventHandler(this.toolStripMenuItem_UnpackDirectory_Click);
            // 
            // toolStripMenuItem_GenerateReport
            // 
            this.toolStripMenuItem_GenerateReport.Name = "toolStripMenuItem_GenerateReport";
            resources.ApplyResources(this.toolStripMenuItem_GenerateReport, "toolStripMenuItem_GenerateReport");
            this.toolStripMenuItem_GenerateReport.Click += new System.EventHandler(this.toolStripMenuItem_GenerateReport_Click);
            // 
            // toolStripButton_UpdateCVAFiles
            // 
            this.toolStripButton_UpdateCVAFiles.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_refresh_SW_16;
            resources.ApplyResources(this.toolStripButton_UpdateCVAFiles, "toolStripButton_UpdateCVAFiles");
            this.toolStripButton_UpdateCVAFiles.Name = "toolStripButton_UpdateCVAFiles";
            this.toolStripButton_UpdateCVAFiles.Click += new System.EventHandler(this.toolStripButton_UpdateCVAFiles_Click);
            // 
            // toolStrip_LocalQuaraTixsTitle
            // 
            this.toolStrip_LocalQuaraTixsTitle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel_DownloadedQuaraTixs2});
            this.toolStrip_LocalQuaraTixsTitle.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            resources.ApplyResources(this.toolStrip_LocalQuaraTixsTitle, "toolStrip_LocalQuaraTixsTitle");
            this.toolStrip_LocalQuaraTixsTitle.Name = "toolStrip_LocalQuaraTixsTitle";
            this.toolStrip_LocalQuaraTixsTitle.Tag = "TitleStrip";
            // 
            // toolStripLabel_DownloadedQuaraTixs2
            // 
            this.toolStripLabel_DownloadedQuaraTixs2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripLabel_DownloadedQuaraTixs2, "toolStripLabel_DownloadedQuaraTixs2");
            this.toolStripLabel_DownloadedQuaraTixs2.Name = "toolStripLabel_DownloadedQuaraTixs2";
            // 
            // splitContainer3
            // 
            resources.ApplyResources(this.splitContainer3, "splitContainer3");
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.listView_AvailableQuaraTixs);
            this.splitContainer3.Panel1.Controls.Add(this.toolStrip_AvailableQuaraTixs);
            this.splitContainer3.Panel1.Controls.Add(this.toolStrip_AvailableQuaraTixsTitle);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.listView_InstalledQuaraTixs);
            this.splitContainer3.Panel2.Controls.Add(this.toolStrip_InstalledQuaraTixs);
            this.splitContainer3.Panel2.Controls.Add(this.toolStrip_InstalledQuaraTixsTitle);
            // 
            // listView_AvailableQuaraTixs
            // 
            this.listView_AvailableQuaraTixs.ContextMenuStrip = this.contextMenuStrip_AvailableQuaraTixs;
            resources.ApplyResources(this.listView_AvailableQuaraTixs, "listView_AvailableQuaraTixs");
            this.listView_AvailableQuaraTixs.Name = "listView_AvailableQuaraTixs";
            this.listView_AvailableQuaraTixs.UseCompatibleStateImageBehavior = false;
            this.listView_AvailableQuaraTixs.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_AvailableQuaraTixs_ColumnClick);
            this.listView_AvailableQuaraTixs.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView_AvailableQuaraTixs_ItemChecked);
            this.listView_AvailableQuaraTixs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_RemoteQuaraTixs_KeyDown);
            // 
            // contextMenuStrip_AvailableQuaraTixs
            // 
            this.contextMenuStrip_AvailableQuaraTixs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes,
            this.toolStripMenuItem_ViewAvailableQuaraTixCVAFile,
            this.toolStripMenuItem_HideAvailableQuaraTix});
            this.contextMenuStrip_AvailableQuaraTixs.Name = "contextMenuStrip_AvailableQuaraTixs";
            resources.ApplyResources(this.contextMenuStrip_AvailableQuaraTixs, "contextMenuStrip_AvailableQuaraTixs");
            this.contextMenuStrip_AvailableQuaraTixs.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_AvailableQuaraTixs_Opening);
            // 
            // toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes
            // 
            this.toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes.Name = "toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes";
            resources.ApplyResources(this.toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes, "toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes");
            this.toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes.Click += new System.EventHandler(this.toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes_Click);
            // 
            // toolStripMenuItem_ViewAvailableQuaraTixCVAFile
            // 
            this.toolStripMenuItem_ViewAvailableQuaraTixCVAFile.Name = "toolStripMenuItem_ViewAvailableQuaraTixCVAFile";
            resources.ApplyResources(this.toolStripMenuItem_ViewAvailableQuaraTixCVAFile, "toolStripMenuItem_ViewAvailableQuaraTixCVAFile");
            this.toolStripMenuItem_ViewAvailableQuaraTixCVAFile.Click += new System.EventHandler(this.toolStripMenuItem_ViewAvailableQuaraTixCVAFile_Click);
            // 
            // toolStripMenuItem_HideAvailableQuaraTix
            // 
            this.toolStripMenuItem_HideAvailableQuaraTix.Name = "toolStripMenuItem_HideAvailableQuaraTix";
            resources.ApplyResources(this.toolStripMenuItem_HideAvailableQuaraTix, "toolStripMenuItem_HideAvailableQuaraTix");
            this.toolStripMenuItem_HideAvailableQuaraTix.Click += new System.EventHandler(this.toolStripMenuItem_HideAvailableQuaraTix_Click);
            // 
            // toolStrip_AvailableQuaraTixs
            // 
            this.toolStrip_AvailableQuaraTixs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton_Install,
            this.toolStripSplitButton_Select});
            resources.ApplyResources(this.toolStrip_AvailableQuaraTixs, "toolStrip_AvailableQuaraTixs");
            this.toolStrip_AvailableQuaraTixs.Name = "toolStrip_AvailableQuaraTixs";
            // 
            // toolStripButton_Install
            // 
            this.toolStripButton_Install.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_update_SW_16;
            resources.ApplyResources(this.toolStripButton_Install, "toolStripButton_Install");
            this.toolStripButton_Install.Name = "toolStripButton_Install";
            this.toolStripButton_Install.Click += new System.EventHandler(this.toolStripButton_Install_Click);
            // 
            // toolStripSplitButton_Select
            // 
            this.toolStripSplitButton_Select.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_SelectAll,
            this.toolStripMenuItem_SelectNewerVersions,
            this.toolStripMenuItem_SelectNotInstalled,
            this.toolStripMenuItem_SelectNone});
            this.toolStripSplitButton_Select.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_edit_SW_16;
            resources.ApplyResources(this.toolStripSplitButton_Select, "toolStripSplitButton_Select");
            this.toolStripSplitButton_Select.Name = "toolStripSplitButton_Select";
            this.toolStripSplitButton_Select.EnabledChanged += new System.EventHandler(this.toolStripSplitButton_Select_EnabledChanged);
            // 
            // toolStripMenuItem_SelectAll
            // 
            this.toolStripMenuItem_SelectAll.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_normal_15_ST;
            this.toolStripMenuItem_SelectAll.Name = "toolStripMenuItem_SelectAll";
            resources.ApplyResources(this.toolStripMenuItem_SelectAll, "toolStripMenuItem_SelectAll");
            this.toolStripMenuItem_SelectAll.Click += new System.EventHandler(this.toolStripMenuItem_SelectAll_Click);
            // 
            // toolStripMenuItem_SelectNewerVersions
            // 
            this.toolStripMenuItem_SelectNewerVersions.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_normal_15_ST;
            this.toolStripMenuItem_SelectNewerVersions.Name = "toolStripMenuItem_SelectNewerVersions";
            resources.ApplyResources(this.toolStripMenuItem_SelectNewerVersions, "toolStripMenuItem_SelectNewerVersions");
            this.toolStripMenuItem_SelectNewerVersions.Click += new System.EventHandler(this.toolStripMenuItem_SelectNewerVersions_Click);
            // 
            // toolStripMenuItem_SelectNotInstalled
            // 
            this.toolStripMenuItem_SelectNotInstalled.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_normal_15_ST;
            this.toolStripMenuItem_SelectNotInstalled.Name = "toolStripMenuItem_SelectNotInstalled";
            resources.ApplyResources(this.toolStripMenuItem_SelectNotInstalled, "toolStripMenuItem_SelectNotInstalled");
            this.toolStripMenuItem_SelectNotInstalled.Click += new System.EventHandler(this.toolStripMenuItem_SelectNotInstalled_Click);
            // 
            // toolStripMenuItem_SelectNone
            // 
            this.toolStripMenuItem_SelectNone.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_notallowed_15_ST;
            this.toolStripMenuItem_SelectNone.Name = "toolStripMenuItem_SelectNone";
            resources.ApplyResources(this.toolStripMenuItem_SelectNone, "toolStripMenuItem_SelectNone");
            this.toolStripMenuItem_SelectNone.Click += new System.EventHandler(this.toolStripMenuItem_SelectNone_Click);
            // 
            // toolStrip_AvailableQuaraTixsTitle
            // 
            this.toolStrip_AvailableQuaraTixsTitle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel_AvailableQuaraTixs3});
            resources.ApplyResources(this.toolStrip_AvailableQuaraTixsTitle, "toolStrip_AvailableQuaraTixsTitle");
            this.toolStrip_AvailableQuaraTixsTitle.Name = "toolStrip_AvailableQuaraTixsTitle";
            // 
            // toolStripLabel_AvailableQuaraTixs3
            // 
            resources.ApplyResources(this.toolStripLabel_AvailableQuaraTixs3, "toolStripLabel_AvailableQuaraTixs3");
            this.toolStripLabel_AvailableQuaraTixs3.Name = "toolStripLabel_AvailableQuaraTixs3";
            // 
            // listView_InstalledQuaraTixs
            // 
            this.listView_InstalledQuaraTixs.ContextMenuStrip = this.contextMenuStrip_InstalledQuaraTixs;
            resources.ApplyResources(this.listView_InstalledQuaraTixs, "listView_InstalledQuaraTixs");
            this.listView_InstalledQuaraTixs.Name = "listView_InstalledQuaraTixs";
            this.listView_InstalledQuaraTixs.UseCompatibleStateImageBehavior = false;
            this.listView_InstalledQuaraTixs.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_InstalledQuaraTixs_ColumnClick);
            this.listView_InstalledQuaraTixs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_RemoteQuaraTixs_KeyDown);
            // 
            // contextMenuStrip_InstalledQuaraTixs
            // 
            this.contextMenuStrip_InstalledQuaraTixs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes,
            this.toolStripMenuItem_ViewInstalledQuaraTixCVA,
            this.toolStripMenuItem_UnhideInstalledQuaraTix});
            this.contextMenuStrip_InstalledQuaraTixs.Name = "contextMenuStrip_AvailableQuaraTixs";
            resources.ApplyResources(this.contextMenuStrip_InstalledQuaraTixs, "contextMenuStrip_InstalledQuaraTixs");
            this.contextMenuStrip_InstalledQuaraTixs.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_InstalledQuaraTixs_Opening);
            // 
            // toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes
            // 
            this.toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes.Name = "toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes";
            resources.ApplyResources(this.toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes, "toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes");
            this.toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes.Click += new System.EventHandler(this.toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes_Click);
            // 
            // toolStripMenuItem_ViewInstalledQuaraTixCVA
            // 
            this.toolStripMenuItem_ViewInstalledQuaraTixCVA.Name = "toolStripMenuItem_ViewInstalledQuaraTixCVA";
            resources.ApplyResources(this.toolStripMenuItem_ViewInstalledQuaraTixCVA, "toolStripMenuItem_ViewInstalledQuaraTixCVA");
            this.toolStripMenuItem_ViewInstalledQuaraTixCVA.Click += new System.EventHandler(this.toolStripMenuItem_ViewInstalledQuaraTixCVA_Click);
            // 
            // toolStripMenuItem_UnhideInstalledQuaraTix
            // 
            this.toolStripMenuItem_UnhideInstalledQuaraTix.Name = "toolStripMenuItem_UnhideInstalledQuaraTix";
            resources.ApplyResources(this.toolStripMenuItem_UnhideInstalledQuaraTix, "toolStripMenuItem_UnhideInstalledQuaraTix");
            this.toolStripMenuItem_UnhideInstalledQuaraTix.Click += new System.EventHandler(this.toolStripMenuItem_UnhideInstalledQuaraTix_Click);
            // 
            // toolStrip_InstalledQuaraTixs
            // 
            resources.ApplyResources(this.toolStrip_InstalledQuaraTixs, "toolStrip_InstalledQuaraTixs");
            this.toolStrip_InstalledQuaraTixs.Name = "toolStrip_InstalledQuaraTixs";
            // 
            // toolStrip_InstalledQuaraTixsTitle
            // 
            this.toolStrip_InstalledQuaraTixsTitle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel_InstalledQuaraTixs});
            resources.ApplyResources(this.toolStrip_InstalledQuaraTixsTitle, "toolStrip_InstalledQuaraTixsTitle");
            this.toolStrip_InstalledQuaraTixsTitle.Name = "toolStrip_InstalledQuaraTixsTitle";
            // 
            // toolStripLabel_InstalledQuaraTixs
            // 
            resources.ApplyResources(this.toolStripLabel_InstalledQuaraTixs, "toolStripLabel_InstalledQuaraTixs");
            this.toolStripLabel_InstalledQuaraTixs.Name = "toolStripLabel_InstalledQuaraTixs";
            // 
            // menuStrip_Main
            // 
            resources.ApplyResources(this.menuStrip_Main, "menuStrip_Main");
            this.menuStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_File,
            this.toolStripMenuItem_Tools,
            this.toolStripMenuItem_Help});
            this.menuStrip_Main.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.menuStrip_Main.Name = "menuStrip_Main";
            // 
            // toolStripMenuItem_File
            // 
            this.toolStripMenuItem_File.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_Open,
            this.toolStripMenuItem_Save,
            this.toolStripMenuItem_SaveAs,
            this.toolStripSeparator1,
            this.toolStripMenuItem_RecentConfigurationFiles,
            this.toolStripSeparator3,
            this.toolStripMenuItem_OpenCatalogZip,
            this.toolStripMenuItem_OpenCatalog,
            this.toolStripMenuItem_CheckForUpdate,
            this.toolStripMenuItem_CatalogInformation,
            this.toolStripSeparator2,
            this.toolStripMenuItem_Exit});
            this.toolStripMenuItem_File.Name = "toolStripMenuItem_File";
            resources.ApplyResources(this.toolStripMenuItem_File, "toolStripMenuItem_File");
            // 
            // toolStripMenuItem_Open
            // 
            this.toolStripMenuItem_Open.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_openfolder_SW_16;
            resources.ApplyResources(this.toolStripMenuItem_Open, "toolStripMenuItem_Open");
            this.toolStripMenuItem_Open.Name = "toolStripMenuItem_Open";
            this.toolStripMenuItem_Open.Click += new System.EventHandler(this.toolStripMenuItem_Open_Click);
            // 
            // toolStripMenuItem_Save
            // 
            this.toolStripMenuItem_Save.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_save_SW_16;
            resources.ApplyResources(this.toolStripMenuItem_Save, "toolStripMenuItem_Save");
            this.toolStripMenuItem_Save.Name = "toolStripMenuItem_Save";
            this.toolStripMenuItem_Save.Click += new System.EventHandler(this.toolStripMenuItem_Save_Click);
            // 
            // toolStripMenuItem_SaveAs
            // 
            this.toolStripMenuItem_SaveAs.Name = "toolStripMenuItem_SaveAs";
            resources.ApplyResources(this.toolStripMenuItem_SaveAs, "toolStripMenuItem_SaveAs");
            this.toolStripMenuItem_SaveAs.Click += new System.EventHandler(this.toolStripMenuItem_SaveAs_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripMenuItem_RecentConfigurationFiles
            // 
            this.toolStripMenuItem_RecentConfigurationFiles.Name = "toolStripMenuItem_RecentConfigurationFiles";
            resources.ApplyResources(this.toolStripMenuItem_RecentConfigurationFiles, "toolStripMenuItem_RecentConfigurationFiles");
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripMenuItem_OpenCatalogZip
            // 
            this.toolStripMenuItem_OpenCatalogZip.Name = "toolStripMenuItem_OpenCatalogZip";
            resources.ApplyResources(this.toolStripMenuItem_OpenCatalogZip, "toolStripMenuItem_OpenCatalogZip");
            this.toolStripMenuItem_OpenCatalogZip.Click += new System.EventHandler(this.toolStripMenuItem_OpenCatalogZip_Click);
            // 
            // toolStripMenuItem_OpenCatalog
            // 
            this.toolStripMenuItem_OpenCatalog.Name = "toolStripMenuItem_OpenCatalog";
            resources.ApplyResources(this.toolStripMenuItem_OpenCatalog, "toolStripMenuItem_OpenCatalog");
            this.toolStripMenuItem_OpenCatalog.Click += new System.EventHandler(this.toolStripMenuItem_OpenCatalog_Click);
            // 
            // toolStripMenuItem_CheckForUpdate
            // 
            this.toolStripMenuItem_CheckForUpdate.Name = "toolStripMenuItem_CheckForUpdate";
            resources.ApplyResources(this.toolStripMenuItem_CheckForUpdate, "toolStripMenuItem_CheckForUpdate");
            this.toolStripMenuItem_CheckForUpdate.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // toolStripMenuItem_CatalogInformation
            // 
            this.toolStripMenuItem_CatalogInformation.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_informational_15_ST;
            this.toolStripMenuItem_CatalogInformation.Name = "toolStripMenuItem_CatalogInformation";
            resources.ApplyResources(this.toolStripMenuItem_CatalogInformation, "toolStripMenuItem_CatalogInformation");
            this.toolStripMenuItem_CatalogInformation.Click += new System.EventHandler(this.toolStripMenuItem_CatalogInformation_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripMenuItem_Exit
            // 
            this.toolStripMenuItem_Exit.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_exit_SW;
            this.toolStripMenuItem_Exit.Name = "toolStripMenuItem_Exit";
            resources.ApplyResources(this.toolStripMenuItem_Exit, "toolStripMenuItem_Exit");
            this.toolStripMenuItem_Exit.Click += new System.EventHandler(this.toolStripMenuItem_Exit_Click);
            // 
            // toolStripMenuItem_Tools
            // 
            this.toolStripMenuItem_Tools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_History,
            this.toolStripMenuItem_ConfigurationOptions,
            this.toolStripMenuItem_RestoreDefaultConfiguration});
            this.toolStripMenuItem_Tools.Name = "toolStripMenuItem_Tools";
            resources.ApplyResources(this.toolStripMenuItem_Tools, "toolStripMenuItem_Tools");
            // 
            // toolStripMenuItem_History
            // 
            this.toolStripMenuItem_History.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_year_SW_16;
            resources.ApplyResources(this.toolStripMenuItem_History, "toolStripMenuItem_History");
            this.toolStripMenuItem_History.Name = "toolStripMenuItem_History";
            this.toolStripMenuItem_History.Click += new System.EventHandler(this.toolStripMenuItem_History_Click);
            // 
            // toolStripMenuItem_ConfigurationOptions
            // 
            this.toolStripMenuItem_ConfigurationOptions.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_options_SW_16;
            this.toolStripMenuItem_ConfigurationOptions.Name = "toolStripMenuItem_ConfigurationOptions";
            resources.ApplyResources(this.toolStripMenuItem_ConfigurationOptions, "toolStripMenuItem_ConfigurationOptions");
            this.toolStripMenuItem_ConfigurationOptions.Click += new System.EventHandler(this.toolStripMenuItem_ConfigurationOptions_Click);
            // 
            // toolStripMenuItem_RestoreDefaultConfiguration
            // 
            this.toolStripMenuItem_RestoreDefaultConfiguration.Name = "toolStripMenuItem_RestoreDefaultConfiguration";
            resources.ApplyResources(this.toolStripMenuItem_RestoreDefaultConfiguration, "toolStripMenuItem_RestoreDefaultConfiguration");
            this.toolStripMenuItem_RestoreDefaultConfiguration.Click += new System.EventHandler(this.restorDefaultConfigurationToolStripMenuItem_Click);
            // 
            // toolStripMenuItem_Help
            // 
            this.toolStripMenuItem_Help.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_GeneralInformationGuide,
            this.toolStripMenuItem_ContactHP,
            this.toolStripMenuItem_SupportForum,
            this.checkNewVersionToolStripMenuItem,
            this.toolStripMenuItem_About});
            this.toolStripMenuItem_Help.Name = "toolStripMenuItem_Help";
            resources.ApplyResources(this.toolStripMenuItem_Help, "toolStripMenuItem_Help");
            // 
            // toolStripMenuItem_GeneralInformationGuide
            // 
            resources.ApplyResources(this.toolStripMenuItem_GeneralInformationGuide, "toolStripMenuItem_GeneralInformationGuide");
            this.toolStripMenuItem_GeneralInformationGuide.Name = "toolStripMenuItem_GeneralInformationGuide";
            this.toolStripMenuItem_GeneralInformationGuide.Click += new System.EventHandler(this.toolStripMenuItem_GeneralInformationGuide_Click);
            // 
            // toolStripMenuItem_ContactHP
            // 
            resources.ApplyResources(this.toolStripMenuItem_ContactHP, "toolStripMenuItem_ContactHP");
            this.toolStripMenuItem_ContactHP.Name = "toolStripMenuItem_ContactHP";
            this.toolStripMenuItem_ContactHP.Click += new System.EventHandler(this.toolStripMenuItem_ContactHP_Click);
            // 
            // toolStripMenuItem_SupportForum
            // 
            this.toolStripMenuItem_SupportForum.Name = "toolStripMenuItem_SupportForum";
            resources.ApplyResources(this.toolStripMenuItem_SupportForum, "toolStripMenuItem_SupportForum");
            this.toolStripMenuItem_SupportForum.Click += new System.EventHandler(this.toolStripMenuItem_SupportForum_Click);
            // 
            // checkNewVersionToolStripMenuItem
            // 
            this.checkNewVersionToolStripMenuItem.Name = "checkNewVersionToolStripMenuItem";
            resources.ApplyResources(this.checkNewVersionToolStripMenuItem, "checkNewVersionToolStripMenuItem");
            this.checkNewVersionToolStripMenuItem.Click += new System.EventHandler(this.checkNewVersionToolStripMenuItem_Click);
            // 
            // toolStripMenuItem_About
            // 
            this.toolStripMenuItem_About.Name = "toolStripMenuItem_About";
            resources.ApplyResources(this.toolStripMenuItem_About, "toolStripMenuItem_About");
            this.toolStripMenuItem_About.Click += new System.EventHandler(this.toolStripMenuItem_About_Click);
            // 
            // toolStrip_Main
            // 
            this.toolStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton_Open,
            this.toolStripButton_Save,
            this.toolStripSeparator7,
            this.toolStripButton_History,
            this.toolStripButton_ConfigurationOptions,
            this.toolStripSeparator5,
            this.toolStripButton_Help,
            this.toolStripSeparator6,
            this.toolStripButton_UpdateMode,
            this.toolStripButton_PersonalMode,
            this.toolStripButton_EnterpriseMode,
            this.toolStripLabel_Date,
            this.toolStripButton_DriverPackMode});
            resources.ApplyResources(this.toolStrip_Main, "toolStrip_Main");
            this.toolStrip_Main.Name = "toolStrip_Main";
            // 
            // toolStripButton_Open
            // 
            this.toolStripButton_Open.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_Open.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_openfolder_SW_16;
            resources.ApplyResources(this.toolStripButton_Open, "toolStripButton_Open");
            this.toolStripButton_Open.Name = "toolStripButton_Open";
            this.toolStripButton_Open.Click += new System.EventHandler(this.toolStripButton_Open_Click);
            // 
            // toolStripButton_Save
            // 
            this.toolStripButton_Save.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_Save.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_save_SW_16;
            resources.ApplyResources(this.toolStripButton_Save, "toolStripButton_Save");
            this.toolStripButton_Save.Name = "toolStripButton_Save";
            this.toolStripButton_Save.Click += new System.EventHandler(this.toolStripButton_Save_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // toolStripButton_History
            // 
            this.toolStripButton_History.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_History.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_year_SW_16;
            resources.ApplyResources(this.toolStripButton_History, "toolStripButton_History");
            this.toolStripButton_History.Name = "toolStripButton_History";
            this.toolStripButton_History.Click += new System.EventHandler(this.toolStripButton_History_Click);
            // 
            // toolStripButton_ConfigurationOptions
            // 
            this.toolStripButton_ConfigurationOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_ConfigurationOptions.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_options_SW_16;
            resources.ApplyResources(this.toolStripButton_ConfigurationOptions, "toolStripButton_ConfigurationOptions");
            this.toolStripButton_ConfigurationOptions.Name = "toolStripButton_ConfigurationOptions";
            this.toolStripButton_ConfigurationOptions.Click += new System.EventHandler(this.toolStripButton_ConfigurationOptions_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripButton_Help
            // 
            this.toolStripButton_Help.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_Help.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_help_SW_16;
            resources.ApplyResources(this.toolStripButton_Help, "toolStripButton_Help");
            this.toolStripButton_Help.Name = "toolStripButton_Help";
            this.toolStripButton_Help.Click += new System.EventHandler(this.toolStripButton_Help_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // toolStripButton_UpdateMode
            // 
            this.toolStripButton_UpdateMode.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_catalog_SW_16;
            resources.ApplyResources(this.toolStripButton_UpdateMode, "toolStripButton_UpdateMode");
            this.toolStripButton_UpdateMode.Name = "toolStripButton_UpdateMode";
            this.toolStripButton_UpdateMode.Click += new System.EventHandler(this.toolStripButton_UpdateMode_Click);
            // 
            // toolStripButton_PersonalMode
            // 
            this.toolStripButton_PersonalMode.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_catalog_SW_16;
            resources.ApplyResources(this.toolStripButton_PersonalMode, "toolStripButton_PersonalMode");
            this.toolStripButton_PersonalMode.Name = "toolStripButton_PersonalMode";
            this.toolStripButton_PersonalMode.Click += new System.EventHandler(this.toolStripButton_PersonalMode_Click);
            // 
            // toolStripButton_EnterpriseMode
            // 
            this.toolStripButton_EnterpriseMode.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_catalog_SW_16;
            resources.ApplyResources(this.toolStripButton_EnterpriseMode, "toolStripButton_EnterpriseMode");
            this.toolStripButton_EnterpriseMode.Name = "toolStripButton_EnterpriseMode";
            this.toolStripButton_EnterpriseMode.Click += new System.EventHandler(this.toolStripButton_EnterpriseMode_Click);
            // 
            // toolStripLabel_Date
            // 
            this.toolStripLabel_Date.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLabel_Date.Name = "toolStripLabel_Date";
            resources.ApplyResources(this.toolStripLabel_Date, "toolStripLabel_Date");
            // 
            // toolStripButton_DriverPackMode
            // 
            this.toolStripButton_DriverPackMode.Image = global::SoftwareDownloadManager.Properties.Resources.HP_Icon_catalog_SW_16;
            resources.ApplyResources(this.toolStripButton_DriverPackMode, "toolStripButton_DriverPackMode");
            this.toolStripButton_DriverPackMode.Name = "toolStripButton_DriverPackMode";
            this.toolStripButton_DriverPackMode.Click += new System.EventHandler(this.toolStripButton_DriverPackMode_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1,
            this.toolStripStatusLabel2,
            this.toolStripProgressBar2});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            resources.ApplyResources(this.toolStripProgressBar1, "toolStripProgressBar1");
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            resources.ApplyResources(this.toolStripStatusLabel2, "toolStripStatusLabel2");
            // 
            // toolStripProgressBar2
            // 
            this.toolStripProgressBar2.Name = "toolStripProgressBar2";
            resources.ApplyResources(this.toolStripProgressBar2, "toolStripProgressBar2");
            // 
            // imageList_LocalQuaraTixs
            // 
            this.imageList_LocalQuaraTixs.Images.AddRange(new System.Drawing.Image[] {
            ((System.Drawing.Image)(resources.GetObject("imageList_LocalQuaraTixs.Images"))),
            ((System.Drawing.Image)(resources.GetObject("imageList_LocalQuaraTixs.Images1")))});
            this.imageList_LocalQuaraTixs.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_LocalQuaraTixs.Images.SetKeyName(0, "HP_Icon_DownloadDone_SW.png");
            this.imageList_LocalQuaraTixs.Images.SetKeyName(1, "HP_Icon_FolderDownload_SW_16.png");
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // fileSystemWatcher1
            // 
            this.fileSystemWatcher1.EnableRaisingEvents = true;
            this.fileSystemWatcher1.SynchronizingObject = this;
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // timer2
            // 
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // imageList_CommonPlatforms
            // 
            this.imageList_CommonPlatforms.Images.AddRange(new System.Drawing.Image[] {
            ((System.Drawing.Image)(resources.GetObject("imageList_CommonPlatforms.Images"))),
            ((System.Drawing.Image)(resources.GetObject("imageList_CommonPlatforms.Images1")))});
            this.imageList_CommonPlatforms.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_CommonPlatforms.Images.SetKeyName(0, "Unchecked.PNG");
            this.imageList_CommonPlatforms.Images.SetKeyName(1, "Checked.PNG");
            // 
            // BCM_Timer
            // 
            this.BCM_Timer.Enabled = true;
            this.BCM_Timer.Interval = 1000;
            this.BCM_Timer.Tick += new System.EventHandler(this.BCM_Timer_Tick);
            // 
            // formMain
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.splitContainer3);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip_Main);
            this.Controls.Add(this.menuStrip_Main);
            this.MainMenuStrip = this.menuStrip_Main;
            this.Name = "formMain";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formMain_FormClosing);
            this.Load += new System.EventHandler(this.formMain_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.formMain_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.formMain_DragEnter);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.formMain_DragOver);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.formMain_Paint);
            this.Resize += new System.EventHandler(this.formMain_Resize);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.toolStrip_Catalog.ResumeLayout(false);
            this.toolStrip_Catalog.PerformLayout();
            this.toolStrip_CatalogTitle.ResumeLayout(false);
            this.toolStrip_CatalogTitle.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.contextMenuStrip_RemoteQuaratixs.ResumeLayout(false);
            this.toolStrip_RemoteQuaraTixs.ResumeLayout(false);
            this.toolStrip_RemoteQuaraTixs.PerformLayout();
            this.toolStrip_RemoteQuaraTixsTitle.ResumeLayout(false);
            this.toolStrip_RemoteQuaraTixsTitle.PerformLayout();
            this.contextMenuStrip_LocalQuaraTixs.ResumeLayout(false);
            this.toolStrip_LocalQuaraTixs.ResumeLayout(false);
            this.toolStrip_LocalQuaraTixs.PerformLayout();
            this.toolStrip_LocalQuaraTixsTitle.ResumeLayout(false);
            this.toolStrip_LocalQuaraTixsTitle.PerformLayout();
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel1.PerformLayout();
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this.contextMenuStrip_AvailableQuaraTixs.ResumeLayout(false);
            this.toolStrip_AvailableQuaraTixs.ResumeLayout(false);
            this.toolStrip_AvailableQuaraTixs.PerformLayout();
            this.toolStrip_AvailableQuaraTixsTitle.ResumeLayout(false);
            this.toolStrip_AvailableQuaraTixsTitle.PerformLayout();
            this.contextMenuStrip_InstalledQuaraTixs.ResumeLayout(false);
            this.toolStrip_InstalledQuaraTixsTitle.ResumeLayout(false);
            this.toolStrip_InstalledQuaraTixsTitle.PerformLayout();
            this.menuStrip_Main.ResumeLayout(false);
            this.menuStrip_Main.PerformLayout();
            this.toolStrip_Main.ResumeLayout(false);
            this.toolStrip_Main.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView treeView_QuaraTixsForMyPC;
        internal IXVEVO.Libraries.TriStateTreeViewComponent.TriStateTreeView triStateTreeView_QuaraTixs;
        private System.Windows.Forms.ToolStrip toolStrip_Catalog;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_ProductCatalog;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripButton toolStripButton_Apply;
        private System.Windows.Forms.ToolStripButton toolStripButton_CancelApply;
        private System.Windows.Forms.ToolStripButton toolStripButton_ClearAll;
        private System.Windows.Forms.ToolStripButton toolStripButton_FindModel;
        private System.Windows.Forms.ToolStripButton toolStripButton_Wizard;
        private System.Windows.Forms.ToolStrip toolStrip_CatalogTitle;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_ProductCatalog2;
        private System.Windows.Forms.SplitContainer splitContainer2;
        internal System.Windows.Forms.ListView listView_RemoteQuaraTixs;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_RemoteQuaratixs;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewRemoteQuaraTixReleaseNotes;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewRemoteQuaratixCVA;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_HideRemoteQuaraTix;
        private System.Windows.Forms.ToolStrip toolStrip_RemoteQuaraTixs;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_AvailableQuaraTixs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripButton toolStripButton_ShowLatestQuaraTixs;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton_Select;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectLatest;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectCritical;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectRecommended;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectAllQuaraTixs;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SSMCompliant;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Supersede;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectNoQuaraTixs;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox_HardwareId;
        private System.Windows.Forms.ToolStripButton toolStripButton_FindHardwareId;
        private System.Windows.Forms.ToolStrip toolStrip_RemoteQuaraTixsTitle;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_AvailableQuaraTixs2;
        internal System.Windows.Forms.ListView listView_LocalQuaraTixs;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_LocalQuaraTixs;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewLocalQuaraTixReleaseNotes;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewLocalQuaraTixCVA;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_InstallManually;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_CopyQuaraTixToDirectory;
        private System.Windows.Forms.ToolStrip toolStrip_LocalQuaraTixs;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_DownloadedQuaraTixs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripButton toolStripButton_Download;
        private System.Windows.Forms.ToolStripButton toolStripButton_CancelDownload;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBox_DownloadAction;
        private System.Windows.Forms.ToolStripButton toolStripButton_OpenDownloadDirectory;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton_Explore;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_DownloadDirectory;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_UnpackDirectory;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_GenerateReport;
        private System.Windows.Forms.ToolStripButton toolStripButton_UpdateCVAFiles;
        private System.Windows.Forms.ToolStrip toolStrip_LocalQuaraTixsTitle;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_DownloadedQuaraTixs2;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.ListView listView_AvailableQuaraTixs;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_AvailableQuaraTixs;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewAvailableQuaraTixReleaseNotes;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewAvailableQuaraTixCVAFile;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_HideAvailableQuaraTix;
        private System.Windows.Forms.ToolStrip toolStrip_AvailableQuaraTixs;
        private System.Windows.Forms.ToolStripButton toolStripButton_Install;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton_Select;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectAll;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectNewerVersions;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectNotInstalled;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectNone;
        private System.Windows.Forms.ToolStrip toolStrip_AvailableQuaraTixsTitle;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_AvailableQuaraTixs3;
        private System.Windows.Forms.ListView listView_InstalledQuaraTixs;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_InstalledQuaraTixs;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewInstalledQuaraTixReleaseNotes;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewInstalledQuaraTixCVA;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_UnhideInstalledQuaraTix;
        private System.Windows.Forms.ToolStrip toolStrip_InstalledQuaraTixs;
        private System.Windows.Forms.ToolStrip toolStrip_InstalledQuaraTixsTitle;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_InstalledQuaraTixs;
        private System.Windows.Forms.MenuStrip menuStrip_Main;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_File;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Open;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Save;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_RecentConfigurationFiles;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_OpenCatalogZip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_OpenCatalog;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_CheckForUpdate;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_CatalogInformation;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Exit;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Tools;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_History;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ConfigurationOptions;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_RestoreDefaultConfiguration;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Help;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_GeneralInformationGuide;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ContactHP;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SupportForum;
        private System.Windows.Forms.ToolStripMenuItem checkNewVersionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_About;
        private System.Windows.Forms.ToolStrip toolStrip_Main;
        private System.Windows.Forms.ToolStripButton toolStripButton_Open;
        private System.Windows.Forms.ToolStripButton toolStripButton_Save;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton toolStripButton_History;
        private System.Windows.Forms.ToolStripButton toolStripButton_ConfigurationOptions;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripButton_Help;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton toolStripButton_UpdateMode;
        private System.Windows.Forms.ToolStripButton toolStripButton_PersonalMode;
        private System.Windows.Forms.ToolStripButton toolStripButton_EnterpriseMode;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_Date;
        private System.Windows.Forms.ToolStripButton toolStripButton_DriverPackMode;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar2;
        private System.Windows.Forms.ImageList imageList_LocalQuaraTixs;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.IO.FileSystemWatcher fileSystemWatcher1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.ImageList imageList_CommonPlatforms;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog_CopyQuaraTix;
        private System.ComponentModel.BackgroundWorker backgroundWorker_Analyze;
        private System.ComponentModel.BackgroundWorker backgroundWorker_Build;
        private System.ComponentModel.BackgroundWorker backgroundWorker_Compress;
        private System.Windows.Forms.Timer BCM_Timer;
    }
}
