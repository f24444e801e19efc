namespace SoftwareDownloadManager
{
    partial class FormVerify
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormVerify));
            this.toolStrip_Main = new System.Windows.Forms.ToolStrip();
            this.toolStripButton_FindServers = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_CancelFind = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_CancelVerify = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_CancelVerifyAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_VerifyAllServers = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_ClearAllServers = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_ShowReport = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItem_FullReport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_OnlyNotExist = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_OnlyFailSafe = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SummaryReport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_QuaraTixReport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_VerifyCatalog = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton_ViewStyle = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItem_ViewStyle_Details = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ViewStyle_Tiles = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ViewStyle_LargeIcons = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ViewStyle_SmallIcons = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ViewStyle_List = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButton_ScanInBackground = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel_QuaraTix = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel_TimeElapsed = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView_Servers = new System.Windows.Forms.TreeView();
            this.contextMenuStrip_Servers = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_ShowQuaraTixStatus = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_VerifyQuaraTixs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ClearQuaraTixs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_AddServer = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_EnableServer = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_DisableServer = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_RemoveServer = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_Servers = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel_Servers = new System.Windows.Forms.ToolStripLabel();
            this.listView_QuaraTixs = new System.Windows.Forms.ListView();
            this.contextMenuStrip_QuaraTixs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_VerifyQuaraTix = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ViewCvaFile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ViewReleaseNotes = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_DownloadQuaraTix = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_GetQuaraTixLocation = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_VerifyAtAllServers = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_SelectAllLikeThis = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_SelectAllUnlikeThis = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_QuaraTixs = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel_QuaraTixs = new System.Windows.Forms.ToolStripLabel();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.imageList_ListView = new System.Windows.Forms.ImageList(this.components);
            this.imageList_TreeView = new System.Windows.Forms.ImageList(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.backgroundWorker3 = new System.ComponentModel.BackgroundWorker();
            this.toolStrip_Main.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.contextMenuStrip_Servers.SuspendLayout();
            this.toolStrip_Servers.SuspendLayout();
            this.contextMenuStrip_QuaraTixs.SuspendLayout();
            this.toolStrip_QuaraTixs.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip_Main
            // 
            this.toolStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton_FindServers,
            this.toolStripButton_CancelFind,
            this.toolStripButton_CancelVerify,
            this.toolStripButton_CancelVerifyAll,
            this.toolStripSeparator1,
            this.toolStripButton_VerifyAllServers,
            this.toolStripButton_ClearAllServers,
            this.toolStripButton_ShowReport,
            this.toolStripSeparator2,
            this.toolStripButton_VerifyCatalog,
            this.toolStripSplitButton_ViewStyle,
            this.toolStripButton_ScanInBackground});
            this.toolStrip_Main.Location = new System.Drawing.Point(0, 0);
            this.toolStrip_Main.Name = "toolStrip_Main";
            this.toolStrip_Main.Size = new System.Drawing.Size(604, 25);
            this.toolStrip_Main.TabIndex = 0;
            this.toolStrip_Main.Text = "toolStrip1";
            // 
            // toolStripButton_FindServers
            // 
            this.toolStripButton_FindServers.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_FindServers.Image")));
            this.toolStripButton_FindServers.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_FindServers.Name = "toolStripButton_FindServers";
            this.toolStripButton_FindServers.Size = new System.Drawing.Size(173, 22);
            this.toolStripButton_FindServers.Text = "toolStripButton_FindServers";
            this.toolStripButton_FindServers.Click += new System.EventHandler(this.toolStripButton_FindServers_Click);
            // 
            // toolStripButton_CancelFind
            // 
            this.toolStripButton_CancelFind.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_CancelFind.Image")));
            this.toolStripButton_CancelFind.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_CancelFind.Name = "toolStripButton_CancelFind";
            this.toolStripButton_CancelFind.Size = new System.Drawing.Size(172, 22);
            this.toolStripButton_CancelFind.Text = "toolStripButton_CancelFind";
            this.toolStripButton_CancelFind.Click += new System.EventHandler(this.toolStripButton_CancelFind_Click);
            // 
            // toolStripButton_CancelVerify
            // 
            this.toolStripButton_CancelVerify.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_CancelVerify.Image")));
            this.toolStripButton_CancelVerify.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_CancelVerify.Name = "toolStripButton_CancelVerify";
            this.toolStripButton_CancelVerify.Size = new System.Drawing.Size(179, 22);
            this.toolStripButton_CancelVerify.Text = "toolStripButton_CancelVerify";
            this.toolStripButton_CancelVerify.Click += new System.EventHandler(this.toolStripButton_CancelVerify_Click);
            // 
            // toolStripButton_CancelVerifyAll
            // 
            this.toolStripButton_CancelVerifyAll.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_CancelFind.Image")));
            this.toolStripButton_CancelVerifyAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_CancelVerifyAll.Name = "toolStripButton_CancelVerifyAll";
            this.toolStripButton_CancelVerifyAll.Size = new System.Drawing.Size(193, 20);
            this.toolStripButton_CancelVerifyAll.Text = "toolStripButton_CancelVerifyAll";
            this.toolStripButton_CancelVerifyAll.Click += new System.EventHandler(this.toolStripButton_CancelVerifyAll_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton_VerifyAllServers
            // 
            this.toolStripButton_VerifyAllServers.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_VerifyAllServers.Image")));
            this.toolStripButton_VerifyAllServers.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_VerifyAllServers.Name = "toolStripButton_VerifyAllServers";
            this.toolStripButton_VerifyAllServers.Size = new System.Drawing.Size(194, 20);
            this.toolStripButton_VerifyAllServers.Text = "toolStripButton_VerifyAllServers";
            this.toolStripButton_VerifyAllServers.Click += new System.EventHandler(this.toolStripButton_VerifyAllServers_Click);
            // 
            // toolStripButton_ClearAllServers
            // 
            this.toolStripButton_ClearAllServers.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_ClearAllServers.Image")));
            this.toolStripButton_ClearAllServers.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_ClearAllServers.Name = "toolStripButton_ClearAllServers";
            this.toolStripButton_ClearAllServers.Size = new System.Drawing.Size(191, 20);
            this.toolStripButton_ClearAllServers.Text = "toolStripButton_ClearAllServers";
            this.toolStripButton_ClearAllServers.Click += new System.EventHandler(this.toolStripButton_ClearAllServers_Click);
            // 
            // toolStripButton_ShowReport
            // 
            this.toolStripButton_ShowReport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_FullReport,
            this.toolStripMenuItem_OnlyNotExist,
            this.toolStripMenuItem_OnlyFailSafe,
            this.toolStripMenuItem_SummaryReport,
            this.toolStripMenuItem_QuaraTixReport});
            this.toolStripButton_ShowReport.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_ShowReport.Image")));
            this.toolStripButton_ShowReport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_ShowReport.Name = "toolStripButton_ShowReport";
            this.toolStripButton_ShowReport.Size = new System.Drawing.Size(189, 20);
            this.toolStripButton_ShowReport.Text = "toolStripButton_ShowReport";
            // 
            // toolStripMenuItem_FullReport
            // 
            this.toolStripMenuItem_FullReport.Name = "toolStripMenuItem_FullReport";
            this.toolStripMenuItem_FullReport.Size = new System.Drawing.Size(148, 22);
            this.toolStripMenuItem_FullReport.Text = "Full";
            this.toolStripMenuItem_FullReport.Click += new System.EventHandler(this.toolStripMenuItem_FullReport_Click);
            // 
            // toolStripMenuItem_OnlyNotExist
            // 
            this.toolStripMenuItem_OnlyNotExist.Name = "toolStripMenuItem_OnlyNotExist";
            this.toolStripMenuItem_OnlyNotExist.Size = new System.Drawing.Size(148, 22);
            this.toolStripMenuItem_OnlyNotExist.Text = "Only Not Exist";
            this.toolStripMenuItem_OnlyNotExist.Click += new System.EventHandler(this.toolStripMenuItem_OnlyNotExist_Click);
            // 
            // toolStripMenuItem_OnlyFailSafe
            // 
            this.toolStripMenuItem_OnlyFailSafe.Name = "toolStripMenuItem_OnlyFailSafe";
            this.toolStripMenuItem_OnlyFailSafe.Size = new System.Drawing.Size(148, 22);
            this.toolStripMenuItem_OnlyFailSafe.Text = "Only Fail Safe";
            this.toolStripMenuItem_OnlyFailSafe.Click += new System.EventHandler(this.toolStripMenuItem_OnlyFailSafe_Click);
            // 
            // toolStripMenuItem_SummaryReport
            // 
            this.toolStripMenuItem_SummaryReport.Name = "toolStripMenuItem_SummaryReport";
            this.toolStripMenuItem_SummaryReport.Size = new System.Drawing.Size(148, 22);
            this.toolStripMenuItem_SummaryReport.Text = "Summary";
            this.toolStripMenuItem_SummaryReport.Click += new System.EventHandler(this.toolStripMenuItem_SummaryReport_Click);
            // 
            // toolStripMenuItem_QuaraTixReport
            // 
            this.toolStripMenuItem_QuaraTixReport.Name = "toolStripMenuItem_QuaraTixReport";
            this.toolStripMenuItem_QuaraTixReport.Size = new System.Drawing.Size(148, 22);
            this.toolStripMenuItem_QuaraTixReport.Text = "QuaraTix";
            this.toolStripMenuItem_QuaraTixReport.Click += new System.EventHandler(this.toolStripMenuItem_QuaraTixReport_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 6);
            // 
            // toolStripButton_VerifyCatalog
            // 
            this.toolStripButton_VerifyCatalog.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_VerifyCatalog.Image")));
            this.toolStripButton_VerifyCatalog.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_VerifyCatalog.Name = "toolStripButton_VerifyCatalog";
            this.toolStripButton_VerifyCatalog.Size = new System.Drawing.Size(184, 20);
            this.toolStripButton_VerifyCatalog.Text = "toolStripButton_VerifyCatalog";
            this.toolStripButton_VerifyCatalog.Click += new System.EventHandler(this.toolStripButton_VerifyCatalog_Click);
            // 
            // toolStripSplitButton_ViewStyle
            // 
            this.toolStripSplitButton_ViewStyle.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSplitButton_ViewStyle.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_ViewStyle_Details,
            this.toolStripMenuItem_ViewStyle_Tiles,
            this.toolStripMenuItem_ViewStyle_LargeIcons,
            this.toolStripMenuItem_ViewStyle_SmallIcons,
            this.toolStripMenuItem_ViewStyle_List});
            this.toolStripSplitButton_ViewStyle.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButton_ViewStyle.Image")));
            this.toolStripSplitButton_ViewStyle.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton_ViewStyle.Name = "toolStripSplitButton_ViewStyle";
            this.toolStripSplitButton_ViewStyle.Size = new System.Drawing.Size(198, 20);
            this.toolStripSplitButton_ViewStyle.Text = "toolStripSplitButton_ViewStyle";
            // 
            // toolStripMenuItem_ViewStyle_Details
            // 
            this.toolStripMenuItem_ViewStyle_Details.Name = "toolStripMenuItem_ViewStyle_Details";
            this.toolStripMenuItem_ViewStyle_Details.Size = new System.Drawing.Size(134, 22);
            this.toolStripMenuItem_ViewStyle_Details.Text = "Details";
            this.toolStripMenuItem_ViewStyle_Details.Click += new System.EventHandler(this.toolStripMenuItem_ViewStyle_Click);
            // 
            // toolStripMenuItem_ViewStyle_Tiles
            // 
            this.toolStripMenuItem_ViewStyle_Tiles.Name = "toolStripMenuItem_ViewStyle_Tiles";
            this.toolStripMenuItem_ViewStyle_Tiles.Size = new System.Drawing.Size(134, 22);
            this.toolStripMenuItem_ViewStyle_Tiles.Text = "Tiles";
            this.toolStripMenuItem_ViewStyle_Tiles.Click += new System.EventHandler(this.toolStripMenuItem_ViewStyle_Click);
            // 
            // toolStripMenuItem_ViewStyle_LargeIcons
            // 
            this.toolStripMenuItem_ViewStyle_LargeIcons.Name = "toolStripMenuItem_ViewStyle_LargeIcons";
            this.toolStripMenuItem_ViewStyle_LargeIcons.Size = new System.Drawing.Size(134, 22);
            this.toolStripMenuItem_ViewStyle_LargeIcons.Text = "Large Icons";
            this.toolStripMenuItem_ViewStyle_LargeIcons.Click += new System.EventHandler(this.toolStripMenuItem_ViewStyle_Click);
            // 
            // toolStripMenuItem_ViewStyle_SmallIcons
            // 
            this.toolStripMenuItem_ViewStyle_SmallIcons.Name = "toolStripMenuItem_ViewStyle_SmallIcons";
            this.toolStripMenuItem_ViewStyle_SmallIcons.Size = new System.Drawing.Size(134, 22);
            this.toolStripMenuItem_ViewStyle_SmallIcons.Text = "Small Icons";
            this.toolStripMenuItem_ViewStyle_SmallIcons.Click += new System.EventHandler(this.toolStripMenuItem_ViewStyle_Click);
            // 
            // toolStripMenuItem_ViewStyle_List
            // 
            this.toolStripMenuItem_ViewStyle_List.Name = "toolStripMenuItem_ViewStyle_List";
            this.toolStripMenuItem_ViewStyle_List.Size = new System.Drawing.Size(134, 22);
            this.toolStripMenuItem_ViewStyle_List.Text = "List";
            this.toolStripMenuItem_ViewStyle_List.Click += new System.EventHandler(this.toolStripMenuItem_ViewStyle_Click);
            // 
            // toolStripButton_ScanInBackground
            // 
            this.toolStripButton_ScanInBackground.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton_ScanInBackground.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_ScanInBackground.Image")));
            this.toolStripButton_ScanInBackground.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_ScanInBackground.Name = "toolStripButton_ScanInBackground";
            this.toolStripButton_ScanInBackground.Size = new System.Drawing.Size(212, 20);
            this.toolStripButton_ScanInBackground.Text = "toolStripButton_ScanInBackground";
            this.toolStripButton_ScanInBackground.Click += new System.EventHandler(this.toolStripButton_ScanInBackground_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel_QuaraTix,
            this.toolStripProgressBar1,
            this.toolStripStatusLabel_TimeElapsed});
            this.statusStrip1.Location = new System.Drawing.Point(0, 232);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(604, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel_QuaraTix
            // 
            this.toolStripStatusLabel_QuaraTix.Name = "toolStripStatusLabel_QuaraTix";
            this.toolStripStatusLabel_QuaraTix.Size = new System.Drawing.Size(158, 17);
            this.toolStripStatusLabel_QuaraTix.Text = "toolStripStatusLabel_QuaraTix";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            // 
            // toolStripStatusLabel_TimeElapsed
            // 
            this.toolStripStatusLabel_TimeElapsed.Name = "toolStripStatusLabel_TimeElapsed";
            this.toolStripStatusLabel_TimeElapsed.Size = new System.Drawing.Size(184, 17);
            this.toolStripStatusLabel_TimeElapsed.Text = "toolStripStatusLabel_TimeElapsed";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView_Servers);
            this.splitContainer1.Panel1.Controls.Add(this.toolStrip_Servers);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.listView_QuaraTixs);
            this.splitContainer1.Panel2.Controls.Add(this.toolStrip_QuaraTixs);
            this.splitContainer1.Size = new System.Drawing.Size(604, 207);
            this.splitContainer1.SplitterDistance = 198;
            this.splitContainer1.TabIndex = 1;
            // 
            // treeView_Servers
            // 
            this.treeView_Servers.ContextMenuStrip = this.contextMenuStrip_Servers;
            this.treeView_Servers.Location = new System.Drawing.Point(12, 28);
            this.treeView_Servers.Name = "treeView_Servers";
            this.treeView_Servers.Size = new System.Drawing.Size(121, 97);
            this.treeView_Servers.TabIndex = 2;
            this.treeView_Servers.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_Servers_AfterSelect);
            // 
            // contextMenuStrip_Servers
            // 
            this.contextMenuStrip_Servers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_ShowQuaraTixStatus,
            this.toolStripMenuItem_VerifyQuaraTixs,
            this.toolStripMenuItem_ClearQuaraTixs,
            this.toolStripMenuItem_AddServer,
            this.toolStripMenuItem_EnableServer,
            this.toolStripMenuItem_DisableServer,
            this.toolStripMenuItem_RemoveServer});
            this.contextMenuStrip_Servers.Name = "contextMenuStrip_Servers";
            this.contextMenuStrip_Servers.Size = new System.Drawing.Size(183, 158);
            // 
            // toolStripMenuItem_ShowQuaraTixStatus
            // 
            this.toolStripMenuItem_ShowQuaraTixStatus.Name = "toolStripMenuItem_ShowQuaraTixStatus";
            this.toolStripMenuItem_ShowQuaraTixStatus.Size = new System.Drawing.Size(182, 22);
            this.toolStripMenuItem_ShowQuaraTixStatus.Text = "Show QuaraTix Status";
            this.toolStripMenuItem_ShowQuaraTixStatus.Click += new System.EventHandler(this.toolStripMenuItem_ShowQuaraTixStatus_Click);
            // 
            // toolStripMenuItem_VerifyQuaraTixs
            // 
            this.toolStripMenuItem_VerifyQuaraTixs.Name = "toolStripMenuItem_VerifyQuaraTixs";
            this.toolStripMenuItem_VerifyQuaraTixs.Size = new System.Drawing.Size(182, 22);
            this.toolStripMenuItem_VerifyQuaraTixs.Text = "Verify QuaraTixs";
            this.toolStripMenuItem_VerifyQuaraTixs.Click += new System.EventHandler(this.toolStripMenuItem_VerifyQuaraTixs_Click);
            // 
            // toolStripMenuItem_ClearQuaraTixs
            // 
            this.toolStripMenuItem_ClearQuaraTixs.Name = "toolStripMenuItem_ClearQuaraTixs";
            this.toolStripMenuItem_ClearQuaraTixs.Size = new System.Drawing.Size(182, 22);
            this.toolStripMenuItem_ClearQuaraTixs.Text = "Clear QuaraTixs";
            this.toolStripMenuItem_ClearQuaraTixs.Click += new System.EventHandler(this.toolStripMenuItem_ClearQuaraTixs_Click);
            // 
            // toolStripMenuItem_AddServer
            // 
            this.toolStripMenuItem_AddServer.Name = "toolStripMenuItem_AddServer";
            this.toolStripMenuItem_AddServer.Size = new System.Drawing.Size(182, 22);
            this.toolStripMenuItem_AddServer.Text = "Add Server";
            this.toolStripMenuItem_AddServer.Click += new System.EventHandler(this.toolStripMenuItem_AddServer_Click);
            // 
            // toolStripMenuItem_EnableServer
            // 
            this.toolStripMenuItem_EnableServer.Name = "toolStripMenuItem_EnableServer";
            this.toolStripMenuItem_EnableServer.Size = new System.Drawing.Size(182, 22);
            this.toolStripMenuItem_EnableServer.Text = "Enable Server";
            this.toolStripMenuItem_EnableServer.Click += new System.EventHandler(this.toolStripMenuItem_EnableServer_Click);
            // 
            // toolStripMenuItem_DisableServer
            // 
            this.toolStripMenuItem_DisableServer.Name = "toolStripMenuItem_DisableServer";
            this.toolStripMenuItem_DisableServer.Size = new System.Drawing.Size(182, 22);
            this.toolStripMenuItem_DisableServer.Text = "Disable Server";
            this.toolStripMenuItem_DisableServer.Click += new System.EventHandler(this.toolStripMenuItem_DisableServer_Click);
            // 
            // toolStripMenuItem_RemoveServer
            // 
            this.toolStripMenuItem_RemoveServer.Name = "toolStripMenuItem_RemoveServer";
            this.toolStripMenuItem_RemoveServer.Size = new System.Drawing.Size(182, 22);
            this.toolStripMenuItem_RemoveServer.Text = "Remove Server";
            this.toolStripMenuItem_RemoveServer.Click += new System.EventHandler(this.toolStripMenuItem_RemoveServer_Click);
            // 
            // toolStrip_Servers
            // 
            this.toolStrip_Servers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel_Servers});
            this.toolStrip_Servers.Location = new System.Drawing.Point(0, 0);
            this.toolStrip_Servers.Name = "toolStrip_Servers";
            this.toolStrip_Servers.Size = new System.Drawing.Size(198, 25);
            this.toolStrip_Servers.TabIndex = 0;
            this.toolStrip_Servers.Text = "toolStrip2";
            // 
            // toolStripLabel_Servers
            // 
            this.toolStripLabel_Servers.Name = "toolStripLabel_Servers";
            this.toolStripLabel_Servers.Size = new System.Drawing.Size(122, 22);
            this.toolStripLabel_Servers.Text = "toolStripLabel_Servers";
            // 
            // listView_QuaraTixs
            // 
            this.listView_QuaraTixs.ContextMenuStrip = this.contextMenuStrip_QuaraTixs;
            this.listView_QuaraTixs.Location = new System.Drawing.Point(3, 28);
            this.listView_QuaraTixs.Name = "listView_QuaraTixs";
            this.listView_QuaraTixs.Size = new System.Drawing.Size(121, 97);
            this.listView_QuaraTixs.TabIndex = 1;
            this.listView_QuaraTixs.UseCompatibleStateImageBehavior = false;
            // 
            // contextMenuStrip_QuaraTixs
            // 
            this.contextMenuStrip_QuaraTixs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_VerifyQuaraTix,
            this.toolStripMenuItem_ViewCvaFile,
            this.toolStripMenuItem_ViewReleaseNotes,
            this.toolStripMenuItem_DownloadQuaraTix,
            this.toolStripMenuItem_GetQuaraTixLocation,
            this.toolStripMenuItem_VerifyAtAllServers,
            this.toolStripMenuItem1,
            this.toolStripMenuItem_SelectAllLikeThis,
            this.toolStripMenuItem_SelectAllUnlikeThis});
            this.contextMenuStrip_QuaraTixs.Name = "contextMenuStrip_QuaraTixs";
            this.contextMenuStrip_QuaraTixs.Size = new System.Drawing.Size(186, 186);
            // 
            // toolStripMenuItem_VerifyQuaraTix
            // 
            this.toolStripMenuItem_VerifyQuaraTix.Name = "toolStripMenuItem_VerifyQuaraTix";
            this.toolStripMenuItem_VerifyQuaraTix.Size = new System.Drawing.Size(185, 22);
            this.toolStripMenuItem_VerifyQuaraTix.Text = "Verify QuaraTix";
            this.toolStripMenuItem_VerifyQuaraTix.Click += new System.EventHandler(this.toolStripMenuItem_VerifyQuaraTix_Click);
            // 
            // toolStripMenuItem_ViewCvaFile
            // 
            this.toolStripMenuItem_ViewCvaFile.Name = "toolStripMenuItem_ViewCvaFile";
            this.toolStripMenuItem_ViewCvaFile.Size = new System.Drawing.Size(185, 22);
            this.toolStripMenuItem_ViewCvaFile.Text = "View CVA File";
            this.toolStripMenuItem_ViewCvaFile.Click += new System.EventHandler(this.toolStripMenuItem_ViewCvaFile_Click);
            // 
            // toolStripMenuItem_ViewReleaseNotes
            // 
            this.toolStripMenuItem_ViewReleaseNotes.Name = "toolStripMenuItem_ViewReleaseNotes";
            this.toolStripMenuItem_ViewReleaseNotes.Size = new System.Drawing.Size(185, 22);
            this.toolStripMenuItem_ViewReleaseNotes.Text = "View Release Notes";
            this.toolStripMenuItem_ViewReleaseNotes.Click += new System.EventHandler(this.toolStripMenuItem_ViewReleaseNotes_Click);
            // 
            // toolStripMenuItem_DownloadQuaraTix
            // 
            this.toolStripMenuItem_DownloadQuaraTix.Name = "toolStripMenuItem_DownloadQuaraTix";
            this.toolStripMenuItem_DownloadQuaraTix.Size = new System.Drawing.Size(185, 22);
            this.toolStripMenuItem_DownloadQuaraTix.Text = "Download QuaraTix";
            this.toolStripMenuItem_DownloadQuaraTix.Click += new System.EventHandler(this.toolStripMenuItem_DownloadQuaraTix_Click);
            // 
            // toolStripMenuItem_GetQuaraTixLocation
            // 
            this.toolStripMenuItem_GetQuaraTixLocation.Name = "toolStripMenuItem_GetQuaraTixLocation";
            this.toolStripMenuItem_GetQuaraTixLocation.Size = new System.Drawing.Size(185, 22);
            this.toolStripMenuItem_GetQuaraTixLocation.Text = "Get QuaraTix Location";
            this.toolStripMenuItem_GetQuaraTixLocation.Click += new System.EventHandler(this.toolStripMenuItem_GetQuaraTixLocation_Click);
            // 
            // toolStripMenuItem_VerifyAtAllServers
            // 
            this.toolStripMenuItem_VerifyAtAllServers.Name = "toolStripMenuItem_VerifyAtAllServers";
            this.toolStripMenuItem_VerifyAtAllServers.Size = new System.Drawing.Size(185, 22);
            this.toolStripMenuItem_VerifyAtAllServers.Text = "Verify at all Servers";
            this.toolStripMenuItem_VerifyAtAllServers.Click += new System.EventHandler(this.toolStripMenuItem_VerifyAtAllServers_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(182, 6);
            // 
            // toolStripMenuItem_SelectAllLikeThis
            // 
            this.toolStripMenuItem_SelectAllLikeThis.Name = "toolStripMenuItem_SelectAllLikeThis";
            this.toolStripMenuItem_SelectAllLikeThis.Size = new System.Drawing.Size(185, 22);
            this.toolStripMenuItem_SelectAllLikeThis.Text = "Select All Like This";
            this.toolStripMenuItem_SelectAllLikeThis.Click += new System.EventHandler(this.toolStripMenuItem_SelectAllLikeThis_Click);
            // 
            // toolStripMenuItem_SelectAllUnlikeThis
            // 
            this.toolStripMenuItem_SelectAllUnlikeThis.Name = "toolStripMenuItem_SelectAllUnlikeThis";
            this.toolStripMenuItem_SelectAllUnlikeThis.Size = new System.Drawing.Size(185, 22);
            this.toolStripMenuItem_SelectAllUnlikeThis.Text = "Select All Unlike This";
            this.toolStripMenuItem_SelectAllUnlikeThis.Click += new System.EventHandler(this.toolStripMenuItem_SelectAllUnlikeThis_Click);
            // 
            // toolStrip_QuaraTixs
            // 
            this.toolStrip_QuaraTixs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel_QuaraTixs});
            this.toolStrip_QuaraTixs.Location = new System.Drawing.Point(0, 0);
            this.toolStrip_QuaraTixs.Name = "toolStrip_QuaraTixs";
            this.toolStrip_QuaraTixs.Size = new System.Drawing.Size(402, 25);
            this.toolStrip_QuaraTixs.TabIndex = 0;
            this.toolStrip_QuaraTixs.Text = "toolStrip3";
            // 
            // toolStripLabel_QuaraTixs
            // 
            this.toolStripLabel_QuaraTixs.Name = "toolStripLabel_QuaraTixs";
            this.toolStripLabel_QuaraTixs.Size = new System.Drawing.Size(131, 22);
            this.toolStripLabel_QuaraTixs.Text = "toolStripLabel_QuaraTixs";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            // 
            // imageList_ListView
            // 
            this.imageList_ListView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_ListView.ImageStream")));
            this.imageList_ListView.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_ListView.Images.SetKeyName(0, "HP_Icon_help_SW_16.png");
            this.imageList_ListView.Images.SetKeyName(1, "HP_Icon_critical_15_ST.png");
            this.imageList_ListView.Images.SetKeyName(2, "HP_Icon_failsafe_15_ST.png");
            this.imageList_ListView.Images.SetKeyName(3, "HP_Icon_normal_15_ST.png");
            // 
            // imageList_TreeView
            // 
            this.imageList_TreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_TreeView.ImageStream")));
            this.imageList_TreeView.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_TreeView.Images.SetKeyName(0, "Unchecked.PNG");
            this.imageList_TreeView.Images.SetKeyName(1, "PartialCheck.PNG");
            this.imageList_TreeView.Images.SetKeyName(2, "Checked.PNG");
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // backgroundWorker2
            // 
            this.backgroundWorker2.WorkerReportsProgress = true;
            this.backgroundWorker2.WorkerSupportsCancellation = true;
            this.backgroundWorker2.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker2_DoWork);
            this.backgroundWorker2.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker2_RunWorkerCompleted);
            this.backgroundWorker2.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker2_ProgressChanged);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 23);
            // 
            // backgroundWorker3
            // 
            this.backgroundWorker3.WorkerReportsProgress = true;
            this.backgroundWorker3.WorkerSupportsCancellation = true;
            this.backgroundWorker3.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker3_DoWork);
            this.backgroundWorker3.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker3_RunWorkerCompleted);
            this.backgroundWorker3.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker3_ProgressChanged);
            // 
            // FormVerify
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(604, 254);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip_Main);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormVerify";
            this.Text = "FormVerify";
            this.Load += new System.EventHandler(this.FormVerify_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormVerify_FormClosing);
            this.toolStrip_Main.ResumeLayout(false);
            this.toolStrip_Main.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.contextMenuStrip_Servers.ResumeLayout(false);
            this.toolStrip_Servers.ResumeLayout(false);
            this.toolStrip_Servers.PerformLayout();
            this.contextMenuStrip_QuaraTixs.ResumeLayout(false);
            this.toolStrip_QuaraTixs.ResumeLayout(false);
            this.toolStrip_QuaraTixs.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip_Main;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStrip toolStrip_Servers;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_Servers;
        private System.Windows.Forms.ToolStrip toolStrip_QuaraTixs;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_QuaraTixs;
        private System.Windows.Forms.ToolStripButton toolStripButton_FindServers;
        private System.Windows.Forms.ToolStripButton toolStripButton_CancelFind;
        private System.Windows.Forms.ListView listView_QuaraTixs;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.ImageList imageList_ListView;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_QuaraTix;
        private System.Windows.Forms.TreeView treeView_Servers;
        private System.Windows.Forms.ToolStripButton toolStripButton_CancelVerify;
        private System.Windows.Forms.ImageList imageList_TreeView;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_TimeElapsed;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_Servers;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ClearQuaraTixs;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_VerifyQuaraTixs;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_RemoveServer;
        private System.ComponentModel.BackgroundWorker backgroundWorker2;
        private System.Windows.Forms.ToolStripButton toolStripButton_ClearAllServers;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton_ViewStyle;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewStyle_Details;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewStyle_Tiles;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewStyle_LargeIcons;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewStyle_SmallIcons;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewStyle_List;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_QuaraTixs;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_VerifyQuaraTix;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_VerifyAtAllServers;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_DownloadQuaraTix;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewCvaFile;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ViewReleaseNotes;
        private System.Windows.Forms.ToolStripButton toolStripButton_VerifyAllServers;
        private System.ComponentModel.BackgroundWorker backgroundWorker3;
        private System.Windows.Forms.ToolStripButton toolStripButton_CancelVerifyAll;
        private System.Windows.Forms.ToolStripSplitButton toolStripButton_ShowReport;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_FullReport;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SummaryReport;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectAllLikeThis;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectAllUnlikeThis;
        private System.Windows.Forms.ToolStripButton toolStripButton_ScanInBackground;
        private System.Windows.Forms.ToolStripButton toolStripButton_VerifyCatalog;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_OnlyNotExist;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_OnlyFailSafe;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_DisableServer;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_EnableServer;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_AddServer;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ShowQuaraTixStatus;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_GetQuaraTixLocation;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_QuaraTixReport;
    }
}
