/*
 * Main scanning window. A scanned container barcode is posted to a server endpoint, and the reply
 * colours the input box and fills the model and FNSKU labels. Server calls happen only while
 * global_cb_cont is true; when it is false the verify method does nothing. Helper methods reset
 * and show the count labels, pick a serial port, find the machine's IP address, and re-enable the
 * barcode box after each attempt, including failed ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Data;
using MySql.Data.MySqlClient;
using System.IO.Ports;
using System.Text.Json;
using MaterialSkin.Controls;
using System.Diagnostics.Eventing.Reader;
using MySqlX.XDevAPI.Relational;
using System.Data.SQLite;
using Microsoft.VisualBasic.FileIO;
using System.Net;
using System.Net.Http.Json;
using System.Net.Http;
using Microsoft.VisualBasic;

namespace DRAMEVAN
{
    public partial class MainForm : MaterialForm
    {
        public static string filePath = AppDomain.CurrentDomain.BaseDirectory + @"config.properties";
        public bool global_cb_cont = false;

        public SoundPlayer soundPlayer;

        /// <summary>
        /// Creates a new ToolTip on every call, so each repeated call adds another ToolTip for
        /// clear_button.
        /// </summary>
        public void showToolTips()
        {
            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(clear_button, "Clears input field and object values");
           
        }

        /// <summary>
        /// Returns the first IPv4 address of the first Wi-Fi adapter that is up, or else of the
        /// first other adapter that is up and not loopback; null when there is none. Without IPv4
        /// it falls back to the first unicast address, which may be IPv6.
        /// </summary>
        public IPAddress GetSystemIp()
        {
            // The adapters are enumerated a second time only when no Wi-Fi adapter is up.
            NetworkInterface wifi = NetworkInterface.GetAllNetworkInterfaces().Where(nic => nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && nic.OperationalStatus == OperationalStatus.Up).FirstOrDefault()
                ?? NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(nic => nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && nic.OperationalStatus == OperationalStatus.Up);
            if (wifi == null)
                return null;

            // Returns from inside the loop, so only the first IPv4 address is used and the Debug
            // line prints just that one.
            foreach (UnicastIPAddressInformation ip in wifi.GetIPProperties().UnicastAddresses.Where(ip => ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork))
            {
                System.Diagnostics.Debug.WriteLine(ip.Address.ToString());
                return ip.Address;
            }
            return wifi.GetIPProperties().UnicastAddresses[0].Address;
        }

 

        public string LabelFnsku
        {
            get { return label_fnsku.Text; }
            set { label_fnsku.Text = value; }
        }

        /// <summary>
        /// The getter reads the clock on every access rather than any label. The setter writes the
        /// time text into label_fnsku, the same label LabelFnsku uses.
        /// </summary>
        public DateTime ScanTimeText
        {
            get { return DateTime.Now; }
            set { label_fnsku.Text = value.ToString(); }
        }
        public string LabelItemPerBox
        {
            get { return label_items_per_box.Text; }
            set { label_items_per_box.Text = value; }
        }
        public class ContainerItem
        {
            public string property1 { get; set; } //------->FNSKU
            public string property2 { get; set; } //------->CONTAINER_NO

            
        }

        /// <summary>
        /// The barcode text is passed by value before Clear runs, and the call is not awaited. The
        /// box therefore empties right away while the request goes on with the scanned value.
        /// </summary>
        private async void BarcodeTextBox_Enter(object sender, EventArgs e)
        {
         

            VerifyBarcodeEndpoint(barcode_text_box.Text, "CONTAINER_NO", "ENTER");
            barcode_text_box.Clear();
        }

        /// <summary>
        /// Acts only when type is CONTAINER_NO and command is SCAN or ENTER; any other combination
        /// returns without effect.
        /// </summary>
        public async Task VerifyBarcodeEndpoint(string barcode, string type, string command)
        {

            if (global_cb_cont)
            {
                if (type == "CONTAINER_NO")
                {

                    try
                    {
                        using var client = new HttpClient();

                        

                        // Sends {"CONTAINER_NO":"<barcode>"} as text/plain, the StringContent
                        // default, with both the SCAN and the ENTER request.
                        var content = new StringContent(JsonSerializer.Serialize(new { CONTAINER_NO = barcode }));

                        if (command == "SCAN")
                        {


                            // SCAN sends the checkFnsku action in the query string. Only status
                            // 200 exactly turns the box green-yellow and calls GetContainerDetail;
                            // any other status, including another 2xx, turns it red.
                            var verifyResponse = await client.PostAsync(new ConnectionClass().SERVER_URL_CONTAINER + "?CONTAINER_NO=checkFnsku", content);

                            if (verifyResponse.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                barcode_text_box.ForeColor = Color.GreenYellow;
                                await GetContainerDetail(barcode);
                            }
                            else
                            {
                                barcode_text_box.ForeColor = Color.Red;
                            }
                        }
                        else if (command == "ENTER")
                        {
                            var loginResponse = await client.PostAsync(new ConnectionClass().SERVER_URL_CONTAINER + "?CONTAINER_NO=validateFNSKUByContainerNumber", content);
                            // DB_Operation runs once the response arrives, whatever its status.
                            DB_Operation();

                            if (loginResponse.StatusCode == System.Net.HttpStatusCode.OK)
                            {

                                barcode_text_box.ForeColor = Color.GreenYellow;
                                EnableControls();

                                // The body must be a JSON array of strings with the model at index
                                // 0 and the FNSKU at index 1, for example ["M-100","X00TEST"]. A
                                // shorter array or other JSON throws and is handled by the catch
                                // below.
                                var scales_results = loginResponse.Content.ReadAsStringAsync().Result;

                                var resultList = JsonSerializer.Deserialize<List<string>>(scales_results);


                                LabelModel.Text = resultList[0];
                                LabelFnsku = resultList[1]; //FNSKU at index 1


                            }
                            else
                            {
                                barcode_text_box.ForeColor = Color.Red;
                            }

                        }

                        

                    }

                    catch (Exception e)
                    {
                        // Any network, JSON or index error shows two message boxes and then
                        // re-enables the barcode box so the operator can scan again.
                        MaterialMessageBox.Show("Seriallization Error");
                        MessageBox.Show($"Error: {e.Message}");

                        Console.WriteLine("NO network");

                        
                        EnableControls();
                    }

                }
            }
            else
            {


                if (type == "CONTAINER_NO")
                {

                }




            }
        }


        public async Task GetSku(string barcode, string type)
        {
        }

        public async Task GetContainerDetail(string barcode)
        {
        }



        /// <summary>
        /// Sets the box count and packed count back to "0" and empties the FNSKU label; the model
        /// label keeps its text.
        /// </summary>
        public void Resetvalues()
        {
            label_items_per_box.Text = "0";

            label_fnsku.Text = null;
            packed_item_count.Text = "0";
        }


        public void ShowControls()
        {
            label_items_per_box.Visible = true;
            label_label_items_per_box.Visible = true;
            label_summary.Visible = true;
            packed_item_count.Visible = true;
            label_label_summary.Visible = true;
        }

        /// <summary>
        /// Takes the first name in the array exactly as returned, with no sorting, and returns null
        /// when no serial port exists.
        /// </summary>
        public string DetectComPort()
        {
            string[] ports = SerialPort.GetPortNames();
            return ports.Length > 0 ? ports[0] : null;
        }

        public void EnableControls()
        {
            barcode_text_box.Select();

       
            barcode_text_box.Enabled = true;
        }



        /// <summary>
        /// Same Dispose pattern as LoginForm: designer components are released only on an explicit
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

    }
}
