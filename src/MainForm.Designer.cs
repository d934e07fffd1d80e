using DRAMEVAN.UI.Controls;
using Guna.UI2.WinForms;

namespace DRAMEVAN
{
    partial class MainForm
    {
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlHeaderSpacer;
        private System.Windows.Forms.Panel pnlFooterSpacer;
        private Panel pnlVerticalSpacer;
        private Button btnUser;
        private Button btnReset;
        private Button btnFetchAndSyncData;
        private FlowLayoutPanel flpStatsButtons;
        private Panel pnlTopBar;
        private Panel pnlFilter;
        private Panel pnlAddNewArticle;
        private FlowLayoutPanel flpProductionStats;
        private ProductionStatCardControl cardBoxRemainingGlobal;
        private ProductionStatCardControl cardBoxCountLocal;
        private ProductionStatCardControl cardItemPerBox;
        private ProductionStatCardControl cardItemCountLocal;
        private ProductionStatCardControl cardLiveWeight;
        private ProductionStatCardControl cardStableWeight;
        private Button btnReport;
        private Button btnRefreshPort;
        private Button btnSaveItemWeight;
        private Label lblInvalidWeightMessage;
        private Label lblBarcode;
        private Label lblScanStatus;
        private Panel pnlWeighingScaleMessages;
        private Panel pnlFooter;
        private Panel pnlCenter;
        private Panel pnlGridOperations;
        private Panel pnlStatus;
        private Panel pnlItemAverageWeight;
        private Panel pnlRefreshPort;
        private FlowLayoutPanel flpSFnsku;
        private Panel pnlFnsku;
        private Guna2ComboBox cbMarketplace;
        private SearchableComboBox cbSearchable;
        private Guna2HtmlLabel lblScanMasterCarton;
        private Guna2HtmlLabel lblProductionOrder;
        private Guna2HtmlLabel lblScanFnsku;
        private Guna2TextBox txtScanMasterCarton;
        private Guna2TextBox txtScanFnsku;
        private Guna2DataGridView dataGridView;
        private Panel pnlUserInfo;
        private Guna2TextBox txtItemAverageWeight;
        private Guna2TextBox txtWeightToleranceFactor;
        private Guna2HtmlLabel lblItemAverageWeight;
        private Guna2HtmlLabel lblWeightToleranceFactor;
        private Guna2HtmlLabel lblWeightRange;
        private Guna2HtmlLabel lblFilterMarketplace;
        private Guna2TextBox txtBarCode;
        private FlowLayoutPanel flpLiveWeight;
        public ToolTip toolTip;
        private DataGridViewCellStyle alternatingRowsStyle;
        private DataGridViewCellStyle columnHeaderStyle;
        private DataGridViewCellStyle defaultCellStyle;
        private Guna2ContextMenuStrip guna2ContextMenuStripUser;
        private ToolStripMenuItem menuItemUserName;
        private ToolStripMenuItem menuItemPcName;
        private ToolStripSeparator menuSeparator;
        private ToolStripMenuItem menuItemSettings;
        private ToolStripMenuItem menuItemLogout;
        private Guna.UI2.WinForms.Guna2CheckBox chkFbuArticle;
        private System.Windows.Forms.PictureBox pbWeighingScaleConnected;
        private System.Windows.Forms.PictureBox pbWeighingScaleDisconnected;

