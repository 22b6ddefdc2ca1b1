/*
 * Main window that finds devices by UDP broadcast, shows them in a grid bound to the shared
 * CSystem device list, and sends edited settings back through BroadCast. Load starts the UDP
 * listener on its own thread and binds the grid. Get IP settings scans the network, and the
 * protocol button then queries each listed device. Devices with change flags set are sent out by
 * Update or when the form closes. The scans block the UI thread inside Scanner; the
 * BackgroundWorker only animates the progress bar for about two seconds while the form is
 * disabled.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;


namespace IPToolLite
{
    public partial class IPToolLite : Form
    {
        public IPToolLite()
        {
            InitializeComponent();
            system = CSystem.getInstance();
                        
            dataGridView1.AutoResizeColumns();

            // Turns off the WinForms check that throws when a control is used from a thread other
            // than the one that created it, so code on other threads can touch controls without
            // that exception.
            Control.CheckForIllegalCrossThreadCalls = false;
        }


        /// <summary>
        /// If the title or listener block fails, the error is only written to the console and the
        /// grid setup below still runs.
        /// </summary>
        private void IPToolLite_Load(object sender, EventArgs e)
        {

            try
            {
                Assembly assem = Assembly.GetExecutingAssembly();
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(assem.Location);

                this.Text = string.Format("{0} - Version {1}.{2}", this.Text, info.FileMajorPart, info.FileMinorPart);

                
                CudpServer listener = CudpServer.getInstance();
                // The thread is not marked as background, so the process keeps running until
                // startListening returns; FormClosing calls stopListening for that.
                Thread listen = new Thread(listener.startListening);
                listen.Name = "SystemReader";
                listen.Start();
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            //Design the data grid view control
            dataGridView1.AutoGenerateColumns = false;
            // Automatic column generation is off, so the grid shows only these columns, each bound
            // to a CDeviceInfo property by DataPropertyName. The add order below fixes the indexes
            // 0 to 9 used elsewhere.
            DataGridViewTextBoxColumn HostName = new DataGridViewTextBoxColumn();
            HostName.DataPropertyName = "HostName";
            HostName.HeaderText = "Hostname";

            DataGridViewTextBoxColumn IpAddress = new DataGridViewTextBoxColumn();
            IpAddress.DataPropertyName = "IpAddress";
            IpAddress.HeaderText = "IP address";

            DataGridViewTextBoxColumn Subnet = new DataGridViewTextBoxColumn();
            Subnet.DataPropertyName = "Subnet";
            Subnet.HeaderText = "Subnet mask";


            DataGridViewTextBoxColumn GateWay = new DataGridViewTextBoxColumn();
            GateWay.DataPropertyName = "GateWay";
            GateWay.HeaderText = "Default Gateway";

            DataGridViewTextBoxColumn Mac = new DataGridViewTextBoxColumn();
            Mac.DataPropertyName = "Mac";
            Mac.HeaderText = "Dont show this ";

            DataGridViewCheckBoxColumn isIP = new DataGridViewCheckBoxColumn();
            isIP.DataPropertyName = "isIP";
            isIP.HeaderText = "TCP/IP";

            DataGridViewCheckBoxColumn isNCB = new DataGridViewCheckBoxColumn();
            isNCB.DataPropertyName = "isNCB";
            isNCB.HeaderText = "RS232";

            DataGridViewCheckBoxColumn isNTS = new DataGridViewCheckBoxColumn();
            isNTS.DataPropertyName = "IsNotSupported";
            isNTS.HeaderText = "NotSupported";
            isNTS.ReadOnly = true;


            DataGridViewTextBoxColumn ProtocolDataString= new DataGridViewTextBoxColumn();
            ProtocolDataString.DataPropertyName = "ProtocolDataString";
            ProtocolDataString.HeaderText = "Control Protocol";
            ProtocolDataString.ReadOnly = true;

            DataGridViewTextBoxColumn Version = new DataGridViewTextBoxColumn();
            Version.DataPropertyName = "Version";
            Version.HeaderText = "Version";
            Version.ReadOnly = true;

            dataGridView1.Columns.Add(HostName);
            dataGridView1.Columns.Add(IpAddress);
            dataGridView1.Columns.Add(Subnet);
            dataGridView1.Columns.Add(GateWay);
            dataGridView1.Columns.Add(Mac);
            dataGridView1.Columns.Add(isIP);
            dataGridView1.Columns.Add(isNCB);
            dataGridView1.Columns.Add(isNTS);
            dataGridView1.Columns.Add(ProtocolDataString); 
            dataGridView1.Columns.Add(Version); 
            
            dataGridView1.AllowUserToAddRows = false;

            // Only hostname, IP, subnet and gateway start visible. btnProtocolGet_Click later
            // shows indexes 5 and 6, the TCP/IP and RS232 check boxes.
            dataGridView1.Columns[4].Visible = false;
            dataGridView1.Columns[5].Visible = false;
            dataGridView1.Columns[6].Visible = false;
            dataGridView1.Columns[7].Visible = false;
            dataGridView1.Columns[8].Visible = false;
            dataGridView1.Columns[9].Visible = false;

            // The grid is bound to the object deviceInfo returns at load; copySettings checks the
            // Count of this same static list.
            list = system.deviceInfo();
            dataGridView1.DataSource = list;

            btnProtocolGet.Visible = false;
            btnUpdate.Visible = false;

            pictureBox1.BackgroundImage = global::IPToolLite.Properties.Resources.melvorix;

        }

        private static BindingList<CDeviceInfo> list = new BindingList<CDeviceInfo>();
        private static CSystem system;


        /// <summary>
        /// Called right after a scan: shows the protocol and update buttons when the bound list
        /// holds any device. Otherwise it warns the user, and the buttons stay hidden.
        /// </summary>
        public void copySettings()
        {
            if (list.Count > 0)
            {
                btnProtocolGet.Visible = true;
                btnUpdate.Visible = true;
            }
            else
            {
                MessageBox.Show("Verify your Ip Settings,if the configrator " +
                    "is open close it and restart this application ");
            }
        }

        /// <summary>
        /// RunWorkerAsync returns at once, so callers carry on while the bar fills; WorkerCompleted
        /// re-enables the form and resets the bar to zero.
        /// </summary>
        private void showProgress()
        {
            this.Enabled = false;
            btnGetIPSettings.Enabled = false;
            DoBackgroundWork();
        }

        private void DoBackgroundWork()
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.ProgressChanged += new ProgressChangedEventHandler(ProgressChanged);
            bw.DoWork += new DoWorkEventHandler(DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerCompleted);
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Does no real work: it reports 20 steps 100 ms apart. Each step gives current*100/20,
        /// e.g. step 7 gives 35, so the bar reaches 100 after about two seconds.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            int total = 20, current = 1;

            while (current <= total)
            {
                Thread.Sleep(100);
                worker.ReportProgress(current * 100 / total);
                current++;
            }

        }
        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
        }
        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Enabled = true;
            btnGetIPSettings.Enabled = true;
            progressBar1.Value = 0;
           
            btnProtocolGet.Enabled = true;
        }

        /// <summary>
        /// Reads a fresh list from CSystem rather than the bound list. It returns true at the first
        /// device with either change flag set; an empty list gives false.
        /// </summary>
        private bool detectChanges()
        {
            bool isChange = false;
            BindingList<CDeviceInfo> tempList = system.deviceInfo();
            foreach(CDeviceInfo item in tempList)
            { 
                if (item.IsIPSettingsChanged || item.IsConnectionSettingsChange)
                {
                    isChange = true; break;
                }
            }

            return isChange;
        }

        private void updateChanges()
        {

            BindingList<CDeviceInfo> tempList = system.deviceInfo();
            
            foreach (CDeviceInfo item in tempList)
            {
                if (item.IsIPSettingsChanged )
                {
                    // Only settings that pass Validate are sent and have their flag cleared. An
                    // invalid device keeps its flag, so detectChanges stays true and the success
                    // message is not shown.
                    if (CDeviceInfo.Validate(item.IpAddress, item.Subnet, item.GateWay))
                    {
                        BroadCast.SendDeviceSetMessage(item);
                        item.IsIPSettingsChanged = false;
                    }

                    else
                    {
                        string msg = "IP settings for this device is not valid.\nHostname: {0}\nIP address: {1}\nSubnet: {2}\nGateway: {3}\n\nPlease correct the IP settings before proceeding.";
                        MessageBox.Show(String.Format(msg, item.HostName, item.IpAddress, item.Subnet, item.GateWay),
                                        "Error in IP settings",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                    }
                }                    
            }

            // Connection changes are sent without validation, even for a device whose IP settings
            // were rejected above.
            foreach (CDeviceInfo item in tempList)
            {
                if (item.IsConnectionSettingsChange)
                {
                    BroadCast.SendProgramSetMessage(item);
                    item.IsConnectionSettingsChange = false;
                }

               
            }
            if (!detectChanges())
            {
            MessageBox.Show("Changes Updated Successfully ", "Changes Updated", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            btnUpdate.BackColor = Color.Gold;
        }

        /// <summary>
        /// A check-box click normally stays an uncommitted edit until the cell loses focus.
        /// Committing here makes CellValueChanged fire at once, so the update button turns gold on
        /// the click itself.
        /// </summary>
        private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.dataGridView1.IsCurrentCellDirty && this.dataGridView1.CurrentCell.GetType() == typeof(DataGridViewCheckBoxCell))
            {
                this.dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }

        }

        /// <summary>
        /// If changes are pending and the user answers Yes, the close is cancelled and the changes
        /// are sent, so the user must close again. Otherwise the listener is stopped and the form
        /// closes.
        /// </summary>
        private void IPToolLite_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (system != null)
            {
                bool isChanged = detectChanges();
                CudpServer udp = CudpServer.getInstance();
                if (isChanged)
                {
                    DialogResult result= MessageBox.Show("You have some changes that are not updated yet. Would you like to upload them now?",
                        "upload changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    isChanged = false;                    

                    if (result == DialogResult.Yes)
                    {
                        e.Cancel = true;
                        updateChanges();
                    }

                    else
                    {
                        e.Cancel = false;
                        udp.stopListening();
                    }
                }

                else
                {
                    e.Cancel = false;
                    udp.stopListening();
                }
            }
            

        }

        /// <summary>
        /// scanDevices blocks for about six seconds before the animation starts. copySettings then
        /// runs at once, without waiting for the animation.
        /// </summary>
        private void btnGetIPSettings_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            
            Scanner.scanDevices();
            showProgress();
            copySettings();
            
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Here the animation starts before the six-second protocol query, so the worker runs
        /// alongside the blocking call.
        /// </summary>
        private void btnProtocolGet_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            
            showProgress();
            Scanner.getProtocol();
            dataGridView1.Columns[5].Visible = true;
            dataGridView1.Columns[6].Visible = true;
            dataGridView1.Columns[7].Visible = false;
            rtxtInfo.Visible = true;            
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// The gold highlight is cleared only when a second check finds nothing pending, so a
        /// rejected IP setting leaves it gold.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            
            Cursor.Current = Cursors.WaitCursor;
            if (detectChanges())
                updateChanges();
            else MessageBox.Show("No changes have been detected. Update cancelled",
                                 "Update",
                                 MessageBoxButtons.OK,
                                 MessageBoxIcon.Exclamation);

            if (!detectChanges()) //if no changes are detected, button turn to normal color
            {
                btnUpdate.BackColor = btnGetIPSettings.BackColor;
            }
           
            Cursor.Current = Cursors.Default;        
        }

        /// <summary>
        /// Close goes through FormClosing, so the pending-change prompt and listener shutdown also
        /// apply here.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

    }
}
