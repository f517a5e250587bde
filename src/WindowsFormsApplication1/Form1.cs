/*
 * Runs a firmware download to a device over USB HID, with a serial COM path used only to send the
 * opening handshake. Open Dev sends a fixed byte sequence that the code labels as entering the
 * bootloader, and Start launches WorkThrdDo on a worker thread. The worker opens the HID device,
 * starts a read loop whose ReadCallBack fills the static ring buffer RecvBuff, sends a text
 * header, then sends the file in 64-byte reports and waits for a reply byte per report, which it
 * takes back out through PopOne. hidstr and delay are captured on the UI thread before the worker
 * starts, and all UI updates from the worker go through the Set*Safe methods.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.IO.Ports;
using System.Windows.Forms;
using System.Linq;
using System.Text;
using HidSharp;

namespace WindowsFormsApplication1
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Created anew by each StartWork; StopWork aborts and joins it, and any exception there
        /// (for example a null thread) is swallowed.
        /// </summary>
        public Thread WorkThread = null;
        /// <summary>
        /// Size of the scratch copy in RespToUsb, so any len passed there above 2048 makes
        /// Array.Copy throw.
        /// </summary>
        private const int MAX_BUFF_SIZE = 2048;

        const int STX = 0x02;
        const int ETX = 0x03;
        const int SI = 0x0F;
        const int SO = 0x0E;
        const int SETCOMMAND = 0x53;
        const int READCOMMAND = 0x52;
        /// <summary>
        /// The single byte that RespACKToUsb sends.
        /// </summary>
        const int ACK = 0x06;
        const int NAK = 0x15;


        /// <summary>
        /// Matched by flushDev, and used by WorkThrdDo when no device string was captured.
        /// </summary>
        int DEVICE_VID = 0x0ACD;
        int DEVICE_PID = 0x2030;

        /// <summary>
        /// Opened by the worker through TryOpen and shared with the read loop; StopWork closes it,
        /// which ends the read loop through the "Closed" branch of ReadCallBack.
        /// </summary>
        private HidStream gHidStream = null;
        private Hid myHid = new Hid();
        //定义openfiledialog类
        OpenFileDialog SelectFileDialog = new OpenFileDialog();

        /// <summary>
        /// Combo box text captured on Open Dev or Start; the worker splits it as hex
        /// "vid-pid-version-serial", the format flushDev builds.
        /// </summary>
        private string hidstr = "";
        /// <summary>
        /// Pause in milliseconds after each report in WriteDataToHid; button_download_Click
        /// guarantees it is non-negative.
        /// </summary>
        private int delay = 0;

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing the window also closes the stream and ends the worker.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {      
            StopWork();
        }

        /// <summary>
        /// When called off the UI thread, it calls itself again through Invoke, which waits, so the
        /// worker blocks until the text box has been updated.
        /// </summary>
        public void SetInfoSafe(string text)
        {
            if (this.textBox_FormInfo.InvokeRequired)
            {
                SetInfoSafeCallback d = new SetInfoSafeCallback(SetInfoSafe);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.textBox_FormInfo.Text = text;
            }
        }

        public void SetPathSafe(string text)
        {
            if (this.textBox_path.InvokeRequired)
            {
                SetPathSafeCallback d = new SetPathSafeCallback(SetPathSafe);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.textBox_path.Text = text;
            }
        }

        public string GetPath()
        {
            return this.textBox_path.Text;
        }

        /// <summary>
        /// The value must lie within the bar's range (0..100 by default), or ProgressBar throws;
        /// WriteDataToHid only passes whole percentages.
        /// </summary>
        public void SetValueSafe(int value)
        {
            if (this.progressBar_form.InvokeRequired)
            {
                SetValueSafeCallback d = new SetValueSafeCallback(SetValueSafe);
                this.Invoke(d, new object[] { value });
            }
            else
            {
                this.progressBar_form.Value = value;
            }
        }

        /// <summary>
        /// The button text also serves as the transfer state: button_download_Click starts on
        /// "Start" and stops on anything else.
        /// </summary>
        public void SetButtonSafe(string text)
        {
            if (this.button_download.InvokeRequired)
            {
                SetButtonSafeCallback d = new SetButtonSafeCallback(SetButtonSafe);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.button_download.Text = text;
            }
        }

        public string GetButton()
        {
            return this.button_download.Text;
        }

        public void button_Exit_Click(object sender, EventArgs e)
        {
            StopWork();
            this.Close();
        }

        /// <summary>
        /// The ring buffer is cleared before the thread starts, so bytes left over from an earlier
        /// run are not read as replies.
        /// </summary>
        public void StartWork()
        {
            SetButtonSafe("Stop");
            SetInfoSafe("");
            SetValueSafe(0);
            Array.Clear(RecvBuff, 0, RECVMAXBUFFSIZE);
            RecvTop = 0;
            RecvEnd = 0;
            WorkThread = new Thread(new ThreadStart(WorkThrdDo));
            WorkThread.Start();
        }

        /// <summary>
        /// Closing the stream comes first so the pending BeginRead finishes and the read loop stops
        /// re-arming itself; a null stream (never opened) only raises an exception that is
        /// swallowed.
        /// </summary>
        public void StopWork()
        {
            try
            {
                gHidStream.Close();
            }
            catch (Exception)
            {
            	
            }
           
            SetButtonSafe("Start");
            try
            {
                WorkThread.Abort();
                WorkThread.Join();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Empties the ring buffer; the worker calls this after starting the read loop and before
        /// it sends the header.
        /// </summary>
        public void UsbRecvReset()
        {
            RecvTop = 0;
            RecvEnd = 0;
            Array.Clear(RecvBuff, 0, RECVMAXBUFFSIZE);
        }

        /// <summary>
        /// Circular receive buffer: PushOne writes at RecvEnd, PopOne reads at RecvTop, equal
        /// indices mean empty, and one slot is always left free, so at most 1023 bytes are held.
        /// </summary>
        public static byte[] RecvBuff = new byte[RECVMAXBUFFSIZE];

        public static int RecvTop = 0;
        public static int RecvEnd = 0;
        /// <summary>
        /// Cleared by ReadCallBack when a read fails with the "Operation failed early" message.
        /// </summary>
        static bool WorkFlag = false;



        /// <summary>
        /// flushDev runs first on every click and rebuilds the list with HID entries only. On
        /// "Start" the delay text must parse as an int of at least 0: "abc" or "-1" is rejected
        /// with a status message, while "5" starts the transfer.
        /// </summary>
        public void button_download_Click(object sender, EventArgs e)
        {
            flushDev();
            Thread.Sleep(50);
            if (GetButton() == "Start")
            {

                hidstr = this.cbo_hidlist.Text;
                if (!Int32.TryParse(this.textBox_delay.Text, out delay) || delay < 0)
                {
                    SetInfoSafe("Delay error!");
                    return;
                }
                StartWork();
            }
            else
            {
              
                StopWork();
            }
        }

        /// <summary>
        /// The handler is removed before it is added, so repeated clicks never attach it twice.
        /// </summary>
        public void button_FileOpen_Click(object sender, EventArgs e)
        {
            SelectFileDialog.Filter = "All files (*.*)|*.*|bin files (*.bin)|*.bin";//设置可以打开的文件类型为bin
            SelectFileDialog.FileOk -= new System.ComponentModel.CancelEventHandler(SelectFileDialogOK);
            SelectFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(SelectFileDialogOK);
            SelectFileDialog.ShowDialog();//显示打开文件窗口，
        }

        //文件选定后更新界面
        private void SelectFileDialogOK(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //定一个文件信息类
            FileInfo fileinfo = new FileInfo(((OpenFileDialog)(sender)).FileName);
            //设置textBox为绝对路径
            SetPathSafe(fileinfo.FullName);

            // A path containing "prt_lcd" ticks the library-mode box; the designer keeps that box
            // hidden and disabled.
            SetInfoSafe("file is open");
            if (textBox_path.Text.Contains("prt_lcd"))
            {
                checkBox_libmode.Checked = true;
            }
            else
            {
                checkBox_libmode.Checked = false;
            }
            this.textBox_path.SelectAll();
        }

        //计算校验和
        public static byte CalcSum(byte[] buff,int len)
        {
            // XOR of the first len bytes rather than an arithmetic sum: for {0x01, 0x02, 0x03} the
            // result is 0x00, and len 0 gives 0.
            int i = 0;
            byte sum = 0;
            for (i = 0; i < len; i++)
            {
                sum = (byte)(sum ^ buff[i]);
            }
            return sum;
        }

        /// <summary>
        /// Each completed read is treated as a 64-byte report: byte 1 is a payload count, the
        /// payload starts at byte 2, and byte 63 must equal the XOR of bytes 0..62. A report that
        /// fails the check is dropped with a console line; otherwise its payload is pushed into the
        /// ring buffer. The read is then re-armed with the same state, so the loop runs until the
        /// stream closes.
        /// </summary>
        public static void ReadCallBack(IAsyncResult ar)
        {
            StateObject state = (StateObject)ar.AsyncState;
            HidStream hidstream = state.hidstream;


            try
            {
                if (hidstream.CanRead && hidstream.EndRead(ar) > 0)
                {
                    byte sum = CalcSum(state.buffer, 63);
                    if (state.buffer[63] != sum)
                    {
                        Console.WriteLine("(state.buffer[63] != sum");
                    }
                    else
                    {
                        for (int i = 0; i < state.buffer[1]; i++)
                        {
                            PushOne(state.buffer[i + 2]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On this message a box is shown from the callback thread, and the code still
                // falls through to re-arm the read. A "Closed" message returns without re-arming,
                // which is how StopWork ends the loop.
                if (e.Message.Contains("Operation failed early"))
                {
                    MessageBox.Show("The device was ejected!");
                    WorkFlag = false;
                }
                else if (e.Message.Contains("Closed"))
                {
                    return;
                }
            }
            //重复读
            try
            {
                // The whole 512-byte buffer is zeroed so bytes from the previous report cannot
                // carry into the next one.
                Array.Clear(state.buffer, 0, StateObject.BUFFSIZE);
                hidstream.BeginRead(state.buffer, 0, StateObject.BUFFSIZE, new AsyncCallback(ReadCallBack), state);
            }
            catch (Exception e)
            {
                Console.WriteLine("2 " + e.Message);
            }
        }

        /// <summary>
        /// Consumer side of the ring buffer: returns false with 0 when it is empty, and wraps the
        /// read index from 1023 back to 0.
        /// </summary>
        public bool PopOne(out byte dat)
        {
            if (RecvTop == RecvEnd)
            {
                dat = 0;
                return false;
            }
            dat = RecvBuff[RecvTop];
            RecvTop++;
            if (RecvTop >= RECVMAXBUFFSIZE)
            {
                RecvTop = 0;

            }
            return true;
        }

        /// <summary>
        /// Polls the ring buffer up to ms times with a 1 ms sleep between polls, so ms works as a
        /// rough timeout that Sleep granularity stretches. It returns how many bytes it collected.
        /// For example, with expectlen 1 and ms 200, it returns 1 as soon as a byte arrives and 0
        /// after 200 empty polls. buff must hold expectlen bytes.
        /// </summary>
        public int ReadDataFromHid(byte[] buff, int expectlen, int ms)
        {
            int cnt = 0;
            byte tmpbyte = 0;
            if (expectlen == 0)
            {
                return 0;
            }
            while (true)
            {
                // The count is checked before each pop, so ms 0 returns 0 without reading
                // anything.
                if (ms-- == 0)
                    return cnt;

                if (PopOne(out tmpbyte))
                    buff[cnt++] = tmpbyte;

                if (cnt >= expectlen)
                    return cnt;

                Thread.Sleep(1);
            }
        }

        //发送数据给USB主体
        private void RespToUsb(HidStream hidstream,byte[] datas,int len)
        {
            // The transport depends on whether the combo text starts with "COM": it writes len
            // bytes to comport, or else hands them to myHid.ControlTransfer. The text needs at
            // least three characters, or indexing throws.
            byte[] tempbuff = new byte[MAX_BUFF_SIZE];
            Array.Copy(datas, 0, tempbuff, 0, len);

           
            // comport must already be open here; button_OpenDev_Click opens it before making these
            // calls.
            if (this.cbo_hidlist.Text[0] == 'C' && this.cbo_hidlist.Text[1] == 'O' && this.cbo_hidlist.Text[2] == 'M')
            {
                comport.Write(tempbuff, 0, len);
                
            }
            else
            {
                myHid.ControlTransfer(tempbuff, len);
            }
        }
        //返回Ack给USB主体
        private void RespACKToUsb()
        {
            // Sends the single ACK byte, choosing the transport the same way as RespToUsb.
            byte[] tempbuff = new byte[1];
            tempbuff[0] = ACK;

            if (this.cbo_hidlist.Text[0] == 'C' && this.cbo_hidlist.Text[1] == 'O' && this.cbo_hidlist.Text[2] == 'M')
            {
                comport.Write(tempbuff, 0, 1);
            }
            else
            {
                myHid.ControlTransfer(tempbuff, 1);
            }
        }


        //HID数据发送
        private bool WriteDataToHid(HidStream hidstream, byte[] buff, int len,bool mode)
        {
            // Splits buff into chunks of at most 61 bytes. Each chunk is sent as one 64-byte
            // report: byte 0 is 0x01, byte 1 is the chunk length, the data follows zero-padded,
            // and byte 63 is the XOR of bytes 0..62, the same layout ReadCallBack checks. For len
            // 150 the chunks are 61, 61 and 28, and the progress bar shows 40, 81 and 100. A write
            // exception returns false at once.
            int pos = 0;
            int elen = len;

            int sendlen = 61;
            byte[] tempbuff = new byte[64];


            while (true)
            {
                if (elen == 0)
                {
                    return true;
                }

                if (elen >= 61)
                {
                    sendlen = 61;
                }
                else
                {
                    sendlen = elen;
                }
                Array.Clear(tempbuff, 0, 64);
                tempbuff[0] = 0x01;
                tempbuff[1] = (byte)sendlen;
                Array.Copy(buff, pos, tempbuff, 2, sendlen);
                tempbuff[63] = CalcSum(tempbuff, 63);

                try
                {
                    hidstream.Write(tempbuff,0,64);
                }
                catch (Exception)
                {
                    return false;
                }

                byte[] recvbyte = new byte[2];
                recvbyte[0] = 0;
                recvbyte[1] = 0;


                // In reply mode the code waits up to about 200 polls for one byte. A timeout, or
                // any byte other than 0xBB, causes a continue before pos advances, so the same
                // chunk is sent again until 0xBB arrives.
                if (mode == true)
                {
                    string show_str;
                    if (ReadDataFromHid(recvbyte, 1, 200) == 0)
                    {
                        SetInfoSafe("Receive outtime,resend...");
                        continue;
                    }
                    else
                    {

                        if (recvbyte[0] != 0xBB)
                        {
                            SetInfoSafe("Check error,resend...");
                            continue;
                        }
                        // The count shown is the number of bytes sent before this chunk, for
                        // example "61/150" once the second chunk is acknowledged.
                        show_str = pos.ToString("D") + "/";
                        show_str += len.ToString("D");
                        SetInfoSafe(show_str);
                    }
                }
                else
                {
                    string show_str;
                    show_str = pos.ToString("D") + "/";
                    show_str += len.ToString("D");
                    SetInfoSafe(show_str);
                }
                // pos and elen move only after a chunk was written and, in reply mode, accepted;
                // when elen reaches 0 the next pass returns true.
                pos += sendlen;
                elen -= sendlen;
                SetValueSafe((pos * 100) / len);
                // The per-packet pause in milliseconds is the Delay box's value, read when Start
                // is clicked.
                Thread.Sleep(delay);

            }// End of while.

        }


        /// <summary>
        /// Producer side, called on the read-callback thread. The buffer is full when RecvEnd sits
        /// just behind RecvTop, including the wrap case where Top is 0 and End is 1023. When it is
        /// full, both indices reset to 0, which discards everything buffered along with the new
        /// byte.
        /// </summary>
        public static void PushOne(byte dat)
        {
            if (RecvEnd == RecvTop - 1 || (RecvTop == 0 && RecvEnd == RECVMAXBUFFSIZE - 1))
            {
                RecvTop = 0;
                RecvEnd = 0;
                return;
            }
            RecvBuff[RecvEnd] = dat;
            RecvEnd++;
            if (RecvEnd >= RECVMAXBUFFSIZE)
            {
                RecvEnd = 0;
            }
        }

        /// <summary>
        /// Ring size; one slot stays empty to tell a full buffer from an empty one.
        /// </summary>
        private const int RECVMAXBUFFSIZE = 1024;

        /// <summary>
        /// Signatures used to re-invoke the Set*Safe methods on the UI thread.
        /// </summary>
        private delegate void SetInfoSafeCallback(string text);
        private delegate void SetPathSafeCallback(string text);
        private delegate void SetValueSafeCallback(int value);
        private delegate void SetButtonSafeCallback(string text);

        /// <summary>
        /// Created only for "COM" entries in button_OpenDev_Click and closed again there after the
        /// handshake bytes.
        /// </summary>
        System.IO.Ports.SerialPort comport = null;

        /// <summary>
        /// Looks through HKLM\SYSTEM\CurrentControlSet\Enum for device IDs that begin with
        /// VID_xxxx, any one character, then PID_yyyy, ignoring case. It reads each matching
        /// instance's Device Parameters\PortName. A port is kept only if SerialPort.GetPortNames
        /// currently lists it, so the result may be empty.
        /// </summary>
        private static List<string> ComPortNames(String VID, String PID)
        {
            var reg = new Regex(String.Format("^VID_{0}.PID_{1}", VID, PID), RegexOptions.IgnoreCase);

            List<String> comports = new List<String>();
            RegistryKey enumKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum");
            foreach (String enumerator in enumKey.GetSubKeyNames())
            {
                RegistryKey enumeratorKey = enumKey.OpenSubKey(enumerator);
                foreach (String deviceId in enumeratorKey.GetSubKeyNames())
                {
                    if (reg.Match(deviceId).Success)
                    {
                        RegistryKey deviceKey = enumeratorKey.OpenSubKey(deviceId);
                        foreach (String instance in deviceKey.GetSubKeyNames())
                        {
                            RegistryKey instanceKey = deviceKey.OpenSubKey(instance);
                            string location = (string)instanceKey.GetValue("LocationInformation");//LocationInformation 中包含USB ID
                            RegistryKey parametersKey = instanceKey.OpenSubKey("Device Parameters");
                            string portName = (string)parametersKey.GetValue("PortName");
                            if (!string.IsNullOrEmpty(portName) && SerialPort.GetPortNames().Contains(portName))
                            {
                                comports.Add(portName);
                            }
                            parametersKey.Close();
                            instanceKey.Close();
                        }
                        deviceKey.Close();
                    }
                }
                enumeratorKey.Close();
           }
            enumKey.Close();
            return comports;
        }

        /// <summary>
        /// Rebuilds the list with at most two items: the first matching COM port, then the first
        /// HID list entry containing "0acd" or "6352", where the loop stops. SelectedIndex 0 means
        /// a found COM port is the one selected.
        /// </summary>
        public void RefreshDevice()
        {
            List<string> deviceList = new List<string>();
            myHid.GetHidDeviceList(ref deviceList);
            this.cbo_hidlist.Text = "";
            cbo_hidlist.Items.Clear();
            List<string> comportsls = ComPortNames("6352", "201C");
            if (comportsls.Count > 0)
            {
                cbo_hidlist.Items.Add(comportsls[0]);
                cbo_hidlist.SelectedIndex = 0;
            }

           
                for (int i = 0; i < deviceList.Count; i++)
                {
                if (deviceList[i].Contains("0acd"))
                {
                    this.cbo_hidlist.Items.Add(deviceList[i]);
                    cbo_hidlist.SelectedIndex = 0;
                    return;
                }
                else if (deviceList[i].Contains("6352"))
                {
                    this.cbo_hidlist.Items.Add(deviceList[i]);
                    cbo_hidlist.SelectedIndex = 0;
                    return;
                }
            }
        }

        /// <summary>
        /// Replaces the whole list with HidSharp devices that match either ID pair. Each is
        /// formatted as four-digit lowercase hex fields, so vendor 0x0ACD, product 0x2030 and
        /// version 0x0100 give "0acd-2030-0100-" followed by the serial.
        /// </summary>
        private void flushDev()
        {
            IEnumerable<HidDevice> hidDevices = new HidDeviceLoader().GetDevices();
            string selected = cbo_hidlist.Text;
            cbo_hidlist.Items.Clear();
            foreach (var d in hidDevices)
            {
                if ((d.ProductID == DEVICE_PID && d.VendorID == DEVICE_VID) || (d.ProductID == 0x201C && d.VendorID == 0x6352))
                {
                    String str = ((UInt16)d.VendorID).ToString("x04") + "-" + ((UInt16)d.ProductID).ToString("x04") + "-" + ((UInt16)d.ProductVersion).ToString("x04") + "-" + Convert.ToString(d.SerialNumber);
                    cbo_hidlist.Items.Add(str);
                    cbo_hidlist.SelectedIndex = 0;
                }
            }
            // A device that was selected and is still present stays selected.
            if (cbo_hidlist.Items.Contains(selected))
            {
                cbo_hidlist.SelectedItem = selected;
            }
        }
        
        /// <summary>
        /// Fills the device list as soon as the form loads.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            RefreshDevice();
        }

        /// <summary>
        /// Reads whatever bytes are waiting into a local array that is then dropped, so the serial
        /// input is drained without being used.
        /// </summary>
        private void comport_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            
                if (comport.BytesToRead > 0)
                {
                    byte[] BytesReceived = new byte[comport.BytesToRead];
                    comport.Read(BytesReceived, 0, comport.BytesToRead);
                }
        }


        /// <summary>
        /// Refreshes the list, captures the selection, then sends cmdbyte three times, pkeybyte
        /// once and an ACK, with 200 ms pauses and a 2000 ms wait at the end. All of this runs on
        /// the UI thread, so the window stalls for about 2800 ms. The "COM" branch opens the port
        /// at 115200 baud, 8 data bits, no parity, one stop bit and no handshake, and closes it
        /// afterward.
        /// </summary>
        private void button_OpenDev_Click(object sender, EventArgs e)
        {
            RefreshDevice();
            hidstr =cbo_hidlist.Text;
            byte[] pkeybyte = new byte[] { 0x02, 0x55, 0x03, 0x54 };
            byte[] cmdbyte = new byte[] { 0x02, 0x5A, 0x5A, 0xA5, 0xA5, 0x03, 0x01 };
            if (hidstr.Length >= 3 && hidstr[0] == 'C' && hidstr[1] == 'O' && hidstr[2] == 'M')
            {
                try
                {
                    if (comport != null)
                    {
                        // The earlier SerialPort is disposed first, so it no longer holds a port
                        // before the new one opens.
                        comport.Dispose();
                    }
                    comport = new SerialPort(hidstr, 115200, Parity.None, 8, StopBits.One);
                    comport.Handshake = Handshake.None;
                    if (!comport.IsOpen)
                    {
                        comport.Open();
                    }
                    comport.DataReceived += new SerialDataReceivedEventHandler(comport_DataReceived);
                    SetInfoSafe("Open device successfully!");
                    this.RespToUsb(gHidStream, cmdbyte, 7);
                    System.Threading.Thread.Sleep(200);
                    this.RespToUsb(gHidStream, cmdbyte, 7);
                    System.Threading.Thread.Sleep(200);
                    this.RespToUsb(gHidStream, cmdbyte, 7);
                    System.Threading.Thread.Sleep(200);
                    this.RespToUsb(gHidStream, pkeybyte, 4);
                    System.Threading.Thread.Sleep(200);
                    this.RespACKToUsb();

                    System.Threading.Thread.Sleep(2000);
                    SetInfoSafe("Into Bootloader");
                    try
                    {
                        comport.Close();
                    }
                    catch (IOException)
                    {

                    }
                }
                catch (IOException ex)
                {
                    MessageBox.Show(ex.ToString());
                }
                catch (UnauthorizedAccessException ex)
                {
                    MessageBox.Show(ex.ToString());
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            else
            {
                try
                {
                    myHid.OpenDevice(hidstr, true);
                    if (myHid.deviceConnected == true)
                    {
                        SetInfoSafe("Opening device...");
                        this.RespToUsb(gHidStream,cmdbyte,7);
                        System.Threading.Thread.Sleep(200);
                        this.RespToUsb(gHidStream, cmdbyte, 7);
                        System.Threading.Thread.Sleep(200);
                        this.RespToUsb(gHidStream, cmdbyte, 7);
                        System.Threading.Thread.Sleep(200);
                        this.RespToUsb(gHidStream, pkeybyte, 4);
                        System.Threading.Thread.Sleep(200);
                        this.RespACKToUsb();
                        System.Threading.Thread.Sleep(2000);

                        SetInfoSafe("Into Bootloader");
                    }
                    else
                    {
                        MessageBox.Show("Open device error!");
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            // Runs after every branch, including the error boxes, so it replaces whatever status
            // was shown before.
            SetInfoSafe("Please select file");
        }

        //工作线程
        public void WorkThrdDo()
        {
            // Worker body: it checks the file path, finds and opens the HID device, sends a header
            // and then the file, and ends with StopWork whatever the outcome.
            HidDevice device = null;

            if (!File.Exists(GetPath()))
            {
                SetInfoSafe("pls open the file");
            }
            else
            {
                var loader = new HidDeviceLoader();
                Thread.Sleep(200);
                if (hidstr.Length != 0)
                {
                    // Each field is parsed as hex, so "0acd" gives 2765; the serial field is not
                    // used, and an empty string is passed instead.
                    string[] input = this.hidstr.Split('-');
                    int DevVid= Convert.ToInt16(input[0], 16);
                    int DevPid = Convert.ToInt16(input[1], 16);
                    int DevVer = Convert.ToInt16(input[2], 16);
                    string DevSnr = "";

                    // Only a device whose largest input report is 64 bytes is picked, which
                    // matches the 64-byte report layout that both ReadCallBack and WriteDataToHid
                    // use.
                    device = loader.GetDevices(DevVid, DevPid, DevVer, DevSnr).FirstOrDefault(d => d.MaxInputReportLength == 64);
                }
                else
                {
                    device = loader.GetDevices(DEVICE_VID, DEVICE_PID,512, "").FirstOrDefault(d => d.MaxInputReportLength == 64);
                }
                if (device == null || !device.TryOpen(out gHidStream))
                {
                    SetInfoSafe("Open device error");
                }
                else
                {
                    string show_str;
                    //////////////读文件 Start////////////
                    System.IO.FileStream fstream = new System.IO.FileStream(GetPath(), System.IO.FileMode.Open);
                    fstream.Seek(0, SeekOrigin.Begin);
                    System.IO.BinaryReader reader = new System.IO.BinaryReader(fstream);//把得到的文件放进一个二进制的读文件中
                    int flen = (int)(fstream.Length);
                    // Only flen bytes are filled and checksummed; the extra slot is never sent.
                    byte[] buffbyte = new byte[flen + 1];
                    reader.Read(buffbyte, 0, flen);//把数据读取到data中
                    reader.Close();
                    fstream.Close();
                    //////////////读文件 End////////////

                    byte allsum = CalcSum(buffbyte, flen);

                    // Header in decimal text: a checksum of 171 and a length of 150 give
                    // "Checksum:171\r\nContent-Length:150\r\n\r\n", encoded with the system
                    // default code page and sent through the same acknowledged chunking as the
                    // file.
                    show_str = "Checksum:" + allsum.ToString("D") + "\r\n";
                    show_str += "Content-Length:" + flen.ToString("D") + "\r\n";
                    show_str += "\r\n";

                     // The read loop starts before any write, so the 0xBB replies land in the ring
                     // buffer; UsbRecvReset then empties anything already queued.
                     StateObject state = new StateObject();
                     state.hidstream = gHidStream;
                     gHidStream.BeginRead(state.buffer, 0, StateObject.BUFFSIZE, new AsyncCallback(ReadCallBack), state);
                     UsbRecvReset();
                     SetInfoSafe("Send file infomation...");
                     byte[] strTosend = Encoding.Default.GetBytes(show_str);

                     if (WriteDataToHid(gHidStream, strTosend, strTosend.Length,true) == false)
                     {
                         SetInfoSafe("Send data error!");
                         
                     }
                     else
                     {
                         // The header is followed by a 1 s pause, and the stopwatch times only the
                         // file transfer, shown as something like "3520ms".
                         Thread.Sleep(1000);
                         Stopwatch sw = new Stopwatch();
                         sw.Start();

                         if (WriteDataToHid(gHidStream, buffbyte, flen,true) == false)
                         {
                             SetInfoSafe("Send data error!");
                             
                         }
                         else
                         {
                             sw.Stop();                         
                             long ts = sw.ElapsedMilliseconds;
                             SetInfoSafe(ts.ToString("D") + "ms");
                         }
                     }
                }

            }

            // Closes the stream, which ends the read loop, and sets the button back to "Start".
            StopWork();
        }

        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
