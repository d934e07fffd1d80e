/*
 * Runs the carton-scan step for one production order. A weight from outside, stored through
 * UpdateStableCartonWeight under a lock, waits until the operator presses Enter in the
 * shipping-mark box. The scanned text is then checked against the SKU log's ModelNo and QR joined
 * by a semicolon. A mismatch is recorded against the daily log's ID and shown in a
 * CriticalAlertForm. A match creates the carton entry, raises OnCartonComplete and closes the
 * form.
 */
using DRAMEVAN.Services;
using System;
using System.Windows.Forms;

namespace DRAMEVAN
{
    public partial class CartonForm : Form
    {
        private readonly string _productionOrderId;
        /// <summary>
        /// Stays 0 until UpdateStableCartonWeight is called, so an Enter before any weight arrives
        /// is rejected unless the scale is bypassed.
        /// </summary>
        private double _stableCartonWeight = 0;
        /// <summary>
        /// Raised only after a matching scan has created its carton entry and just before Close,
        /// with FNSKU first and MARKET_PLACE second.
        /// </summary>
        public event Action<string, string>? OnCartonComplete;
        private readonly object _weightLock = new object();
        private readonly SQLiteDb.DailyLog _dailylog;
        private readonly SQLiteDb.SKULog _skuLog;
        private readonly ConfigService _configService;
        private readonly ScaningService _scanningService;

        public CartonForm(SQLiteDb.DailyLog dailylog, SQLiteDb.SKULog skulog, ConfigService configService, string productionOrderId, ScaningService scanningService)
        {
            InitializeComponent();
            // Hides the title-bar buttons; the only Close call here follows a matching scan.
            ControlBox = false;
            _skuLog = skulog;
            _dailylog = dailylog;
            _configService = configService;
            _productionOrderId = productionOrderId;
            _scanningService = scanningService;
        }

        /// <summary>
        /// May be called from a scale thread, so the write and the read are locked.
        /// </summary>
        public void UpdateStableCartonWeight(double stableWeight)
        {
            lock (_weightLock)
            {
                _stableCartonWeight = stableWeight;
            }
        }

        /// <summary>
        /// Reads under the same lock as the writer, so the value is never half-updated, then
        /// converts the double to decimal for the carton entry.
        /// </summary>
        private decimal GetCartonWeightForEntry()
        {
            lock (_weightLock)
            {
                return Convert.ToDecimal(_stableCartonWeight);
            }
        }

        private void TxtShippingMark_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Every keystroke arrives here; only Enter with non-blank text submits the scan.
            if (e.KeyChar != (char)Keys.Enter) return;
            if (string.IsNullOrWhiteSpace(txtShippingMark.Text)) return;
            // Zero or negative weight counts as no weight; the box is cleared so the next scan
            // starts empty. The weight checked here is the one stored.
            decimal cartonWeight = GetCartonWeightForEntry();
            if (!_configService.CurrentConfig.ByPassWeighingScale && cartonWeight <= 0)
            {
                txtShippingMark.Clear();
                txtShippingMark.Focus();
                AutoClosingMessageBox.Show("Please provide weight!", "Error", 1000);
                return;
            }

            string originalReadMark = txtShippingMark.Text.Trim();
            // For example, ModelNo "A1" and QR "X9" give "A1;X9", and a scanned "a1;x9" still
            // matches because the comparison below ignores case.
            string expectedMark = _skuLog.ModelNo + ";" + _skuLog.QR;
            expectedMark = expectedMark.Trim();

            if (!string.Equals(originalReadMark, expectedMark, StringComparison.OrdinalIgnoreCase))
            {
                SQLiteDb.SqLiteDb sqLiteDb = new SQLiteDb.SqLiteDb();
                // Stores the trimmed scan against this daily log row before the alert blocks.
                sqLiteDb.UpdateWrongShippingMark(originalReadMark, _dailylog.ID);
                HandleError($"WRONG SHIPPING MARK!", $"Scanned: {originalReadMark}\nExpected: {expectedMark}");
                return;
            }

            // The entry must exist before subscribers are told the carton is complete.
            _scanningService.CreateCartonEntry(_skuLog.QR, _productionOrderId, cartonWeight);
            OnCartonComplete?.Invoke(_skuLog.FNSKU, _skuLog.MARKET_PLACE);
            Close();
        }

        private void HandleError(string errorReason, string statusMessage)
        {
            // ShowDialog blocks until the operator presses OKAY; only then is the box cleared and
            // refocused for a rescan, and the using disposes the alert.
            using (var errorForm = new CriticalAlertForm(errorReason, statusMessage))
            {
                errorForm.ShowDialog(this);
                txtShippingMark.Clear();
                txtShippingMark.Focus();
            }
        }
    }
}