        private void InitializeComponent()
        {
            this.alternatingRowsStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.columnHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            pnlMain = new Panel();
            pnlHeaderSpacer = new Panel();
            pnlFooterSpacer = new Panel();
            pnlWeighingScaleMessages = new Panel();
            pnlVerticalSpacer = new Panel();
            btnUser = new Button();
            btnReset = new Button();
            btnFetchAndSyncData = new Button();
            flpStatsButtons = new FlowLayoutPanel();
            pnlTopBar = new Panel();
            pnlFilter = new Panel();
            pnlAddNewArticle = new Panel();
            flpProductionStats = new FlowLayoutPanel();
            lblItemAverageWeight = new Guna2HtmlLabel();
            lblWeightToleranceFactor = new Guna2HtmlLabel();
            lblWeightRange = new Guna2HtmlLabel();
            lblFilterMarketplace = new Guna2HtmlLabel();
            txtItemAverageWeight = new Guna2TextBox();
            txtWeightToleranceFactor = new Guna2TextBox();
            cbMarketplace = new Guna2ComboBox();
            cbSearchable = new SearchableComboBox();
            btnSaveItemWeight = new Button();
            btnRefreshPort = new Button();
            lblScanMasterCarton = new Guna2HtmlLabel();
            lblProductionOrder = new Guna2HtmlLabel();
            lblScanFnsku = new Guna2HtmlLabel();
            txtScanMasterCarton = new Guna2TextBox();
            txtScanFnsku = new Guna2TextBox();
            cardBoxRemainingGlobal = new ProductionStatCardControl();
            cardItemPerBox = new ProductionStatCardControl();
            cardItemCountLocal = new ProductionStatCardControl();
            cardBoxCountLocal = new ProductionStatCardControl();
            cardLiveWeight = new ProductionStatCardControl();
            cardStableWeight = new ProductionStatCardControl();
            btnReport = new Button();
            lblInvalidWeightMessage = new Label();
            lblBarcode = new Label();
            lblScanStatus = new Label();
            pnlFooter = new Panel();
            pnlCenter = new Panel();
            pnlGridOperations = new Panel();
            pnlStatus = new Panel();
            pnlItemAverageWeight = new Panel();
            pnlRefreshPort = new Panel();
            flpSFnsku = new FlowLayoutPanel();
            flpLiveWeight = new FlowLayoutPanel();
            pnlFnsku = new Panel();
            txtBarCode = new Guna2TextBox();
            dataGridView = new Guna2DataGridView();
            pnlUserInfo = new Panel();
            toolTip = new System.Windows.Forms.ToolTip();
            guna2ContextMenuStripUser = new Guna2ContextMenuStrip();
            menuItemUserName = new ToolStripMenuItem();
            menuItemPcName = new ToolStripMenuItem();
            menuSeparator = new ToolStripSeparator();
            menuItemSettings = new ToolStripMenuItem();
            menuItemLogout = new ToolStripMenuItem();
            chkFbuArticle = new Guna2CheckBox();
            pbWeighingScaleConnected = new PictureBox();
            pbWeighingScaleDisconnected = new PictureBox();
            pnlMain.SuspendLayout();
            pnlHeaderSpacer.SuspendLayout();
            pnlFooterSpacer.SuspendLayout();
            pnlVerticalSpacer.SuspendLayout();
            pnlTopBar.SuspendLayout();
            pnlFilter.SuspendLayout();
            pnlAddNewArticle.SuspendLayout();
            flpProductionStats.SuspendLayout();
            pnlFooter.SuspendLayout();
            pnlCenter.SuspendLayout();
            pnlGridOperations.SuspendLayout();
            flpLiveWeight.SuspendLayout();
            pnlFnsku.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView).BeginInit();
            pnlUserInfo.SuspendLayout();
            SuspendLayout();
            // 
            // alternatingRowsStyle
            // 
            this.alternatingRowsStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(245)))));
            // 
            // columnHeaderStyle
            // 
            this.columnHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.columnHeaderStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(88)))), ((int)(((byte)(255)))));
            this.columnHeaderStyle.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnHeaderStyle.ForeColor = System.Drawing.Color.White;
            this.columnHeaderStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(88)))), ((int)(((byte)(255)))));
            this.columnHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.columnHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // defaultCellStyle
            // 
            this.defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.defaultCellStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.defaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.defaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(69)))), ((int)(((byte)(94)))));
            this.defaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(231)))), ((int)(((byte)(229)))), ((int)(((byte)(255)))));
            this.defaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(69)))), ((int)(((byte)(94)))));
            // 
            // dataGridView
            // 
            this.dataGridView.AlternatingRowsDefaultCellStyle = this.alternatingRowsStyle;
            this.dataGridView.ColumnHeadersDefaultCellStyle = this.columnHeaderStyle;
            this.dataGridView.ColumnHeadersHeight = 50;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView.DefaultCellStyle = this.defaultCellStyle;
            this.dataGridView.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowTemplate.Height = 25;
            this.dataGridView.CellClick += DataGridView_CellClick;
            // 
            // dataGridView
            // 
            this.dataGridView.Dock = DockStyle.Fill;            
            this.dataGridView.ReadOnly = true;
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.EnableHeadersVisualStyles = false;
            this.dataGridView.ScrollBars = ScrollBars.Both;
            this.dataGridView.ColumnHeadersVisible = true;
            this.dataGridView.AutoGenerateColumns = false;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]
            {
                new DataGridViewTextBoxColumn(){Name="MARKET_PLACE", HeaderText="Marketplace", DataPropertyName="MARKET_PLACE"},
                new DataGridViewTextBoxColumn(){Name="ModelNo", HeaderText="Model No", DataPropertyName="ModelNo"},
                new DataGridViewTextBoxColumn(){Name="FNSKU", HeaderText="FNSKU", DataPropertyName="FNSKU"},
                new DataGridViewTextBoxColumn(){Name="SKU", HeaderText="SKU", DataPropertyName="SKU"},
                new DataGridViewTextBoxColumn(){Name="ItemsPerBox", HeaderText = "Items/Box", DataPropertyName="ItemsPerBox"},
                new DataGridViewTextBoxColumn(){Name="Title", HeaderText="Product Title", DataPropertyName="Title"},
                new DataGridViewTextBoxColumn(){Name="Colour", HeaderText="Color", DataPropertyName="Colour"},
                new DataGridViewTextBoxColumn(){Name="Size", HeaderText="Size", DataPropertyName="Size"},
                new DataGridViewTextBoxColumn(){Name="QR", HeaderText="QR Code", DataPropertyName="QR"}
            });
            // 
            // btnReport
            // 
            this.btnReport.AutoSize = true;
            this.btnReport.BackColor = System.Drawing.Color.FromArgb(60, 120, 200); // Primary Blue
            this.btnReport.Dock = DockStyle.Right;
            this.btnReport.Font = new Font("Segoe UI", 10, FontStyle.Bold);
            this.btnReport.FlatStyle = FlatStyle.Flat;
            this.btnReport.ForeColor = System.Drawing.Color.White;
            this.btnReport.Text = "Report";
            this.btnReport.UseVisualStyleBackColor = false;
            this.btnReport.Visible = false;
            this.btnReport.Cursor = Cursors.Hand;
            this.btnReport.Click += BtnReport_Click;
            // 
            // pnlVerticalSpacer
            // 
            this.pnlVerticalSpacer.Dock = DockStyle.Right;
            this.pnlVerticalSpacer.Width = 10;
            // 
            // pnlGridOperations
            // 
            this.pnlGridOperations.Dock = DockStyle.Top;
            this.pnlGridOperations.Height = 40;
            this.pnlGridOperations.Padding = new Padding(15, 5, 5, 5);
            this.pnlGridOperations.Controls.Add(btnReport);
            this.pnlGridOperations.Controls.Add(pnlVerticalSpacer);
            this.pnlGridOperations.Visible = false;
            // 
            // pnlCenter
            // 
            this.pnlCenter.BorderStyle = BorderStyle.FixedSingle;
            this.pnlCenter.Dock = DockStyle.Fill;
            this.pnlCenter.Controls.Add(dataGridView);
            this.pnlCenter.Controls.Add(pnlGridOperations);
            // 
            // pnlHeaderSpacer
            // 
            this.pnlHeaderSpacer.Dock = DockStyle.Top;
            this.pnlHeaderSpacer.Height = 5;
            // 
            // guna2ContextMenuStripUser
            // 
            this.guna2ContextMenuStripUser.ImageScalingSize = new Size(20, 20);
            this.guna2ContextMenuStripUser.BackColor = Color.White;
            this.guna2ContextMenuStripUser.RenderMode = ToolStripRenderMode.System;
            this.guna2ContextMenuStripUser.RenderStyle.SelectionBackColor = Color.LightGray; // hover color
            this.guna2ContextMenuStripUser.RenderStyle.SelectionForeColor = Color.Black;
            this.guna2ContextMenuStripUser.RenderStyle.ArrowColor = Color.Black;
            this.guna2ContextMenuStripUser.RenderStyle.BorderColor = Color.FromArgb(200, 200, 200);
            this.guna2ContextMenuStripUser.Font = new Font("Segoe UI", 10F, FontStyle.Regular);

            this.guna2ContextMenuStripUser.Items.AddRange(new ToolStripItem[]
            {
                menuItemUserName,
                menuItemPcName,
                menuSeparator,
                menuItemSettings,
                menuItemLogout
            });
            // 
            // menuItemUserName
            // 
            this.menuItemUserName.Enabled = false;
            // 
            // menuItemPcName
            // 
            this.menuItemPcName.Enabled = false;
            // 
            // menuItemSettings
            // 
            this.menuItemSettings.Text = "Settings";
            this.menuItemSettings.Click += BtnSettings_Click;
            // 
            // menuItemLogout
            // 
            this.menuItemLogout.Text = "Logout";
            this.menuItemLogout.Click += BtnLogout_Click;
            // 
            // lblFilterMarketplace
            // 
            this.lblFilterMarketplace.AutoSize = true;
            this.lblFilterMarketplace.BackColor = Color.Transparent;
            this.lblFilterMarketplace.Location = new Point(17, 15);
            this.lblFilterMarketplace.Text = "Marketplace";
            // 
            // cbMarketplace
            // 
            this.cbMarketplace.BackColor = Color.Transparent;
            this.cbMarketplace.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.cbMarketplace.DrawMode = DrawMode.OwnerDrawFixed;
            this.cbMarketplace.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbMarketplace.FocusedColor = Color.FromArgb(94, 148, 255);
            this.cbMarketplace.FocusedState.BorderColor = Color.FromArgb(94, 148, 255);
            this.cbMarketplace.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cbMarketplace.ForeColor = Color.FromArgb(68, 88, 112);
            this.cbMarketplace.ItemHeight = 30;
            this.cbMarketplace.Location = new Point(17, 35);
            this.cbMarketplace.ShadowDecoration.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.cbMarketplace.Size = new System.Drawing.Size(168, 36);
            this.cbMarketplace.SelectionChangeCommitted += CbMarketplace_SelectionChangeCommitted;
            // 
            // lblScanMasterCarton
            // 
            this.lblScanMasterCarton.BackColor = Color.Transparent;
            this.lblScanMasterCarton.Location = new Point(cbMarketplace.Right + 10, 15);
            this.lblScanMasterCarton.Size = new Size(78, 17);
            this.lblScanMasterCarton.Text = "Master Carton";
            // 
            // txtScanMasterCarton
            // 
            this.txtScanMasterCarton.Cursor = Cursors.IBeam;
            this.txtScanMasterCarton.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.txtScanMasterCarton.DefaultText = "";
            this.txtScanMasterCarton.DisabledState.BorderColor = Color.FromArgb(208, 208, 208);
            this.txtScanMasterCarton.DisabledState.FillColor = Color.FromArgb(226, 226, 226);
            this.txtScanMasterCarton.DisabledState.ForeColor = Color.FromArgb(138, 138, 138);
            this.txtScanMasterCarton.DisabledState.PlaceholderForeColor = Color.FromArgb(138, 138, 138);
            this.txtScanMasterCarton.FocusedState.BorderColor = Color.FromArgb(94, 148, 255);
            this.txtScanMasterCarton.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtScanMasterCarton.HoverState.BorderColor = Color.FromArgb(94, 148, 255);
            this.txtScanMasterCarton.Location = new Point(cbMarketplace.Right + 10, 35);
            this.txtScanMasterCarton.PlaceholderText = "Scan Carton....!";
            this.txtScanMasterCarton.SelectedText = "";
            this.txtScanMasterCarton.ShadowDecoration.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.txtScanMasterCarton.Size = new System.Drawing.Size(200, 36);
            this.txtScanMasterCarton.KeyPress += TxtScanMasterCarton_KeyPress;
            // 
            // lblScanFnsku
            // 
            this.lblScanFnsku.BackColor = Color.Transparent;
            this.lblScanFnsku.Location = new Point(txtScanMasterCarton.Right + 10, 15);
            this.lblScanFnsku.Size = new Size(39, 17);
            this.lblScanFnsku.Text = "FNSKU";
            // 
            // txtScanFnsku
            // 
            this.txtScanFnsku.Cursor = Cursors.IBeam;
            this.txtScanFnsku.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.txtScanFnsku.DefaultText = "";
            this.txtScanFnsku.DisabledState.BorderColor = Color.FromArgb(208, 208, 208);
            this.txtScanFnsku.DisabledState.FillColor = Color.FromArgb(226, 226, 226);
            this.txtScanFnsku.DisabledState.ForeColor = Color.FromArgb(138, 138, 138);
            this.txtScanFnsku.DisabledState.PlaceholderForeColor = Color.FromArgb(138, 138, 138);
            this.txtScanFnsku.FocusedState.BorderColor = Color.FromArgb(94, 148, 255);
            this.txtScanFnsku.Font = new Font("Segoe UI",9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtScanFnsku.HoverState.BorderColor = Color.FromArgb(94, 148, 255);
            this.txtScanFnsku.Location = new Point(txtScanMasterCarton.Right + 10, 35);
            this.txtScanFnsku.MaxLength = 10;
            this.txtScanFnsku.PlaceholderText = "Scan Unit.....!";
            this.txtScanFnsku.SelectedText = "";
            this.txtScanFnsku.ShadowDecoration.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.txtScanFnsku.Size = new System.Drawing.Size(200, 36);
            this.txtScanFnsku.KeyPress += TxtScanFnsku_KeyPress;
            // 
            // lblProductionOrder
            // 
            this.lblProductionOrder.AutoSize = true;
            this.lblProductionOrder.BackColor = Color.Transparent;
            this.lblProductionOrder.Location = new Point(txtScanFnsku.Right + 10, 15);
            this.lblProductionOrder.Text = "Production Order";
            // 
            // cbSearchable
            // 
            this.cbSearchable.Location = new Point(txtScanFnsku.Right + 10, 35);
            this.cbSearchable.DropDownClosed += CbSearchable_DropDownClosed;
            this.cbSearchable.SelectedIndexChanged += CbSearchable_SelectedIndexChanged;
            // 
            // btnFetchAndSyncData
            // 
            this.btnFetchAndSyncData.BackgroundImage = Resource.refresh;
            this.btnFetchAndSyncData.BackgroundImageLayout = ImageLayout.Zoom;
            this.btnFetchAndSyncData.FlatStyle = FlatStyle.Flat;
            this.btnFetchAndSyncData.FlatAppearance.BorderSize = 0;
            this.btnFetchAndSyncData.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(242, 242, 242); // Light Gray
            this.btnFetchAndSyncData.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(228, 228, 228); // Darker Gray
            this.btnFetchAndSyncData.Location = new Point(cbSearchable.Right + 10, 40);
            this.btnFetchAndSyncData.Size = new Size(27, 27);
            this.btnFetchAndSyncData.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnFetchAndSyncData.UseVisualStyleBackColor = false;
            this.btnFetchAndSyncData.Click += BtnFetchAndSyncData_Click;
            // 
            // lblItemAverageWeight
            // 
            this.lblItemAverageWeight.AutoSize = true;
            this.lblItemAverageWeight.BackColor = Color.Transparent;
            this.lblItemAverageWeight.Location = new System.Drawing.Point(17, 10);
            this.lblItemAverageWeight.Text = "Average Item Weight (Kg)";
            // 
            // txtItemAverageWeight
            // 
            this.txtItemAverageWeight.Cursor = Cursors.IBeam;
            this.txtItemAverageWeight.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.txtItemAverageWeight.DefaultText = "";
            this.txtItemAverageWeight.DisabledState.BorderColor = Color.FromArgb(208, 208, 208);
            this.txtItemAverageWeight.DisabledState.FillColor = Color.FromArgb(226, 226, 226);
            this.txtItemAverageWeight.DisabledState.ForeColor = Color.FromArgb(138, 138, 138);
            this.txtItemAverageWeight.DisabledState.PlaceholderForeColor = Color.FromArgb(138, 138, 138);
            this.txtItemAverageWeight.FocusedState.BorderColor = Color.FromArgb(94, 148, 255);
            this.txtItemAverageWeight.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtItemAverageWeight.HoverState.BorderColor = Color.FromArgb(94, 148, 255);
            this.txtItemAverageWeight.Location = new Point(lblItemAverageWeight.Left, lblItemAverageWeight.Top + lblItemAverageWeight.Height + 5);
            this.txtItemAverageWeight.SelectedText = "";
            this.txtItemAverageWeight.ShadowDecoration.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.txtItemAverageWeight.Size = new System.Drawing.Size(160, 36);
            this.txtItemAverageWeight.Text = "0";
            this.txtItemAverageWeight.KeyPress += TxtItemAverageWeight_KeyPress;
            // 
            // lblWeightToleranceFactor
            // 
            this.lblWeightToleranceFactor.AutoSize = true;
            this.lblWeightToleranceFactor.BackColor = Color.Transparent;
            this.lblWeightToleranceFactor.Location = new Point(txtItemAverageWeight.Left + (txtItemAverageWeight.Width) + 35, lblItemAverageWeight.Top);
            this.lblWeightToleranceFactor.Text = "Weight Tolerance Factor (%)";
            // 
            // txtWeightToleranceFactor
            // 
            this.txtWeightToleranceFactor.Cursor = Cursors.IBeam;
            this.txtWeightToleranceFactor.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.txtWeightToleranceFactor.DefaultText = "";
            this.txtWeightToleranceFactor.DisabledState.BorderColor = Color.FromArgb(208, 208, 208);
            this.txtWeightToleranceFactor.DisabledState.FillColor = Color.FromArgb(226, 226, 226);
            this.txtWeightToleranceFactor.DisabledState.ForeColor = Color.FromArgb(138, 138, 138);
            this.txtWeightToleranceFactor.DisabledState.PlaceholderForeColor = Color.FromArgb(138, 138, 138);
            this.txtWeightToleranceFactor.FocusedState.BorderColor = Color.FromArgb(94, 148, 255);
            this.txtWeightToleranceFactor.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtWeightToleranceFactor.HoverState.BorderColor = Color.FromArgb(94, 148, 255);
            this.txtWeightToleranceFactor.Location = new Point(lblWeightToleranceFactor.Left, lblWeightToleranceFactor.Top + lblWeightToleranceFactor.Height + 5);
            this.txtWeightToleranceFactor.SelectedText = "";
            this.txtWeightToleranceFactor.ShadowDecoration.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.txtWeightToleranceFactor.Size = new System.Drawing.Size(160, 36);
            this.txtWeightToleranceFactor.Text = "0";
            this.txtWeightToleranceFactor.KeyPress += TxtItemAverageWeight_KeyPress;
            // 
            // lblWeightRange
            // 
            this.lblWeightRange.AutoSize = true;
            this.lblWeightRange.BackColor = Color.Transparent;
            this.lblWeightRange.Location = new Point(txtWeightToleranceFactor.Left + (txtWeightToleranceFactor.Width) + 45, lblWeightToleranceFactor.Top);
            this.lblWeightRange.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            // 
            // btnSaveItemWeight
            // 
            this.btnSaveItemWeight.AutoSize = true;
            this.btnSaveItemWeight.BackColor = System.Drawing.Color.FromArgb(60, 120, 200); // Primary Blue
            this.btnSaveItemWeight.Font = new Font("Segoe UI", 10, FontStyle.Bold);
            this.btnSaveItemWeight.FlatStyle = FlatStyle.Flat;
            this.btnSaveItemWeight.ForeColor = System.Drawing.Color.White;
            this.btnSaveItemWeight.Location = new Point(txtWeightToleranceFactor.Left + (txtWeightToleranceFactor.Width) + 45, txtWeightToleranceFactor.Top + 5);
            this.btnSaveItemWeight.Text = "Save";
            this.btnSaveItemWeight.UseVisualStyleBackColor = false;
            this.btnSaveItemWeight.Cursor = Cursors.Hand;
            this.btnSaveItemWeight.Click += BtnSaveItemWeight_Click;
            // 
            // pnlItemAverageWeight
            // 
            this.pnlItemAverageWeight.Controls.Add(this.lblWeightToleranceFactor);
            this.pnlItemAverageWeight.Controls.Add(this.lblItemAverageWeight);
            this.pnlItemAverageWeight.Controls.Add(this.txtItemAverageWeight);
            this.pnlItemAverageWeight.Controls.Add(this.txtWeightToleranceFactor);
            this.pnlItemAverageWeight.Controls.Add(this.lblWeightRange);
            this.pnlItemAverageWeight.Controls.Add(this.btnSaveItemWeight);
            this.pnlItemAverageWeight.Size = new System.Drawing.Size(700, 80);
            this.pnlItemAverageWeight.Location = new System.Drawing.Point(0, this.cbMarketplace.Bottom + 10);
            this.pnlItemAverageWeight.Visible = false;
            // 
            // pnlAddNewArticle
            // 
            this.pnlAddNewArticle.BorderStyle = BorderStyle.FixedSingle;
            this.pnlAddNewArticle.Dock = DockStyle.Top;
            this.pnlAddNewArticle.Height = 100;
            this.pnlAddNewArticle.Controls.Add(lblFilterMarketplace);
            this.pnlAddNewArticle.Controls.Add(lblProductionOrder);
            this.pnlAddNewArticle.Controls.Add(lblScanMasterCarton);
            this.pnlAddNewArticle.Controls.Add(lblScanFnsku);
            this.pnlAddNewArticle.Controls.Add(this.cbMarketplace);
            this.pnlAddNewArticle.Controls.Add(this.cbSearchable);
            this.pnlAddNewArticle.Controls.Add(this.btnFetchAndSyncData);
            this.pnlAddNewArticle.Controls.Add(this.txtScanMasterCarton);
            this.pnlAddNewArticle.Controls.Add(this.txtScanFnsku);
            this.pnlAddNewArticle.Controls.Add(this.pnlItemAverageWeight);
            // 
            // btnUser
            // 
            this.btnUser.BackgroundImage = Resource.user;
            this.btnUser.BackgroundImageLayout = ImageLayout.Zoom;
            this.btnUser.FlatStyle = FlatStyle.Flat;
            this.btnUser.FlatAppearance.BorderSize = 0;
            this.btnUser.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(242, 242, 242); // Light Gray
            this.btnUser.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(228, 228, 228); // Darker Gray
            this.btnUser.Location = new Point(this.btnReset.Width + 20, 0);
            this.btnUser.Size = new Size(24, 24);
            this.btnUser.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnUser.UseVisualStyleBackColor = false;
            this.btnUser.Click += BtnUser_Click;
            // 
            // pnlUserInfo
            // 
            this.pnlUserInfo.Dock = DockStyle.Right;
            this.pnlUserInfo.Controls.Add(btnUser);
            this.pnlUserInfo.Width = 150;
            // 
            // cardBoxRemainingGlobal
            // 
            this.cardBoxRemainingGlobal.CaptionText = "Remaining Cartons";
            this.cardBoxRemainingGlobal.CountText = "0";
            // 
            // cardItemPerBox
            // 
            this.cardItemPerBox.CaptionText = "Items Per Box";
            this.cardItemPerBox.CountText = "0";
            // 
            // cardBoxCountLocal
            // 
            this.cardBoxCountLocal.CaptionText = "Box Count";
            this.cardBoxCountLocal.CountText = "0";
            // 
            // cardItemCountLocal
            // 
            this.cardItemCountLocal.CaptionText = "Item Count";
            this.cardItemCountLocal.CountText = "0";
            // 
            // btnReset
            // 
            this.btnReset.BackColor = System.Drawing.Color.FromArgb(60, 120, 200); // Primary Blue
            this.btnReset.Font = new Font("Segoe UI", 10, FontStyle.Bold);
            this.btnReset.FlatStyle = FlatStyle.Flat;
            this.btnReset.ForeColor = System.Drawing.Color.White;
            this.btnReset.Text = "Reset";
            this.btnReset.Size = new Size(90, 30);
            this.btnReset.UseVisualStyleBackColor = false;
            this.btnReset.Cursor = Cursors.Hand;
            this.btnReset.Click += BtnReset_Click;
            // 
            // chkFbuArticle
            // 
            this.chkFbuArticle.AutoSize = true;
            this.chkFbuArticle.Text = "FBU Article";
            this.chkFbuArticle.UncheckedState.BorderThickness = 1;
            this.chkFbuArticle.UncheckedState.BorderRadius = 2;
            this.chkFbuArticle.UncheckedState.BorderColor = Color.Gray;
            this.chkFbuArticle.UncheckedState.FillColor = Color.Transparent;
            this.chkFbuArticle.CheckedState.BorderThickness = 1;
            this.chkFbuArticle.CheckedState.BorderRadius = 2;
            this.chkFbuArticle.CheckedState.BorderColor = Color.Gray;
            this.chkFbuArticle.CheckedState.FillColor = Color.FromArgb(60, 120, 200); // Primary Blue
            this.chkFbuArticle.Visible = false;
            this.chkFbuArticle.CheckedChanged += ChkFbuArticle_CheckedChanged;
            // 
            // flpStatsButtons
            // 
            this.flpStatsButtons.Controls.Add(this.btnReset);
            this.flpStatsButtons.Controls.Add(this.chkFbuArticle);
            this.flpStatsButtons.FlowDirection = FlowDirection.TopDown;
            this.flpStatsButtons.Padding = new Padding(10, 5, 0, 0);
            this.flpStatsButtons.WrapContents = false;
            // 
            // flpProductionStats
            // 
            this.flpProductionStats.AutoSize = true;
            this.flpProductionStats.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flpProductionStats.Dock = DockStyle.Fill;
            this.flpProductionStats.Controls.Add(this.cardBoxRemainingGlobal);
            this.flpProductionStats.Controls.Add(this.cardItemPerBox);
            this.flpProductionStats.Controls.Add(this.cardBoxCountLocal);
            this.flpProductionStats.Controls.Add(this.cardItemCountLocal);
            this.flpProductionStats.Controls.Add(this.flpStatsButtons);
            // 
            // pnlTopBar
            // 
            this.pnlTopBar.Controls.Add(this.pnlUserInfo);
            this.pnlTopBar.Controls.Add(this.flpProductionStats);
            this.pnlTopBar.Dock = DockStyle.Top;
            this.pnlTopBar.Padding = new Padding(0, 5, 0, 0);
            // 
            // pnlFooterSpacer
            // 
            this.pnlFooterSpacer.Dock = DockStyle.Bottom;
            this.pnlFooterSpacer.Height = 5;
            //
            //cardLiveWeight
            //
            this.cardLiveWeight.CaptionText = "Live Weight";
            this.cardLiveWeight.CountText = "0.000";
            //
            //cardStableWeight
            //
            this.cardStableWeight.CaptionText = "Stable Weight";
            this.cardStableWeight.CountText = "0.000";

            // pbWeighingScaleConnected
            this.pbWeighingScaleConnected.Image = Resource.WeighingScaleConnected;
            this.pbWeighingScaleConnected.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbWeighingScaleConnected.Location = new Point(this.btnFetchAndSyncData.Right + 10, 40);
            this.pbWeighingScaleConnected.Size = new Size(80, 80);
            this.pbWeighingScaleConnected.BackColor = Color.Transparent;
            this.pbWeighingScaleConnected.Visible = false;
            this.pbWeighingScaleConnected.Margin = new Padding(30, 0, 0, 0);

            // pbWeighingScaleDisconnected
            this.pbWeighingScaleDisconnected.Image = Resource.WeighingScaleDisconnected;
            this.pbWeighingScaleDisconnected.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbWeighingScaleDisconnected.Location = new Point(this.btnFetchAndSyncData.Right + 10, 40);
            this.pbWeighingScaleDisconnected.Size = new Size(80, 80);
            this.pbWeighingScaleDisconnected.BackColor = Color.Transparent;
            this.pbWeighingScaleDisconnected.Visible = true;
            this.pbWeighingScaleDisconnected.Margin = new Padding(30, 0, 0, 0);

            //lblScanStatus
            this.lblScanStatus.Dock = DockStyle.Fill;
            this.lblScanStatus.TextAlign = ContentAlignment.TopLeft;
            this.lblScanStatus.AutoEllipsis = false;
            this.lblScanStatus.Font = new Font("Segoe UI", 30, FontStyle.Bold);
            this.lblScanStatus.Margin = new Padding(30, 0, 0, 0);
            this.pnlWeighingScaleMessages.Controls.Add(lblScanStatus);
            this.pnlWeighingScaleMessages.Margin = new Padding(10, 0, 0, 0);

            // Add to the flowLayout container just like the cards
            this.flpLiveWeight.Dock = DockStyle.Fill;
            this.flpLiveWeight.FlowDirection = FlowDirection.LeftToRight;
            this.flpLiveWeight.WrapContents = false;
            this.flpLiveWeight.Padding = new Padding(10, 5, 0, 0);
            this.flpLiveWeight.Controls.Add(this.cardLiveWeight);
            this.flpLiveWeight.Controls.Add(this.cardStableWeight);
            this.flpLiveWeight.Controls.Add(this.pbWeighingScaleConnected);
            this.flpLiveWeight.Controls.Add(this.pbWeighingScaleDisconnected);
            this.flpLiveWeight.Controls.Add(this.pnlWeighingScaleMessages);
            flpLiveWeight.Resize += (s, e) => ResizeStatusMessagePanel();
            // 
            // btnRefreshPort
            // 
            this.btnRefreshPort.AutoSize = true;
            this.btnRefreshPort.BackColor = System.Drawing.Color.FromArgb(60, 120, 200); // Primary Blue            
            this.btnRefreshPort.Font = new Font("Segoe UI", 10, FontStyle.Bold);
            this.btnRefreshPort.FlatStyle = FlatStyle.Flat;
            this.btnRefreshPort.ForeColor = System.Drawing.Color.White;
            this.btnRefreshPort.Text = "Refresh Port";
            this.btnRefreshPort.UseVisualStyleBackColor = false;
            this.btnRefreshPort.Cursor = Cursors.Hand;
            this.btnRefreshPort.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnRefreshPort.Click += BtnRefreshPort_Click;
            // 
            // pnlRefreshPort
            // 
            this.pnlRefreshPort.Dock = DockStyle.Right;
            this.pnlRefreshPort.Width = 140;
            this.pnlRefreshPort.Controls.Add(this.btnRefreshPort);
            // 
            // pnlStatus
            // 
            this.pnlStatus.Dock = DockStyle.Top;
            this.pnlStatus.Controls.Add(flpLiveWeight);
            this.pnlStatus.Controls.Add(pnlRefreshPort);
            this.pnlStatus.Height = 100;
            this.btnRefreshPort.Location = new System.Drawing.Point(
                this.pnlRefreshPort.ClientSize.Width - this.btnRefreshPort.Width - 20,
                this.pnlRefreshPort.ClientSize.Height - this.btnRefreshPort.Height - 20
            );
            //label
            this.lblBarcode.AutoSize = true;
            this.lblBarcode.Font = new Font("Segoe UI", 10, FontStyle.Regular);
            this.lblBarcode.BackColor = Color.Transparent;
            this.lblBarcode.ForeColor = SystemColors.ControlText;
            this.lblBarcode.Text = "FNSKU : ";
            this.lblBarcode.Margin = new Padding(7, 4, 5, 0);
            //txtBarcode
            this.txtBarCode.Cursor = Cursors.IBeam;
            this.txtBarCode.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.txtBarCode.DefaultText = "";
            this.txtBarCode.DisabledState.BorderColor = Color.FromArgb(208, 208, 208);
            this.txtBarCode.DisabledState.FillColor = Color.FromArgb(226, 226, 226);
            this.txtBarCode.DisabledState.ForeColor = Color.FromArgb(138, 138, 138);
            this.txtBarCode.DisabledState.PlaceholderForeColor = Color.FromArgb(138, 138, 138);
            this.txtBarCode.FocusedState.BorderColor = Color.FromArgb(94, 148, 255);
            this.txtBarCode.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtBarCode.HoverState.BorderColor = Color.FromArgb(94, 148, 255);
            this.txtBarCode.MaxLength = 10;
            this.txtBarCode.Margin = new Padding(7, 4, 5, 0);
            this.txtBarCode.PlaceholderText = "";
            this.txtBarCode.SelectedText = "";
            this.txtBarCode.ShadowDecoration.CustomizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.txtBarCode.Size = new System.Drawing.Size(200, 24);
            this.txtBarCode.KeyPress += TxtBarcode_KeyPress;
            //flp
            this.flpSFnsku.Dock = DockStyle.Fill;
            this.flpSFnsku.Controls.Add(this.lblBarcode);
            this.flpSFnsku.Controls.Add(this.txtBarCode);
            //pnl
            this.pnlFnsku.Dock = DockStyle.Top;
            this.pnlFnsku.BackColor = Color.White;
            this.pnlFnsku.Controls.Add(flpSFnsku);
            pnlFnsku.Height = 32;
            this.pnlFnsku.Padding = new Padding(5, 2, 5, 2);
            // 
            // pnlFooter
            // 
            this.pnlFooter.BorderStyle = BorderStyle.FixedSingle;
            this.pnlFooter.Dock = DockStyle.Bottom;
            this.pnlFooter.BackColor = Color.White;
            this.pnlFooter.Controls.Add(pnlStatus);
            this.pnlFooter.Controls.Add(pnlFnsku);
            this.pnlFooter.Height = 130;
            // 
	        // pnlMain
	        // 
	        this.pnlMain.Dock = DockStyle.Fill;
	        this.pnlMain.Controls.Add(this.pnlCenter);
	        this.pnlMain.Controls.Add(this.pnlHeaderSpacer);
	        this.pnlMain.Controls.Add(this.pnlAddNewArticle);
	        this.pnlMain.Controls.Add(this.pnlTopBar);
	        this.pnlMain.Controls.Add(this.pnlFooterSpacer);
	        this.pnlMain.Controls.Add(this.pnlFooter);
            this.pnlMain.Padding = new Padding(10);

            // ToolTips
            toolTip.SetToolTip(btnUser, "User Info");
            toolTip.SetToolTip(btnFetchAndSyncData, "Fetch Data");
           
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(1130, 600);
            MinimumSize = new System.Drawing.Size(1130, 600);
            Controls.Add(this.pnlMain);
            Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            WindowState = FormWindowState.Maximized;
            StartPosition = FormStartPosition.CenterScreen;
            FormClosing += MainForm_FormClosing;
            Load += MainForm_Load;
            pnlMain.ResumeLayout(false);
            pnlMain.PerformLayout();
            pnlTopBar.ResumeLayout(false);
            pnlTopBar.PerformLayout();
            pnlFilter.ResumeLayout(false);
            pnlFilter.PerformLayout();
            pnlAddNewArticle.ResumeLayout(false);
            pnlAddNewArticle.PerformLayout();
            flpProductionStats.ResumeLayout(false);
            flpProductionStats.PerformLayout();
            pnlFooter.ResumeLayout(false);
            pnlFooter.PerformLayout();
            pnlCenter.ResumeLayout(false);
            pnlCenter.PerformLayout();
            pnlGridOperations.ResumeLayout(false);
            pnlCenter.PerformLayout();
            flpLiveWeight.ResumeLayout(false);
            flpLiveWeight.PerformLayout();
            pnlFnsku.ResumeLayout(false);
            pnlFnsku.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView).EndInit();
            pnlUserInfo.ResumeLayout(false);
            pnlUserInfo.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
