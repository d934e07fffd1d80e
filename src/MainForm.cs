/*
 * Runs the main window of a scan-and-weigh packing station. The constructor builds the services
 * and chains them: scale reader to weight parser, then to both the live-weight display and the
 * stability service, and from there to the stable-weight card and the scanning service. The
 * operator picks a marketplace, scans a master carton and an article FNSKU (or clicks a grid row),
 * chooses a production order, then scans each unit into the barcode box. Each unit barcode is
 * compared with `_fnsku` and passed to the scanning service. `_skuLog` is the one article object
 * shared with ScaningService and CartonForm. Service events can come from other threads, so each
 * handler moves its work onto the UI thread before touching controls.
 */
using DRAMEVAN.Domain;
using DRAMEVAN.Helpers;
using DRAMEVAN.Services;
using DRAMEVAN.Services.DTOs;
using DRAMEVAN.Services.WeightServices;
using DRAMEVAN.SQLiteDb;
using DRAMEVAN.UI.Controls;
using Guna.UI2.WinForms;
using RJCP.IO.Ports;

namespace DRAMEVAN
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Raised after LoginService.LogoutUser when the Logout menu item is clicked; what happens
        /// next is up to the subscriber.
        /// </summary>
        public event Action? Logout;
        /// <summary>
        /// Local SQLite store, shared by the sync, SKU and scanning services and read directly by
        /// several handlers below.
        /// </summary>
        private readonly SqLiteDb _liteDb;

        private readonly WeightScaleReaderService _weightScaleReaderService;
        private readonly WeightParserService _weightParsingService;
        private readonly WeightStabilityService _weightStabilityService;
        private readonly ConfigService _configService;
        private readonly SkuService _skuService;
        private readonly LoginService _loginService;
        private readonly CartonSyncService _cartonSyncService;
        private readonly ApiClient _apiClient;
        private readonly ScaningService _scaningService;
        /// <summary>
        /// One instance for the form's whole life, never replaced. It is handed to ScaningService
        /// and CartonForm, so SetSkuLogFromRow changing its fields also changes what those objects
        /// see.
        /// </summary>
        private readonly SKULog _skuLog;

        /// <summary>
        /// The FNSKU every unit scan must match. When it is null or empty, no article is selected,
        /// and TxtBarcode_KeyPress and BtnSaveItemWeight stop early.
        /// </summary>
        private string _fnsku;
        /// <summary>
        /// Together with `_previousMarketplaceId`, this caches what PopulateProductionOrder last
        /// loaded, so it can skip reloading when neither value has changed.
        /// </summary>
        private string _previousSku;
        /// <summary>
        /// -1 never equals a marketplace Id (the placeholder is 0), so the first
        /// PopulateProductionOrder call always loads; ResetUiValues puts it back to -1.
        /// </summary>
        private int _previousMarketplaceId = -1;
        /// <summary>
        /// Set only while UpdateUIFromConfig sets the checkbox, so that
        /// ChkFbuArticle_CheckedChanged updates the layout but does not write the config back.
        /// </summary>
        private bool _isFbuCheckedByProgram = false;
        /// <summary>
        /// Created in StartBackgroundTask and stopped and disposed in MainForm_FormClosing.
        /// </summary>
        private System.Windows.Forms.Timer? _backgroundTimer;

        private readonly string _userName;

        /// <summary>
        /// Time of the last live-weight card refresh. MinValue makes the first reading always pass
        /// the 150 ms throttle in UpdateLiveWeightOnUI.
        /// </summary>
        private DateTime _lastLiveWeightUiUpdate = DateTime.MinValue;

        /// <summary>
        /// Placeholder used as the first item of both the marketplace and production-order combos.
        /// Handlers compare combo text with it to detect "nothing chosen".
        /// </summary>
        private const string ComboBoxDefaultText = "--Select--";

        /// <summary>
        /// The order matters: controls must exist before any handler can touch them, and the
        /// database is initialized before any service reads it.
        /// </summary>
        public MainForm(string userName)
        {
            InitializeComponent();

            _skuLog = new SKULog();
            _liteDb = new SqLiteDb();

            //init DB
            _liteDb.InitializeDatabase();

            _apiClient = new ApiClient();

            // The carton sync service starts right away. Its two events are handled by methods
            // that marshal onto the UI thread themselves.
            _cartonSyncService = new CartonSyncService(_liteDb, _apiClient);
            _cartonSyncService.OnTotalPackedCartonsUpdated += HandleRemainingCartonsUpdated;
            _cartonSyncService.OnCartonsLimitReached += HandleCartonLimitReached;
            _cartonSyncService.Start();

            //Load config
            _configService = new ConfigService(_apiClient);
            // Subscribed before the config is loaded, so a ConfigChanged raised while loading
            // already reaches UpdateUIFromConfig.
            _configService.ConfigChanged += UpdateUIFromConfig;
            _configService.LoadOrCreateDefaultConfig();


            // The parser and the scale reader both take the config service; the stability service
            // needs nothing.
            _weightParsingService = new WeightParserService(_configService);
            _weightStabilityService = new WeightStabilityService();
            _weightScaleReaderService = new WeightScaleReaderService(_configService);

            //Wire events
            _weightScaleReaderService.RawWeightDataReceived += _weightParsingService.ParseWeight;
            // The reader reports disconnection straight to the UI; parse failures reach the same
            // method through UpdateLiveWeightOnUI.
            _weightScaleReaderService.UpdateDisconnectedUI += SetDisconnectedUI;
            // Both subscribers get every parsed reading. The display throttles itself; the
            // stability service sees every reading.
            _weightParsingService.WeightParsed += UpdateLiveWeightOnUI;
            _weightParsingService.WeightParsed += _weightStabilityService.HandleParsedWeight;
            // A stable weight first updates the card here, and later goes to the scanning service,
            // which is subscribed further down.
            _weightStabilityService.StableWeightDetected += UpdateStableWeightOnUI;

            _skuService = new SkuService(_liteDb);
            _loginService = new LoginService();

            // Columns are predefined and bound by DataPropertyName, so the grid shows only the SKU
            // log fields named in the designer.
            dataGridView.DataSource = _skuService.GetAllSkuLogs();

            _userName = userName;
            // Gets the same `_skuLog` instance and the logged-in user name. Counts, carton
            // completion and weight verdicts come back through the events wired below.
            _scaningService = new ScaningService(_skuLog, _configService, _liteDb, _userName);
            _scaningService.OnCartonFilled += OpenCartonForm;
            _scaningService.OnItemCountChanged += UpdateItemCountLabel;
            _scaningService.OnBoxCountChanged += UpdateBoxCountLabel;
            _scaningService.OnAcceptedWeightRangeChanged += UpdateAcceptedWeightRange;
            // Subscribed after UpdateStableWeightOnUI, so for each stable weight the card is
            // updated before the scanning service handles it.
            _weightStabilityService.StableWeightDetected += _scaningService.HandleStableWeight;
            _scaningService.ScanShouldBeDisabled += DisableScanningUI;
            _scaningService.ScanShouldBeEnabled += EnableScanningUI;
            _scaningService.OnScanStatusChanged += UpdateScanStatus;
            _scaningService.OnItemWeightAccepted += HandleItemWeightAccepted;
            _scaningService.OnItemWeightRejected += HandleItemWeightRejected;


            // Leaves the marketplace combo on the placeholder and the production-order combo empty
            // until the operator acts.
            PopulateMarketPlace();

            StartBackgroundTask();

        }

        /// <summary>
        /// Helper for the lambda-based handlers. Nothing runs if the window handle is not created
        /// yet or the form is disposed. From another thread the action is queued with BeginInvoke
        /// and the caller does not wait; on the UI thread it runs at once.
        /// </summary>
        private void SafeUI(Action action)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        /// <summary>
        /// Clears and greys out the unit barcode box so no unit can be scanned while the scanning
        /// service holds scanning off.
        /// </summary>
        private void DisableScanningUI()
        {
            SafeUI(() =>
            {
                txtBarCode.Enabled = false;
                txtBarCode.Clear();
                txtBarCode.BackColor = Color.LightGray;
            });
        }

        private void EnableScanningUI()
        {
            SafeUI(() =>
            {

                txtBarCode.Enabled = true;
                txtBarCode.BackColor = Color.White;
                txtBarCode.Clear();
                // The focus target depends on the workflow stage: with no master carton assigned
                // the carton box comes first, otherwise the next unit barcode.
                if (txtScanMasterCarton.Text.Length == 0)
                {
                    // Wrapped in BeginInvoke so the focus change runs after the current message
                    // has been handled and is not lost.
                    BeginInvoke(() => txtScanMasterCarton.Focus());
                }
                else
                {
                    BeginInvoke(() => txtBarCode.Focus());
                }
            });
        }
        /// <summary>
        /// Shows a scanning-service message and picks its colour from the text alone.
        /// </summary>
        private void UpdateScanStatus(string message)
        {
            SafeUI(() =>
            {
                lblScanStatus.Text = message;

                // An exact, case-insensitive match of "Scan next item." is green. Text containing
                // "mismatch", "remove" or "pending" anywhere is red, for example "Pending carton"
                // or "REMOVE item". Everything else is blue.
                if (message.Equals("Scan next item.", StringComparison.OrdinalIgnoreCase))
                {
                    lblScanStatus.ForeColor = Color.Green;
                }
                else if (message.IndexOf("mismatch", StringComparison.OrdinalIgnoreCase) >= 0
                      || message.IndexOf("remove", StringComparison.OrdinalIgnoreCase) >= 0
                      || message.IndexOf("pending", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    lblScanStatus.ForeColor = Color.Red;
                }
                else
                {
                    lblScanStatus.ForeColor = Color.Blue;
                }
            });
        }
        /// <summary>
        /// Shows the accepted weight to three decimals, for example 0.5 as "0.500", and readies the
        /// barcode box for the next unit.
        /// </summary>
        private void HandleItemWeightAccepted(DailyLog dailyLog)
        {
            SafeUI(() =>
            {
                lblScanStatus.Text = $"Item accepted. Weight: {dailyLog.LIVE_WEIGHT:0.000} kg";
                lblScanStatus.ForeColor = Color.Green;

                txtBarCode.Clear();
                txtBarCode.Enabled = true;
                txtBarCode.BackColor = Color.White;
                txtBarCode.Focus();
            });
        }

        /// <summary>
        /// The red status line is set before the modal alert opens, so it stays visible behind and
        /// after the alert.
        /// </summary>
        private void HandleItemWeightRejected(DailyLog dailyLog)
        {
            SafeUI(() =>
            {
                lblScanStatus.Text = $"Weight mismatch. {dailyLog.LIVE_WEIGHT:0.000} kg. Remove item.";
                lblScanStatus.ForeColor = Color.Red;

                // ShowDialog blocks the UI thread until the operator dismisses the alert; `using`
                // disposes it when the lambda ends.
                using var alert = new CriticalAlertForm(
                    "WRONG WEIGHT!",
                    $"Weight: {dailyLog.LIVE_WEIGHT:0.000} kg\n\nRemove this item and send it to inspection.");

                alert.ShowDialog(this);
            });
        }

        /// <summary>
        /// Resets both weight cards to "0.000" and swaps the scale icon to disconnected. Both icons
        /// sit at the same place in the footer, so exactly one is visible.
        /// </summary>
        private void SetDisconnectedUI(string message)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(() => SetDisconnectedUI(message));
                return;
            }

            cardLiveWeight.CountText = $"0.000";
            cardStableWeight.CountText = $"0.000";
            pbWeighingScaleDisconnected.Visible = true;
            pbWeighingScaleConnected.Visible = false;
        }

        /// <summary>
        /// Shows one parsed reading. If parsing failed, the disconnected state is shown instead,
        /// and that check runs before the throttle, so failures are never dropped.
        /// </summary>
        private void UpdateLiveWeightOnUI(WeightParsingResult weightParsingResult)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(() => UpdateLiveWeightOnUI(weightParsingResult));
                return;
            }

            if (!weightParsingResult.Success)
            {
                SetDisconnectedUI(weightParsingResult.FailureMessage);
                return;
            }

            // Throttle: a reading within 150 ms of the last displayed one is dropped whole,
            // including the CartonForm forward below. Readings at 0, 100 and 200 ms show only the
            // first and the third.
            if ((DateTime.Now - _lastLiveWeightUiUpdate).TotalMilliseconds < 150)
                return;

            _lastLiveWeightUiUpdate = DateTime.Now;

            double weight = weightParsingResult.Weight;

            // Zero and negative values display as "0.000", for example -0.012. TxtBarcode_KeyPress
            // reads this card text as the current weight, so a negative reading counts as no
            // weight.
            if (weight > 0)
            {
                cardLiveWeight.CountText = weight.ToString("0.000");
            }
            else
            {
                // Explicitly show 0 when empty
                cardLiveWeight.CountText = "0.000";
            }

            pbWeighingScaleConnected.Visible = true;
            pbWeighingScaleDisconnected.Visible = false;
            // An open CartonForm is found by the name "CartonForm" among the application's open
            // forms. It gets the raw parsed weight, not the clamped display value.
            CartonForm? cartonForm = Application.OpenForms["CartonForm"] as CartonForm;
            if (cartonForm != null)
            {
                cartonForm.UpdateStableCartonWeight(weightParsingResult.Weight);
            }
        }
        /// <summary>
        /// Called with each stable weight from the stability service; it is shown to three
        /// decimals.
        /// </summary>
        private void UpdateStableWeightOnUI(decimal stableWeight)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(() => UpdateStableWeightOnUI(stableWeight));
                return;
            }

            cardStableWeight.CountText = stableWeight.ToString("0.000");
        }
        /// <summary>
        /// Only the remaining-carton count reaches the UI; the card text stays a plain integer so
        /// OpenCartonForm can int.Parse it.
        /// </summary>
        private void HandleRemainingCartonsUpdated(int totalCartonsPackedGlobally, int remainingCartons)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(() => HandleRemainingCartonsUpdated(totalCartonsPackedGlobally, remainingCartons));
                return;
            }


            cardBoxRemainingGlobal.CountText = $"{remainingCartons}";

        }
        /// <summary>
        /// Turns notifications off on whatever thread raised the event, before re-entering on the
        /// UI thread. CbSearchable_SelectedIndexChanged is where they are turned back on.
        /// </summary>
        private void HandleCartonLimitReached()
        {
            _cartonSyncService.SendNotification = false;
            if (this.InvokeRequired)
            {
                this.BeginInvoke(HandleCartonLimitReached);
                return;
            }

            System.Windows.Forms.MessageBox.Show(
                "Production Order Completed",
                "Limit Reached",
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Warning
            );
            // Deletes the completed order from the local store, keyed by the current article's
            // marketplace, its SKU and the combo text. It then removes the entry from the combo,
            // so it cannot be picked again.
            _liteDb.DeleteProductionOrder(_skuLog.MARKET_PLACE, _skuLog.SKU, cbSearchable.Text);
            this.cbSearchable.RemoveCurrentItem();

        }
        /// <summary>
        /// Adds a placeholder with Id 0 in front of the supported marketplaces. Index 0 is what
        /// ValidateUiInputs rejects, and Id 0 is what PopulateProductionOrder treats as no
        /// marketplace.
        /// </summary>
        private void PopulateMarketPlace()
        {
            var marketplace = MarketplaceConstants.SupportedMarketplaces.Prepend(new Marketplace(0, ComboBoxDefaultText)).ToList();
            cbMarketplace.DataSource = marketplace;
            cbMarketplace.DisplayMember = "Name";
            cbMarketplace.ValueMember = "Id";
            cbSearchable.ClearComboBox();
        }
        /// <summary>
        /// Handles a unit whose barcode is not the expected FNSKU. It records a daily log entry
        /// with the expected FNSKU, the displayed live weight and the scanned barcode, then blocks
        /// on an alert.
        /// </summary>
        private void HandleMismatchedFnsku(string barcode)
        {
            // Convert.ToDecimal parses the card text, which UpdateLiveWeightOnUI and
            // SetDisconnectedUI always write as a number in "0.000" form.
            _scaningService.CreateAndInsertDailyLog(_fnsku, Convert.ToDecimal(cardLiveWeight.CountText), true, false, barcode);
            var alert = new CriticalAlertForm(
                  "WRONG ARTICLE FOUND!",
                  $"Scanned: {barcode}\nExpected: {_fnsku}");
            try
            {
                alert.ShowDialog(this);
                txtBarCode.Clear();
            }
            finally
            {
                // The alert is disposed in `finally`, so it is released even if showing it throws.
                if (alert != null)
                    alert.Dispose();
            }
        }

        /// <summary>
        /// Linear search for the first row whose FNSKU and marketplace both match, ignoring case; a
        /// null cell value counts as no match. It selects and scrolls to that row, then calls the
        /// click handler directly so the article loads exactly as on a user click. With no match,
        /// nothing changes.
        /// </summary>
        private void SelectGridRow(string marketplace, string fnsku)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (!row.IsNewRow &&
                    (row.Cells["FNSKU"]?.Value?.ToString().Equals(fnsku, StringComparison.OrdinalIgnoreCase) ?? false) &&
                    (row.Cells["MARKET_PLACE"]?.Value?.ToString().Equals(marketplace, StringComparison.OrdinalIgnoreCase) ?? false))
                {
                    row.Selected = true;
                    dataGridView.CurrentCell = row.Cells[0];
                    // Scroll the row into view
                    dataGridView.FirstDisplayedScrollingRowIndex = row.Index;
                    // Call the DataGridView_CellClick event handler
                    DataGridView_CellClick(dataGridView, new DataGridViewCellEventArgs(row.Cells[0].ColumnIndex, row.Index));
                    break;
                }
            }
        }
        /// <summary>
        /// Same search as SelectGridRow, but matched on model number. The FBU path uses it because
        /// a carton lookup returns the model, not a unit FNSKU.
        /// </summary>
        private void SelectGridRowByModelNumber(string marketplace, string modelNumber)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (!row.IsNewRow &&
                    (row.Cells["ModelNo"]?.Value?.ToString().Equals(modelNumber, StringComparison.OrdinalIgnoreCase) ?? false) &&
                    (row.Cells["MARKET_PLACE"]?.Value?.ToString().Equals(marketplace, StringComparison.OrdinalIgnoreCase) ?? false))
                {
                    row.Selected = true;
                    dataGridView.CurrentCell = row.Cells[0];
                    // Scroll the row into view
                    dataGridView.FirstDisplayedScrollingRowIndex = row.Index;
                    // Call the DataGridView_CellClick event handler
                    DataGridView_CellClick(dataGridView, new DataGridViewCellEventArgs(row.Cells[0].ColumnIndex, row.Index));
                    break;
                }
            }
        }
        /// <summary>
        /// Opens the modal carton dialog when the scanning service reports a full carton; the
        /// carton weight reaches it through UpdateLiveWeightOnUI.
        /// </summary>
        private void OpenCartonForm(DailyLog dailyLog)
        {
            if (!IsHandleCreated || IsDisposed)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(() => OpenCartonForm(dailyLog));
                return;
            }

            // Gets the selected production-order text and the same scanning service, so carton
            // handling continues against the same state.
            var cartonForm = new CartonForm(dailyLog, _skuLog, _configService, cbSearchable.Text, _scaningService);
            cartonForm.OnCartonComplete += HandleCartonComplete;
            cartonForm.MaximizeBox = false;
            cartonForm.MinimizeBox = false;
            cartonForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            // Blocks until the dialog closes. The remaining count is then lowered locally so the
            // card moves before the next sync update: "5" becomes "4", and "0" stays "0".
            cartonForm.ShowDialog();
            //Update Remaining cartons label.
            int remainingCartons = int.Parse(cardBoxRemainingGlobal.CountText);
            if (remainingCartons > 0)
            {
                remainingCartons--;
                cardBoxRemainingGlobal.CountText = remainingCartons.ToString();
            }
        }
        /// <summary>
        /// When a carton completes, the article's stored QR is cleared (null), so a new master
        /// carton has to be scanned before the next one.
        /// </summary>
        private void HandleCartonComplete(string fnsku, string market_place)
        {
            UpdateQrInDb(fnsku, market_place, null);
        }

        /// <summary>
        /// Writes the QR, rebinds the whole grid and reselects the article's row. The reselection
        /// runs DataGridView_CellClick, which reloads `_skuLog` and the carton text box from the
        /// updated row.
        /// </summary>
        private void UpdateQrInDb(string fnsku, string market_place, string? qr)
        {
            _liteDb.UpdateQr(market_place, qr, fnsku);
            dataGridView.DataSource = _skuService.GetAllSkuLogs();
            SelectGridRow(market_place, fnsku);
        }

        /// <summary>
        /// Marshals to the UI thread like the other count handlers, then writes the local item
        /// count.
        /// </summary>
        private void UpdateItemCountLabel(int itemCount)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(() => UpdateItemCountLabel(itemCount));
                return;
            }

            cardItemCountLocal.CountText = itemCount.ToString();

        }
        /// <summary>
        /// Same pattern as UpdateItemCountLabel, for the local box count.
        /// </summary>
        public void UpdateBoxCountLabel(int boxCount)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(() => UpdateBoxCountLabel(boxCount));
                return;
            }

            cardBoxCountLocal.CountText = boxCount.ToString();
        }


        /// <summary>
        /// A WinForms timer ticks on the UI thread, here every 1,800,000 ms (30 minutes). It
        /// reports activity under the site ID that UpdateUIFromConfig wrote into the PC-name menu
        /// item.
        /// </summary>
        private void StartBackgroundTask()
        {
            _backgroundTimer = new System.Windows.Forms.Timer
            {
                Interval = (int)TimeSpan.FromMinutes(30).TotalMilliseconds // 30 minutes
            };
            _backgroundTimer.Tick += async (sender, e) =>
            {
                await _apiClient.UpdateClientActivityAsync(this.menuItemPcName.Text);
            };
            _backgroundTimer.Start();
        }
        /// <summary>
        /// Uses Invoke, not BeginInvoke, so a caller on another thread waits until the UI reflects
        /// the new config.
        /// </summary>
        private void UpdateUIFromConfig()
        {
            if (InvokeRequired)
            {
                Invoke(UpdateUIFromConfig); // ensures UI thread
                return;
            }

            var config = _configService.CurrentConfig;

            menuItemPcName.Text = config.SiteID;
            // Tolerance mode shows the average-weight panel, the report button and the grid
            // toolbar, and makes the header panel taller (100 to 170) so the weight panel fits
            // below the scan fields.
            if (config.EnableTolerance)
            {
                pnlItemAverageWeight.Visible = true;
                btnReport.Visible = true;
                pnlAddNewArticle.Height = 170;
                pnlGridOperations.Visible = true;
            }
            else
            {
                pnlItemAverageWeight.Visible = false;
                btnReport.Visible = false;
                pnlAddNewArticle.Height = 100;
                pnlGridOperations.Visible = false;
            }

            if (config.EnableFbuArticle)
            {
                chkFbuArticle.Visible = true;
                _isFbuCheckedByProgram = true; //So config.IsCurrentArticleFbu is never save to db from _isFbuCheckedByProgram = true
                chkFbuArticle.Checked = config.IsCurrentArticleFbu;
                _isFbuCheckedByProgram = false;
            }
            else
            {
                chkFbuArticle.Visible = false;
            }
        }
        /// <summary>
        /// The Settings menu item is visible only to the admin account; on process exit the scale
        /// reader is disposed.
        /// </summary>
        private void MainForm_Load(object? sender, EventArgs e)
        {
            SetTitle();
            menuItemUserName.Text = _userName;
            //Hide settings for nonadmins.
            menuItemSettings.Visible = IsAdmin(_userName);

            AppDomain.CurrentDomain.ProcessExit += OnProcessExit;

        }

        /// <summary>
        /// Sends today's SKUs from the local store and saves any returned orders. It then forces a
        /// combo repopulate, because the marketplace/SKU cache would otherwise skip the reload.
        /// </summary>
        private async Task SyncProductionOrders()
        {
            ProductionOrderSyncRequestDto skus = _liteDb.GetTodaySkus();
            List<ProductionOrderSyncResponseDto> orders = await _apiClient.SyncProductionOrdersAsync(skus);

            if (orders.Count > 0)
            {
                _liteDb.InsertOrUpdateProductionOrders(orders);
            }
            PopulateProductionOrder(true);
        }
        /// <summary>
        /// The whole form is disabled while syncing so no scan can run halfway through. Products
        /// sync before orders, and the finally block always re-enables the form.
        /// </summary>
        private async void BtnFetchAndSyncData_Click(object? sender, EventArgs e)
        {
            try
            {
                this.Enabled = false;
                // Sync product information
                await SyncProducts();

                // Sync production orders

                await SyncProductionOrders();


                MessageBox.Show("Products and production orders fetched successfully!");
            }
            catch (TaskCanceledException ex)
            {
                // A TaskCanceledException gets its own timeout message; any other exception shows
                // its own text. Both are logged.
                AppLogger.Error("BtnFetchAndSyncData_Click Error", ex);
                MessageBox.Show("Request timed out while fetching data.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            catch (Exception ex)
            {
                AppLogger.Error("BtnFetchAndSyncData_Click Error", ex);
                MessageBox.Show($"Error fetching products and production orders:\n{ex.Message}",
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Enabled = true;
            }
        }
        /// <summary>
        /// Sends the local marketplace/model pairs and saves the response if it is not null. The
        /// grid is rebound either way.
        /// </summary>
        private async Task SyncProducts()
        {
            var productPairs = _liteDb.GetMarketplaceModelNumberPairs();
            var productSyncResponse = await _apiClient.SyncProductsAsync(productPairs);

            if (productSyncResponse != null)
            {
                _liteDb.InsertOrUpdateProducts(productSyncResponse);
            }
            dataGridView.DataSource = _skuService.GetAllSkuLogs();
        }
        /// <summary>
        /// The title shows the installed version; if it cannot be read, the version part is empty.
        /// </summary>
        private void SetTitle()
        {
            this.Text = $"Article Verification System   (Version-{UpdateService.GetInstalledVersion()?.ToString()})";
        }

        private void OnProcessExit(object? sender, EventArgs e)
        {
            StopWeightScaleService();
        }
        /// <summary>
        /// A header click gives RowIndex -1 and is ignored.
        /// </summary>
        private void DataGridView_CellClick(object? sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;

            var row = this.dataGridView.Rows[e.RowIndex];

            //Getting the hidden row details.
            SetSkuLogFromRow(row);
            // The order matters: `_skuLog` must be filled before the UI fields, the production
            // orders and the counts read it.
            UpdateUiFieldsFromSkuLog();
            PopulateProductionOrder();
            this._scaningService.FetchCounts();
            // Focus goes to the first missing step: carton, then the average item weight when
            // tolerance is on and none is stored (zero or less), otherwise the unit barcode.
            if (txtScanMasterCarton.Text.Length == 0)
                this.BeginInvoke(() => txtScanMasterCarton.Focus());
            else if (_configService.CurrentConfig.EnableTolerance && _scaningService.AcceptedWeightRange.ItemWeight <= 0)
                this.BeginInvoke(() => txtItemAverageWeight.Focus());
            else
                this.BeginInvoke(() => txtBarCode.Focus());
        }

        private void UpdateUiFieldsFromSkuLog()
        {
            txtScanMasterCarton.Text = _skuLog.QR;
            // `_fnsku` is set only here, at the same moment as the FNSKU text box, and VerifyFnsku
            // refreshes it from `_skuLog` afterwards.
            txtScanFnsku.Text = _fnsku = _skuLog.FNSKU;
            cbMarketplace.Text = _skuLog.MARKET_PLACE;
            cardItemPerBox.CountText = _skuLog.ItemsPerBox.ToString();
            // Locks the marketplace to the selected article's marketplace; only ResetUiValues
            // unlocks it.
            cbMarketplace.Enabled = false;
            txtBarCode.Clear();

        }

        /// <summary>
        /// Copies every grid column into the shared `_skuLog`. A null cell becomes an empty string,
        /// and Convert.ToInt16 turns a null items-per-box into 0.
        /// </summary>
        private void SetSkuLogFromRow(DataGridViewRow row)
        {
            _skuLog.SKU = ColString(row, "SKU");
            _skuLog.ItemsPerBox = Convert.ToInt16(row.Cells["itemsPerBox"].Value);
            _skuLog.FNSKU = ColString(row, "FNSKU");
            _skuLog.ModelNo = ColString(row, "ModelNo");
            _skuLog.Size = ColString(row, "Size");
            _skuLog.Colour = ColString(row, "Colour");
            _skuLog.Title = ColString(row, "Title");
            _skuLog.MARKET_PLACE = ColString(row, "MARKET_PLACE");
            _skuLog.QR = ColString(row, "QR");


            static string ColString(DataGridViewRow row, string name)
                => Convert.ToString(row.Cells[name].Value) ?? "";
        }
        /// <summary>
        /// Fills both tolerance boxes from the stored values and shows the limits to three
        /// decimals, for example "Weight Range: (0.480 - 0.520) Kg".
        /// </summary>
        private void UpdateAcceptedWeightRange(decimal lowerLimit, decimal upperLimit, WeightTolerance? acceptedWeightRange)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(() => UpdateAcceptedWeightRange(lowerLimit, upperLimit, acceptedWeightRange));
                return;
            }

            txtItemAverageWeight.Text = acceptedWeightRange.ItemWeight.ToString();
            txtWeightToleranceFactor.Text = acceptedWeightRange.WeightToleranceFactor.ToString();

            lblWeightRange.Text =
                $"Weight Range: ({lowerLimit:F3} - {upperLimit:F3}) Kg";
        }

        private void BtnLogout_Click(object? sender, EventArgs e)
        {
            _loginService.LogoutUser();
            Logout?.Invoke();
        }

        /// <summary>
        /// Only Enter triggers a lookup. The form stays disabled for the whole awaited lookup so no
        /// second scan can start, and the finally block re-enables it.
        /// </summary>
        private async void TxtScanFnsku_KeyPress(object? sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != (char)Keys.Enter) return;

            this.Enabled = false;

            try
            {
                if (!ValidateUiInputsFnsku())
                    return;

                // The FNSKU is uppercased with the invariant culture before the lookup; the
                // marketplace and carton texts are passed as typed.
                FetchSkuResponseDto response = await this._skuService.GetSkuDataAsync(cbMarketplace.Text, txtScanMasterCarton.Text, txtScanFnsku.Text.ToUpperInvariant());

                switch (response.ErrorType)
                {
                    case ErrorType.None:
                        // On success the QR is saved, the grid is reloaded, the row is selected
                        // (which sets `_fnsku`) and the production orders are loaded; focus then
                        // moves to the production-order combo.
                        ProcessValidSku(response.SKULog);
                        this.BeginInvoke(() => cbSearchable.Focus());
                        break;

                    case ErrorType.ArticleNotFound:
                        MessageBox.Show(response.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        txtScanFnsku.Clear();
                        break;

                    // A carton mismatch clears both scan boxes, because neither can be trusted
                    // until the carton is scanned again.
                    case ErrorType.MasterCartonMismatch:
                        MessageBox.Show(response.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        txtScanMasterCarton.Clear();
                        txtScanFnsku.Clear();
                        this.BeginInvoke(() => txtScanMasterCarton.Focus());
                        break;

                    case ErrorType.ApiError:
                        MessageBox.Show(response.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.BeginInvoke(() => txtScanFnsku.Focus());
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Unexpected error occurred while processing FNSKU\n" + ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );

                AppLogger.Error("Unexpected error occurred while processing FNSKU\n", ex);
            }
            finally
            {
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Fills the production-order combo for the current marketplace and SKU unless both match
        /// the last load and no reload is forced.
        /// </summary>
        private void PopulateProductionOrder(bool forcePopulate = false)
        {
            if (cbMarketplace.SelectedItem is not Marketplace marketplace)
                return;

            if (marketplace.Id == _previousMarketplaceId && _skuLog.SKU == _previousSku && !forcePopulate)
                return;

            // The sync service's marketplace is updated even when the placeholder (Id 0) is
            // selected, before the early return below.
            this._cartonSyncService.MarketPlace = marketplace.Name;
            _previousMarketplaceId = marketplace.Id;
            _previousSku = _skuLog.SKU;

            if (marketplace.Id == 0)
            {
                cbSearchable.ClearComboBox();
                return;
            }
            this.Enabled = false;
            try
            {
                List<ProductionOrderDto>? productionOrderNumbers =
                    _liteDb.GetProductionOrders(
                        marketplace.Name,
                        _skuLog.SKU
                    );

                // A null result becomes an empty list, so the combo still gets the two fixed
                // entries.
                var ids = productionOrderNumbers?.Select(o => o.Id).ToList()
                          ?? new List<string>();

                // The combo always starts with the placeholder and a "No Production Order" entry.
                // Orders A and B give [--Select--, No Production Order, A, B].
                ids.Insert(0, ComboBoxDefaultText);
                ids.Insert(1, "No Production Order");
                cbSearchable.Populate(ids, null);

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error fetching production orders: " + ex.Message);
            }
            finally
            {
                this.Enabled = true;
                // Focus moves to the combo even if loading failed, so the operator can retry from
                // there.
                this.BeginInvoke(() => cbSearchable.Focus());
            }

        }

        /// <summary>
        /// SelectedIndex &lt;= 0 rejects both the placeholder (0) and no selection (-1).
        /// </summary>
        private bool ValidateUiInputs()
        {
            if (cbMarketplace.SelectedIndex <= 0)
            {
                MessageBox.Show(
                    "Please select marketplace!",
                    "Wrong marketplace",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                txtScanFnsku.Clear();
                txtScanMasterCarton.Clear();
                this.BeginInvoke(() => cbMarketplace.Focus());
                return false;
            }

            // A carton text of only whitespace counts as empty.
            if (string.IsNullOrWhiteSpace(txtScanMasterCarton.Text))
            {
                MessageBox.Show(
                    "Please provide shipping mark!",
                    "Wrong master carton",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                txtScanFnsku.Clear();
                this.BeginInvoke(() => txtScanMasterCarton.Focus());
                return false;
            }
            return true;
        }
        /// <summary>
        /// The FNSKU is trimmed and must be non-empty and made of letters or digits only; the text
        /// box already caps it at 10 characters. The marketplace and carton checks then run.
        /// </summary>
        private bool ValidateUiInputsFnsku()
        {
            var input = txtScanFnsku.Text?.Trim();

            if (string.IsNullOrWhiteSpace(input))
            {
                MessageBox.Show(
                    "Please provide FNSKU!",
                    "Invalid FNSKU",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                this.BeginInvoke(() => txtScanFnsku.Focus());
                return false;
            }

            // For example, "B0-12" fails on the hyphen, and its text is selected so the next scan
            // replaces it.
            if (!input.All(char.IsLetterOrDigit))
            {
                MessageBox.Show(
                    "FNSKU must be alphanumeric only!",
                    "Invalid FNSKU",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                this.BeginInvoke(() =>
                {
                    txtScanFnsku.Focus();
                    txtScanFnsku.SelectAll();
                });
                return false;
            }
            return this.ValidateUiInputs();
        }
        /// <summary>
        /// Saves the QR and reloads the grid through UpdateQrInDb, locks the marketplace, then
        /// loads production orders.
        /// </summary>
        private void ProcessValidSku(SKULog skuLog)
        {
            UpdateQrInDb(skuLog.FNSKU, skuLog.MARKET_PLACE, skuLog.QR);
            cbMarketplace.Enabled = false;
            PopulateProductionOrder();
        }

        /// <summary>
        /// Runs checks in a fixed order, each clearing the barcode box on failure: carton assigned,
        /// article selected, barcode present, tolerance values positive (only in tolerance mode),
        /// production order chosen, weight present unless the scale is bypassed. Only then is the
        /// barcode compared.
        /// </summary>
        private void TxtBarcode_KeyPress(object? sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != (char)Keys.Enter) return;

            // Trimmed and uppercased, so a stray space or lower case from the scanner does not
            // cause a mismatch.
            var barcode = txtBarCode.Text.Trim().ToUpper();

            if (txtScanMasterCarton.Text.Length == 0)
            {
                txtBarCode.Clear();
                MessageBox.Show("Please assign carton!");
                this.BeginInvoke(() => txtScanMasterCarton.Focus());
                return;
            }

            if (string.IsNullOrEmpty(_fnsku))
            {
                txtBarCode.Clear();
                MessageBox.Show("Please select article!");
                this.BeginInvoke(() => txtBarCode.Focus());
                return;
            }
            if (string.IsNullOrEmpty(barcode))
            {
                txtBarCode.Clear();
                MessageBox.Show("Please provide FNSKU!");
                this.BeginInvoke(() => txtBarCode.Focus());
                return;
            }

            if (_configService.CurrentConfig.EnableTolerance &&
                (!decimal.TryParse(txtItemAverageWeight.Text, out decimal value) || value <= 0))
            {
                txtBarCode.Clear();
                MessageBox.Show("Please provide average item weight!");
                this.BeginInvoke(() => txtItemAverageWeight.Focus());
                return;
            }

            if (_configService.CurrentConfig.EnableTolerance &&
                (!decimal.TryParse(txtWeightToleranceFactor.Text, out decimal val) || val <= 0))
            {
                txtBarCode.Clear();
                MessageBox.Show("Please provide weight tolerance percentage!");
                this.BeginInvoke(() => txtWeightToleranceFactor.Focus());
                return;
            }

            // "No Production Order" passes this check; only the placeholder blocks scanning.
            if (cbSearchable.Text == ComboBoxDefaultText)
            {
                txtBarCode.Clear();
                MessageBox.Show("Please select production order!");
                this.BeginInvoke(() => cbSearchable.Focus());
                return;
            }

            // The weight is read from the throttled display card, so it is the last displayed
            // reading, not necessarily the latest one parsed.
            decimal currentWeight = Convert.ToDecimal(cardLiveWeight.CountText);

            if (!_configService.CurrentConfig.ByPassWeighingScale && currentWeight <= 0)
            {
                txtBarCode.Clear();
                MessageBox.Show("Please provide weight");
                return;
            }

            // A match goes to verification; anything else is logged as a wrong article and raises
            // the alert.
            if (string.Equals(barcode, _fnsku, StringComparison.OrdinalIgnoreCase))
            {
                VerifyFnsku(currentWeight);
            }

            else
                HandleMismatchedFnsku(barcode);

        }

        /// <summary>
        /// Today's logs for the marketplace text and current FNSKU, shown in a non-modal window so
        /// scanning can go on.
        /// </summary>
        private void BtnReport_Click(object? sender, EventArgs e)
        {
            var logs = _liteDb.GetTodayDailyLogs(cbMarketplace.Text, _fnsku);

            var reportForm = new DailyReportForm(logs);
            reportForm.Show();
        }

        /// <summary>
        /// Hands the scale reader to the recovery helper, which resets the serial connection.
        /// </summary>
        private void BtnRefreshPort_Click(object? sender, EventArgs e)
        {
            SerialPortRecoveryHelper.RefreshAppAndResetCom(_weightScaleReaderService);
        }

        /// <summary>
        /// Requires a selected article and both values above zero, for example "0.5" kg and "2"
        /// percent, before the scanning service stores them.
        /// </summary>
        private void BtnSaveItemWeight_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_fnsku))
            {
                AutoClosingMessageBox.Show("Please select row", "Error");
                return;
            }

            if (!decimal.TryParse(txtItemAverageWeight.Text, out decimal value) || value <= 0)
            {
                MessageBox.Show("Please provide average item weight!");
                return;
            }

            if (!decimal.TryParse(txtWeightToleranceFactor.Text, out decimal val) || val <= 0)
            {
                MessageBox.Show("Please provide weight tolerance percentage!");
                return;
            }

            bool result = _scaningService.InsertOrUpdateWeightTolerance(value, val);
            if (result)
            {
                AutoClosingMessageBox.Show("Item weight and tolerance saved successfully.", "Success");
                this.BeginInvoke(() => txtBarCode.Focus());
            }
            else
                AutoClosingMessageBox.Show("Item weight and tolerance not saved.", "Error");
        }

        /// <summary>
        /// Shared by both tolerance text boxes. It lets through control keys such as Backspace,
        /// digits, and one '.' per box, so "1.2." rejects the second dot.
        /// </summary>
        private void TxtItemAverageWeight_KeyPress(object? sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
            {
                e.Handled = true; 
            }
            else if (e.KeyChar == '.' && (sender as Control)?.Text.Contains(".") == true)
            {
                e.Handled = true; 
            }
        }

        /// <summary>
        /// Enter confirms the carton. With FBU mode both enabled and checked, the carton drives
        /// article lookup or carton entry; otherwise the carton is checked against the current
        /// article's model number.
        /// </summary>
        private async void TxtScanMasterCarton_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != (char)Keys.Enter) return;

            if (!ValidateUiInputs())
                return;

            if (_configService.CurrentConfig.EnableFbuArticle && chkFbuArticle.Checked)
            {
                this.Enabled = false;
                await this.ProcessFbuArticle();
                this.Enabled = true;
                return;
            }

            // Synchronous check; the returned QR is what gets stored for the article below.
            var response =  _skuService.ValidateCarton(txtScanMasterCarton.Text, _skuLog.ModelNo);

            if (response.ErrorType != ErrorType.None)
            {
                MessageBox.Show(response.ErrorMessage, "Error Scanning Master Carton",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtScanMasterCarton.Clear();
                txtScanMasterCarton.Focus();
                this.Enabled = true;
                return;
            }
            // With no FNSKU yet, focus goes to the FNSKU box and the QR is not stored.
            if(string.IsNullOrWhiteSpace(txtScanFnsku.Text))
            {
                this.BeginInvoke(() => txtScanFnsku.Focus());
                return;
            }
            if(cbSearchable.Text == ComboBoxDefaultText)
            {
                this.BeginInvoke(() => cbSearchable.Focus());
            }
            else
            {
                this.BeginInvoke(() => txtBarCode.Focus());
            }
            // The QR is stored only after focus has been queued, so the queued focus runs after
            // the grid reload and row reselection.
            UpdateQrInDb(txtScanFnsku.Text, cbMarketplace.Text, response.Qr);
            dataGridView.DataSource = _skuService.GetAllSkuLogs();
        }

        /// <summary>
        /// FBU flow. Once a production order is chosen, each carton scan is checked and recorded
        /// straight away as a carton entry with the displayed weight, then the box is cleared for
        /// the next carton. Before that, the carton is used to look up its article.
        /// </summary>
        private async Task ProcessFbuArticle()
        {
            if (cbSearchable.Text != ComboBoxDefaultText)
            {
                var result = _skuService.ValidateCarton(txtScanMasterCarton.Text, _skuLog.ModelNo);

                if (result.ErrorType != ErrorType.None)
                {
                    MessageBox.Show(result.ErrorMessage, "Error Scanning Master Carton",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    txtScanMasterCarton.Clear();
                    txtScanMasterCarton.Focus();
                    this.Enabled = true;
                    return;
                }
                _scaningService.CreateCartonEntry(result.Qr, cbSearchable.Text, Convert.ToDecimal(cardLiveWeight.CountText));
                txtScanMasterCarton.Clear();
                this.BeginInvoke(() => txtScanMasterCarton.Focus());
                return;
            }

            // The FNSKU is null and the trailing flag is true here, so the lookup goes by carton
            // alone.
            var res = await _skuService.GetSkuDataAsync(cbMarketplace.Text, txtScanMasterCarton.Text, null, true);

            switch (res.ErrorType)
            {
                case ErrorType.None:
                    //Found FNSKU for the scanned carton
                    dataGridView.DataSource = _skuService.GetAllSkuLogs();
                    // Selects the article by model number, which loads it exactly as a row click
                    // does.
                    SelectGridRowByModelNumber(res.SKULog.MARKET_PLACE, res.SKULog.ModelNo);
                    cbMarketplace.Enabled = false;

                    PopulateProductionOrder();

                    this.BeginInvoke(() => cbSearchable.Focus());
                    break;

                case ErrorType.ArticleNotFound:
                    MessageBox.Show(res.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    txtScanMasterCarton.Clear();
                    break;

                case ErrorType.MasterCartonMismatch:
                    MessageBox.Show(res.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    txtScanMasterCarton.Clear();
                    this.BeginInvoke(() => txtScanMasterCarton.Focus());
                    break;

                case ErrorType.ApiError:
                    MessageBox.Show(res.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.BeginInvoke(() => txtScanMasterCarton.Focus());
                    break;
            }
        }

        /// <summary>
        /// After a marketplace is chosen, the master carton is the next expected input.
        /// </summary>
        private void CbMarketplace_SelectionChangeCommitted(object sender, EventArgs e)
        {
            this.BeginInvoke(() => txtScanMasterCarton.Focus());
        }

        /// <summary>
        /// Modal; any config change raised through the config service comes back in
        /// UpdateUIFromConfig.
        /// </summary>
        private void BtnSettings_Click(object? sender, EventArgs e)
        {
            SettingsForm settingsForm = new SettingsForm(_configService);
            settingsForm.ShowDialog(this);
        }
        /// <summary>
        /// Toggles the user menu. It opens 25 px below the button with its right edge lined up to
        /// the button's right edge.
        /// </summary>
        private void BtnUser_Click(object? sender, EventArgs e)
        {
            //user button clicked close the menu Strip.
            if (guna2ContextMenuStripUser.Visible)
            {
                guna2ContextMenuStripUser.Close();
            }
            else
            {
                guna2ContextMenuStripUser.Show(btnUser, new Point(btnUser.Width - guna2ContextMenuStripUser.Width, 25));
            }

        }

        private void BtnReset_Click(object? sender, EventArgs e)
        {
            ResetUiValues();
        }

        /// <summary>
        /// Clears service state, counters, inputs and both combos, and unlocks the marketplace.
        /// Setting `_previousMarketplaceId` to -1 forces the next PopulateProductionOrder to
        /// reload.
        /// </summary>
        private void ResetUiValues()
        {
            _skuLog?.ResetFields();
            _scaningService?.ResetFields();
            _cartonSyncService?.ResetFields();
            cardBoxRemainingGlobal.CountText = "0";
            cardItemPerBox.CountText = "0";
            cardBoxCountLocal.CountText = "0";
            cardItemCountLocal.CountText = "0";
            cbMarketplace.Text = string.Empty;
            cbMarketplace.Enabled = true;
            cbMarketplace.SelectedIndex = 0;
            txtScanMasterCarton.Clear();
            txtScanFnsku.Clear();
            txtBarCode.Clear();

            txtItemAverageWeight.Text = "0";
            txtWeightToleranceFactor.Text = "0";
            lblWeightRange.Text = string.Empty;
            cbSearchable.ClearComboBox();
            _fnsku = string.Empty;
            _previousMarketplaceId = -1;
        }

        /// <summary>
        /// Choosing a production order gives the sync service the order, SKU, marketplace and
        /// ordered-box total. It also turns notifications back on after HandleCartonLimitReached
        /// switched them off.
        /// </summary>
        private void CbSearchable_SelectedIndexChanged(string text)
        {
            _cartonSyncService.PoId = text;
            _cartonSyncService.Sku = _skuLog.SKU;
            _cartonSyncService.SendNotification = true;
            _cartonSyncService.MarketPlace = _skuLog.MARKET_PLACE;
            _cartonSyncService.TotalOrderedBoxes = _liteDb.GetBoxes(_skuLog.MARKET_PLACE, _skuLog.SKU, text);
        }

        /// <summary>
        /// After a production order is picked, unit scanning is the next step.
        /// </summary>
        private void CbSearchable_DropDownClosed()
        {
            this.BeginInvoke(() => txtBarCode.Focus());
        }

        /// <summary>
        /// Releases the scale port, the activity timer and the sync service when the window closes.
        /// </summary>
        private void MainForm_FormClosing(object? sender, FormClosingEventArgs e)
        {
            StopWeightScaleService();
            _backgroundTimer?.Stop();
            _backgroundTimer?.Dispose();
            _backgroundTimer = null;
            _cartonSyncService?.Stop();
        }

        /// <summary>
        /// FBU mode hides the unit-scan fields and the item count, and moves the production-order
        /// combo and fetch button left so they sit right after the carton box. Unchecking moves
        /// them back.
        /// </summary>
        private async void ChkFbuArticle_CheckedChanged(object sender, EventArgs e)
        {
            if (chkFbuArticle.Checked)
            {
                lblScanFnsku.Visible = false;
                txtScanFnsku.Visible = false;
                lblBarcode.Visible = false;
                txtBarCode.Visible = false;
                cardItemCountLocal.Visible = false;
                lblProductionOrder.Left = txtScanMasterCarton.Right + 10;
                cbSearchable.Left = txtScanMasterCarton.Right + 10;
                btnFetchAndSyncData.Left = cbSearchable.Right + 10;
            }
            else
            {
                lblScanFnsku.Visible = true;
                txtScanFnsku.Visible = true;
                lblBarcode.Visible = true;
                txtBarCode.Visible = true;
                cardItemCountLocal.Visible = true;
                lblProductionOrder.Left = txtScanFnsku.Right + 10;
                cbSearchable.Left = txtScanFnsku.Right + 10;
                btnFetchAndSyncData.Left = cbSearchable.Right + 10;
            }

            // Layout changes always apply; only a change made by the operator is saved to config.
            if (_isFbuCheckedByProgram)
                return;
            // A new config copied field by field from the current one, with only the FBU flag
            // replaced; a field added to UserConfig would need copying here too.
            UserConfig config = new UserConfig
            {
                SiteID = _configService.CurrentConfig.SiteID,
                EnableTolerance = _configService.CurrentConfig.EnableTolerance,
                BigWeighingScale = _configService.CurrentConfig.BigWeighingScale,
                ByPassWeighingScale = _configService.CurrentConfig.ByPassWeighingScale,
                EnableFbuArticle = _configService.CurrentConfig.EnableFbuArticle,
                IsCurrentArticleFbu = chkFbuArticle.Checked
            };
            await _configService.UpdateConfig(config);
        }

        /// <summary>
        /// Called only after the barcode matches `_fnsku`; the config decides between
        /// weight-validated and simple entry.
        /// </summary>
        public void VerifyFnsku(decimal currentWeight)
        {
            if (_configService.CurrentConfig.EnableTolerance)
            {
                VerifyFnskuWithTolerance();
            }
            else
                VerifyFnskuWithoutTolerance(currentWeight);
        }

        /// <summary>
        /// The barcode box is cleared whatever the outcome; `_fnsku` is refreshed from `_skuLog`
        /// only when validation starts successfully.
        /// </summary>
        private void VerifyFnskuWithTolerance()
        {
            var verify = _scaningService.BeginScannedArticleWithWeightValidation();

            txtBarCode.Clear();

            if (!verify) return;

            _fnsku = _skuLog.FNSKU;
        }

        /// <summary>
        /// Records the unit with the given weight; on failure focus returns to the barcode box for
        /// a rescan.
        /// </summary>
        private void VerifyFnskuWithoutTolerance(decimal currentWeight)
        {
            bool result = _scaningService.CreateSimpleEntryWithoutWeightValidation(currentWeight);

            txtBarCode.Clear();

            if (!result) { this.BeginInvoke(() => txtBarCode.Focus()); return; }

            _fnsku = _skuLog.FNSKU;
            if (txtScanMasterCarton.Text.Length == 0)
                this.BeginInvoke(() => txtScanMasterCarton.Focus());
            else
                this.BeginInvoke(() => txtBarCode.Focus());
        }
        /// <summary>
        /// Compares with one fixed account name, ignoring case.
        /// </summary>
        private bool IsAdmin(string username)
        {
            return string.Equals(username, "site.admin", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Called both on form closing and on process exit, so the reader can be disposed twice.
        /// </summary>
        public void StopWeightScaleService()
        {
            _weightScaleReaderService.Dispose();
        }
        /// <summary>
        /// Sizes the status message panel to the width left over in the footer row. Example with
        /// padding 10+0, two cards each 150 wide with margins 3+3, one visible icon 80 with margin
        /// 30+0, panel margin 10+0: used = 10 + 312 + 110 + 10 = 442, so a 1000 px row leaves 558.
        /// </summary>
        private void ResizeStatusMessagePanel()
        {
            // Compute used width & height by sibling controls
            int usedWidth = flpLiveWeight.Padding.Left + flpLiveWeight.Padding.Right;

            foreach (Control c in flpLiveWeight.Controls)
            {
                if (c == pnlWeighingScaleMessages) continue;
                // Hidden controls take no space, so only whichever scale icon is visible is
                // counted.
                if (!c.Visible) continue;

                usedWidth += c.Width + c.Margin.Left + c.Margin.Right;
            }

            // Add margins of the target panel too
            usedWidth += pnlWeighingScaleMessages.Margin.Left + pnlWeighingScaleMessages.Margin.Right;

            // Width = total width - used width
            int availableWidth = flpLiveWeight.ClientSize.Width - usedWidth;

            // Height = respect FlowLayoutPanel padding + target panel margins
            int availableHeight =
                flpLiveWeight.ClientSize.Height
                - flpLiveWeight.Padding.Top
                - flpLiveWeight.Padding.Bottom
                - pnlWeighingScaleMessages.Margin.Top
                - pnlWeighingScaleMessages.Margin.Bottom;

            // Clamped at zero so a narrow window cannot produce a negative size.
            pnlWeighingScaleMessages.Width = Math.Max(0, availableWidth);
            pnlWeighingScaleMessages.Height = Math.Max(0, availableHeight);
        }
    }
}
