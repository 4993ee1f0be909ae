/*
 * Runs a small Windows Forms tester for a hardware dongle library. The user picks one test with a
 * radio button and presses the button. The click handler builds a fresh MatrixDemo, sets the port
 * on its API object from the combo box text, and calls the matching test method. Most tests call
 * Init, use Count() as the dongle number, make one API call, show the result or a negative error
 * code in a message box, then call Release. App_Encrypt makes no mxapi calls and uses only the
 * managed MxCrypt routine. All tests use fixed sample values and the constant UserCode.
 */
using Matrix;
using MATRIX_ENCRYPT;

using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Demo
{
    /// <summary>
    /// Holds only the layout and the dispatch. No dongle state survives between clicks, because
    /// every click builds a new MatrixDemo.
    /// </summary>
    public class Form1 : Form
    {
        public GroupBox Frame2;
        internal ComboBox Combo1;
        public Button Command1;
        public GroupBox Frame1;
        /// <summary>
        /// All option buttons sit in Frame1, so checking one clears the others. None is checked at
        /// start, so a click with no choice made runs nothing.
        /// </summary>
        public RadioButton _Option1_11;
        public RadioButton _Option1_4;
        public RadioButton _Option1_8;
        public RadioButton _Option1_9;
        public RadioButton _Option1_10;
        public RadioButton _Option1_6;
        public RadioButton _Option1_5;
        public RadioButton _Option1_3;
        public RadioButton _Option1_2;
        public RadioButton _Option1_1;
        /// <summary>
        /// Line4 and Line1 are labels one pixel high with a WindowText background. They act as
        /// separator lines inside Frame1, at y 256 and y 224.
        /// </summary>
        public Label Line4;
        public Label Line1;
        public ToolTip ToolTip1;
        private IContainer components;

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The components container owns ToolTip1. The controls themselves are disposed through the
        /// base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Combo1 lists only "USB" and starts with that text. Its default style is DropDown, so the
        /// user can type other text; SetActivePort maps that text to port 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.Frame2 = new System.Windows.Forms.GroupBox();
            this.Combo1 = new System.Windows.Forms.ComboBox();
            this.Command1 = new System.Windows.Forms.Button();
            this.Frame1 = new System.Windows.Forms.GroupBox();
            this._Option1_11 = new RadioButton();
            this._Option1_4 = new RadioButton();
            this._Option1_8 = new RadioButton();
            this._Option1_9 = new RadioButton();
            this._Option1_10 = new RadioButton();
            this._Option1_6 = new RadioButton();
            this._Option1_5 = new RadioButton();
            this._Option1_3 = new RadioButton();
            this._Option1_2 = new RadioButton();
            this._Option1_1 = new RadioButton();
            this.Line4 = new System.Windows.Forms.Label();
            this.Line1 = new System.Windows.Forms.Label();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);

            this.Frame2.SuspendLayout();
            this.Frame1.SuspendLayout();
            this.SuspendLayout();

            // Frame2
            this.Frame2.BackColor = System.Drawing.SystemColors.Control;
            this.Frame2.Controls.Add(this.Combo1);
            this.Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame2.Location = new System.Drawing.Point(8, 8);
            this.Frame2.Name = "Frame2";
            this.Frame2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Frame2.Size = new System.Drawing.Size(201, 57);
            this.Frame2.TabIndex = 16;
            this.Frame2.TabStop = false;
            this.Frame2.Text = "ポート(USBのみ)";

            // Combo1
            this.Combo1.Items.AddRange(new string[] { "USB" });
            this.Combo1.Location = new System.Drawing.Point(32, 24);
            this.Combo1.Name = "Combo1";
            this.Combo1.Size = new System.Drawing.Size(96, 21);
            this.Combo1.TabIndex = 0;
            this.Combo1.Text = "USB";

            // Command1
            this.Command1.BackColor = System.Drawing.SystemColors.Control;
            this.Command1.Cursor = System.Windows.Forms.Cursors.Default;
            this.Command1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Command1.Location = new System.Drawing.Point(8, 380);
            this.Command1.Name = "Command1";
            this.Command1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Command1.Size = new System.Drawing.Size(201, 41);
            this.Command1.TabIndex = 15;
            this.Command1.Text = "処理開始";
            this.Command1.UseVisualStyleBackColor = false;
            this.Command1.Click += new System.EventHandler(this.Command1_Click);

            // Frame1
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.Controls.Add(this._Option1_11);
            this.Frame1.Controls.Add(this._Option1_4);
            this.Frame1.Controls.Add(this._Option1_8);
            this.Frame1.Controls.Add(this._Option1_9);
            this.Frame1.Controls.Add(this._Option1_10);
            this.Frame1.Controls.Add(this._Option1_6);
            this.Frame1.Controls.Add(this._Option1_5);
            this.Frame1.Controls.Add(this._Option1_3);
            this.Frame1.Controls.Add(this._Option1_2);
            this.Frame1.Controls.Add(this._Option1_1);
            this.Frame1.Controls.Add(this.Line4);
            this.Frame1.Controls.Add(this.Line1);
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Location = new System.Drawing.Point(8, 72);
            this.Frame1.Name = "Frame1";
            this.Frame1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Frame1.Size = new System.Drawing.Size(201, 293);
            this.Frame1.TabIndex = 14;
            this.Frame1.TabStop = false;
            this.Frame1.Text = "ドングルテスト";

            // _Option1_11
            this._Option1_11.BackColor = System.Drawing.SystemColors.Control;
            this._Option1_11.Cursor = System.Windows.Forms.Cursors.Default;
            this._Option1_11.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Option1_11.Location = new System.Drawing.Point(24, 264);
            this._Option1_11.Name = "_Option1_11";
            this._Option1_11.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._Option1_11.Size = new System.Drawing.Size(145, 17);
            this._Option1_11.TabIndex = 15;
            this._Option1_11.TabStop = true;
            this._Option1_11.Text = "ソフトウェア暗号化/復号化";
            this._Option1_11.UseVisualStyleBackColor = false;

            // _Option1_4
            this._Option1_4.BackColor = System.Drawing.SystemColors.Control;
            this._Option1_4.Cursor = System.Windows.Forms.Cursors.Default;
            this._Option1_4.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Option1_4.Location = new System.Drawing.Point(24, 96);
            this._Option1_4.Name = "_Option1_4";
            this._Option1_4.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._Option1_4.Size = new System.Drawing.Size(153, 17);
            this._Option1_4.TabIndex = 6;
            this._Option1_4.TabStop = true;
            this._Option1_4.Text = "シリアル番号";
            this._Option1_4.UseVisualStyleBackColor = false;

            // _Option1_8
            this._Option1_8.BackColor = System.Drawing.SystemColors.Control;
            this._Option1_8.Cursor = System.Windows.Forms.Cursors.Default;
            this._Option1_8.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Option1_8.Location = new System.Drawing.Point(24, 176);
            this._Option1_8.Name = "_Option1_8";
            this._Option1_8.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._Option1_8.Size = new System.Drawing.Size(161, 17);
            this._Option1_8.TabIndex = 10;
            this._Option1_8.TabStop = true;
            this._Option1_8.Text = "データ暗号化/復号化";
            this._Option1_8.UseVisualStyleBackColor = false;

            // _Option1_9
            this._Option1_9.BackColor = System.Drawing.SystemColors.Control;
            this._Option1_9.Cursor = System.Windows.Forms.Cursors.Default;
            this._Option1_9.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Option1_9.Location = new System.Drawing.Point(24, 200);
            this._Option1_9.Name = "_Option1_9";
            this._Option1_9.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._Option1_9.Size = new System.Drawing.Size(161, 17);
            this._Option1_9.TabIndex = 11;
            this._Option1_9.TabStop = true;
            this._Option1_9.Text = "Matrix-APIのバージョン";
            this._Option1_9.UseVisualStyleBackColor = false;

            // _Option1_10
            this._Option1_10.BackColor = System.Drawing.SystemColors.Control;
            this._Option1_10.Cursor = System.Windows.Forms.Cursors.Default;
            this._Option1_10.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Option1_10.Location = new System.Drawing.Point(24, 232);
            this._Option1_10.Name = "_Option1_10";
            this._Option1_10.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._Option1_10.Size = new System.Drawing.Size(145, 17);
            this._Option1_10.TabIndex = 12;
            this._Option1_10.TabStop = true;
            this._Option1_10.Text = "MxNetテスト";
            this._Option1_10.UseVisualStyleBackColor = false;

            // _Option1_6
            this._Option1_6.BackColor = System.Drawing.SystemColors.Control;
            this._Option1_6.Cursor = System.Windows.Forms.Cursors.Default;
            this._Option1_6.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Option1_6.Location = new System.Drawing.Point(24, 144);
            this._Option1_6.Name = "_Option1_6";
            this._Option1_6.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._Option1_6.Size = new System.Drawing.Size(161, 17);
            this._Option1_6.TabIndex = 8;
            this._Option1_6.TabStop = true;
            this._Option1_6.Text = "データフィールド書込";
            this._Option1_6.UseVisualStyleBackColor = false;

            // _Option1_5
            this._Option1_5.BackColor = System.Drawing.SystemColors.Control;
            this._Option1_5.Cursor = System.Windows.Forms.Cursors.Default;
            this._Option1_5.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Option1_5.Location = new System.Drawing.Point(24, 120);
            this._Option1_5.Name = "_Option1_5";
            this._Option1_5.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._Option1_5.Size = new System.Drawing.Size(161, 17);
            this._Option1_5.TabIndex = 7;
            this._Option1_5.TabStop = true;
            this._Option1_5.Text = "データフィールド読込";
            this._Option1_5.UseVisualStyleBackColor = false;

            // _Option1_3
            this._Option1_3.BackColor = System.Drawing.SystemColors.Control;
            this._Option1_3.Cursor = System.Windows.Forms.Cursors.Default;
            this._Option1_3.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Option1_3.Location = new System.Drawing.Point(24, 72);
            this._Option1_3.Name = "_Option1_3";
            this._Option1_3.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._Option1_3.Size = new System.Drawing.Size(161, 17);
            this._Option1_3.TabIndex = 5;
            this._Option1_3.TabStop = true;
            this._Option1_3.Text = "バージョン";
            this._Option1_3.UseVisualStyleBackColor = false;

            // _Option1_2
            this._Option1_2.BackColor = System.Drawing.SystemColors.Control;
            this._Option1_2.Cursor = System.Windows.Forms.Cursors.Default;
            this._Option1_2.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Option1_2.Location = new System.Drawing.Point(24, 48);
            this._Option1_2.Name = "_Option1_2";
            this._Option1_2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._Option1_2.Size = new System.Drawing.Size(161, 17);
            this._Option1_2.TabIndex = 4;
            this._Option1_2.TabStop = true;
            this._Option1_2.Text = "メモリサイズ";
            this._Option1_2.UseVisualStyleBackColor = false;

            // _Option1_1
            this._Option1_1.BackColor = System.Drawing.SystemColors.Control;
            this._Option1_1.Cursor = System.Windows.Forms.Cursors.Default;
            this._Option1_1.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Option1_1.Location = new System.Drawing.Point(24, 24);
            this._Option1_1.Name = "_Option1_1";
            this._Option1_1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._Option1_1.Size = new System.Drawing.Size(161, 17);
            this._Option1_1.TabIndex = 3;
            this._Option1_1.TabStop = true;
            this._Option1_1.Text = "接続ドングル数";
            this._Option1_1.UseVisualStyleBackColor = false;

            // Line4
            this.Line4.BackColor = System.Drawing.SystemColors.WindowText;
            this.Line4.Location = new System.Drawing.Point(0, 256);
            this.Line4.Name = "Line4";
            this.Line4.Size = new System.Drawing.Size(200, 1);
            this.Line4.TabIndex = 16;

            // Line1
            this.Line1.BackColor = System.Drawing.SystemColors.WindowText;
            this.Line1.Location = new System.Drawing.Point(0, 224);
            this.Line1.Name = "Line1";
            this.Line1.Size = new System.Drawing.Size(200, 1);
            this.Line1.TabIndex = 17;

            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(228, 439);
            this.Controls.Add(this.Frame2);
            this.Controls.Add(this.Command1);
            this.Controls.Add(this.Frame1);
            this.Name = "Form1";
            this.Text = "Form1";
            this.Frame2.ResumeLayout(false);
            this.Frame1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread. Application.Run blocks
        /// until the form closes.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }

        private void Command1_Click(Object sender, System.EventArgs e)
        {
            Funktionen();
        }

        /// <summary>
        /// Checks each option on its own. Because the buttons exclude each other, at most one
        /// branch runs. SetActivePort comes first in every branch so the port is on mxapi before
        /// the test's Init runs.
        /// </summary>
        void Funktionen()
        {
            MatrixDemo demo = new MatrixDemo();

            if (_Option1_1.Checked)
            {
                demo.SetActivePort(Combo1.Text);
                demo.Number_of_Dongles();
            }

            if (_Option1_2.Checked)
            {
                demo.SetActivePort(Combo1.Text);
                demo.Memory_of_Dongle();
            }

            if (_Option1_3.Checked)
            {
                demo.SetActivePort(Combo1.Text);
                demo.Version_of_Dongle();
            }

            if (_Option1_4.Checked)
            {
                demo.SetActivePort(Combo1.Text);
                demo.Read_Dongle_SerNr();
            }

            if (_Option1_5.Checked)
            {
                demo.SetActivePort(Combo1.Text);
                demo.Read_Dongle_Data();
            }

            if (_Option1_6.Checked)
            {
                demo.SetActivePort(Combo1.Text);
                demo.Write_Dongle_Data();
            }
            if (_Option1_8.Checked)
            {
                demo.SetActivePort(Combo1.Text);
                demo.Dongle_Encrypt_Decrypt();
            }

            if (_Option1_9.Checked)
            {
                demo.SetActivePort(Combo1.Text);
                demo.Version_of_API();
            }

            if (_Option1_10.Checked)
            {
                demo.SetActivePort(Combo1.Text);
                demo.Dongle_Network();
            }

            if (_Option1_11.Checked)
            {
                demo.SetActivePort(Combo1.Text);
                demo.App_Encrypt();
            }
        }
    }

    /// <summary>
    /// Every public test is self-contained: it opens and releases the library itself, except
    /// App_Encrypt. The fields only carry values within one call.
    /// </summary>
    public class MatrixDemo
    {
        /// <summary>
        /// Holds the latest status returned by mxapi. Only some calls are followed by a check for a
        /// negative value.
        /// </summary>
        short RetCode;

        /// <summary>
        /// Each buffer holds 256 ints. Read_Dongle_Data and Write_Dongle_Data use only the first
        /// three.
        /// </summary>
        int[] DataIn;
        int[] DataOut;
        int[] KeyData;
        int[] DataBlock;

        short DNG_Count;
        short DNG_Nummer;
        short DNG_Mem;
        short DNG_MaxVar;
        int DNG_Version;
        int DNG_SerNr;
        short VerMajor;
        short VerMinor;

        short AppSlot;
        short DNG_Port;

        /// <summary>
        /// Passed as the user code to every mxapi call that takes one.
        /// </summary>
        const short UserCode = 1234;

        /// <summary>
        /// One API object per MatrixDemo, so the Port set in SetActivePort applies to the test
        /// called next.
        /// </summary>
        Matrix.API mxapi = new Matrix.API();

        // Main Constructor
        public MatrixDemo()
        {
            DataIn = new int[256];
            DataOut = new int[256];
            KeyData = new int[4];
            DataBlock = new int[2];
        }

        //ACTIVATE PORT
        public void SetActivePort(string Port)
        {
            // Only the exact, case-sensitive text "USB" selects port 85. Any other text leaves
            // port 0.
            DNG_Port = 0;

            if (Port == "USB")
            {
                DNG_Port = 85;
            }

            mxapi.Port = DNG_Port;
        }

        // NUMBER OF DONGLES
        public void Number_of_Dongles()
        {
            // Count() is read three ways here: negative as an error code, zero as no dongle,
            // positive as the number found.
            RetCode = mxapi.Init();
            DNG_Count = mxapi.Count();

            if (DNG_Count < 0)
            {
                System.Windows.Forms.MessageBox.Show("Countエラー: " + DNG_Count);
            }
            else if (DNG_Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("ドングルが見つかりません!");
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("" + DNG_Count + "個のドングルが見つかりました");
            }

            RetCode = mxapi.Release();
        }

        // DONGLE MEMORY SIZE
        public void Memory_of_Dongle()
        {
            RetCode = mxapi.Init();
            // The count itself is passed as the dongle number. With three dongles attached, number
            // 3 is addressed.
            DNG_Nummer = mxapi.Count();
            DNG_Mem = mxapi.MemSize(DNG_Nummer);

            if (DNG_Mem <= 0)
            {
                System.Windows.Forms.MessageBox.Show("MemSizeエラー:" + DNG_Mem);
                RetCode = mxapi.Release();
                return;
            }

            // Integer division by 4 turns bytes into 4-byte data fields. For example, 1024 gives
            // 256, and 10 gives 2.
            DNG_MaxVar = (short)(DNG_Mem / 4);
            System.Windows.Forms.MessageBox.Show("データフィールド数: " + DNG_MaxVar);

            RetCode = mxapi.Release();
        }

        // FIRMWARE VERSION
        public void Version_of_Dongle()
        {
            RetCode = mxapi.Init();
            DNG_Nummer = mxapi.Count();
            DNG_Version = mxapi.Version(DNG_Nummer);

            if (DNG_Version <= 0)
            {
                System.Windows.Forms.MessageBox.Show("Versionエラー:" + DNG_Version);
            }
            else
            {
                // The version is packed with the major part in the high 16 bits and the minor part
                // in the low 16. For example, 0x00030005 shows as 3.5.
                VerMinor = (short)(DNG_Version & 0xFFFF);
                VerMajor = (short)(DNG_Version >> 16);

                MessageBox.Show("ドングルのバージョン: " + VerMajor + "." + VerMinor);
            }

            RetCode = mxapi.Release();
        }

        // READ SERIAL NUMBER
        public void Read_Dongle_SerNr()
        {
            RetCode = mxapi.Init();
            DNG_Nummer = mxapi.Count();
            // A negative value is an error code. Zero or above is shown as the serial number in
            // decimal and in hex, for example 255 and "FF".
            DNG_SerNr = mxapi.ReadSerNr(UserCode, DNG_Nummer);

            if (DNG_SerNr < 0)
            {
                System.Windows.Forms.MessageBox.Show("ReadSerエラー: " + DNG_SerNr);
                RetCode = mxapi.Release();
                return;
            }

            System.Windows.Forms.MessageBox.Show("シリアル番号： (10進) " + DNG_SerNr + "    (16進) " + DNG_SerNr.ToString("X"));

            RetCode = mxapi.Release();
        }

        // READ DONGLE DATA
        public void Read_Dongle_Data()
        {
            short indatabegin, indataend;
            string dataform;

            RetCode = mxapi.Init();
            DNG_Nummer = mxapi.Count();

            // Fields 0 to 2 are read, so the count passed to ReadData is indataend + 1 = 3.
            indatabegin = 0;
            indataend = 2;

            //ERROR HANDLING
            RetCode = mxapi.ReadData(UserCode, DataIn, (short)(indataend + 1), DNG_Nummer);
            if (RetCode < 0)
            {
                MessageBox.Show("ReadDataエラー:" + RetCode);
                RetCode = mxapi.Release();
                return;
            }

            dataform = "データフィールド読込: \n\n";

            //DATA FIELD OUTPUT
            for (var sngcounter = indatabegin; sngcounter <= indataend; sngcounter++)
            {
                // Field numbers are shown 1-based and padded to four digits, so DataIn[0] appears
                // as "0001".
                dataform = dataform + "フィールド" + (sngcounter + 1).ToString("D4") + ":  " + DataIn[sngcounter] + "\n";
            }

            System.Windows.Forms.MessageBox.Show(dataform);

            RetCode = mxapi.Release();
        }

        // WRITE DONGLE DATA
        public void Write_Dongle_Data()
        {
            RetCode = mxapi.Init();
            DNG_Nummer = mxapi.Count();

            //DATA FIELD OUTPUT
            for (var sngcounter = (short)0; sngcounter <= 2; sngcounter++)
            {
                // Fills the first three fields with 101, 102 and 103. WriteData then gets a count
                // of 3.
                DataOut[sngcounter] = 101 + sngcounter;
            }

            //DATA
            RetCode = mxapi.WriteData(UserCode, DataOut, (short)(2 + 1), DNG_Nummer);
            if (RetCode < 0)
            {
                System.Windows.Forms.MessageBox.Show("WriteDataエラー: " + RetCode);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("書き込み成功");
            }

            RetCode = mxapi.Release();
        }

        // DATA ENCRYPTION/DECRYPTION
        public void Dongle_Encrypt_Decrypt()
        {
            string dataform;

            RetCode = mxapi.Init();

            // Both halves hold 1234567890 (hex 499602D2). The plaintext line is built before
            // EncryptData because the code then reads the encrypted and decrypted values back from
            // the same array. A working round trip shows 1234567890 again on the last line.
            DataBlock[0] = 1234567890;
            DataBlock[1] = 1234567890;

            dataform = "平文:   \t(10進)  " + DataBlock[0] + "\t   " + DataBlock[1] + "\n\t\t(16進)  " + DataBlock[0].ToString("X") + "\t   " + DataBlock[1].ToString("X") + "\n\n";

            DNG_Nummer = mxapi.Count();
            RetCode = mxapi.EncryptData(UserCode, DataBlock, DNG_Nummer);

            if (RetCode < 0)
            {
                System.Windows.Forms.MessageBox.Show("エラー：" + RetCode);
                RetCode = mxapi.Release();
                return;
            }

            dataform = dataform + "暗号化データ: \t(10進)  " + DataBlock[0] + "\t   " + DataBlock[1] + "\n\t\t(16進)  " + DataBlock[0].ToString("X") + "\t   " + DataBlock[1].ToString("X") + "\n\n";

            RetCode = mxapi.DecryptData(UserCode, DataBlock, DNG_Nummer);
            if (RetCode < 0)
            {
                System.Windows.Forms.MessageBox.Show("エラー：" + RetCode);
                RetCode = mxapi.Release();
                return;
            }

            dataform = dataform + "復号化データ: \t(10進)  " + DataBlock[0] + "\t   " + DataBlock[1] + "\n\t\t(16進)  " + DataBlock[0].ToString("X") + "\t   " + DataBlock[1].ToString("X") + "\n\n";

            System.Windows.Forms.MessageBox.Show(dataform);

            RetCode = mxapi.Release();
        }

        // MATRIX API VERSION
        public void Version_of_API()
        {
            RetCode = mxapi.Init();

            int iversion;

            // Only 0 counts as failure here. The dongle version test, by contrast, rejects any
            // value of 0 or less.
            iversion = mxapi.VersionAPI();

            if (iversion == 0)
            {
                System.Windows.Forms.MessageBox.Show("VersioniAPIエラー:" + iversion);
            }
            else
            {
                VerMinor = (short)(iversion & 0xFFFF);
                VerMajor = (short)(iversion >> 16);

                System.Windows.Forms.MessageBox.Show("Matrix-APIバージョン: " + VerMajor + "." + VerMinor);
            }

            RetCode = mxapi.Release();
        }

        // MXNET
        public void Dongle_Network()
        {
            // SetConfig(1, servername) must come before Count and LogIn so those calls use this
            // network config. SetConfig(0, null) at the end comes before Release.
            string servername = @"c:\matrix\test.svr";

            RetCode = mxapi.Init();

            // LogIn and LogOut both use slot 2, so the logout frees the same slot. A non-negative
            // return is shown as the licenses left. -31 gets its own message, and any other
            // negative value is shown as a plain error code.
            AppSlot = 2;

            //CONFIG WITH NET CONFIG FILE
            RetCode = mxapi.SetConfig(1, servername);
            DNG_Nummer = mxapi.Count();

            //LOGIN WITH APPSLOT 
            RetCode = mxapi.LogIn(UserCode, AppSlot, DNG_Nummer);

            //ERROR HANDLING
            if (RetCode < 0)
            {
                switch (RetCode)
                {
                    case -31:
                        System.Windows.Forms.MessageBox.Show("スロットライセンスの上限に達しています");
                        break;
                    default:
                        System.Windows.Forms.MessageBox.Show("ログインエラー: " + RetCode);
                        break;
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("LogIn成功!  ライセンス残: " + RetCode);
            }

            //LOGOUT WITH APPSLOT 
            RetCode = mxapi.LogOut(UserCode, AppSlot, DNG_Nummer);

            //ERROR HANDLING
            if (RetCode < 0)
            {
                MessageBox.Show("LogOutエラー：" + RetCode);
            }
            else
            {
                MessageBox.Show("LogOut成功! ライセンス残: " + RetCode);
            }

            //CONFIG WITH NULL-STRING SETS DEFAULT
            RetCode = mxapi.SetConfig(0, null);

            RetCode = mxapi.Release();
        }

        // APPLICATION LIBRARY DATA ENCRYPTION
        public void App_Encrypt()
        {
            string dataform;

            // These locals hide the int fields of the same names. UInt32 is needed because keys
            // such as 2222244444 exceed the int maximum of 2147483647.
            UInt32[] KeyData = new UInt32[4];
            UInt32[] DataBlock = new UInt32[2];

            DataBlock[0] = 1234567890;
            DataBlock[1] = 1234567890;

            KeyData[0] = 1111122222;
            KeyData[1] = 1111133333;
            KeyData[2] = 2222244444;
            KeyData[3] = 2222255555;



            dataform = "平文:   \t(10進)  " + DataBlock[0] + "\t      " + DataBlock[1] + "\n\t\t(16進)  " + DataBlock[0].ToString("X") + "\t      " + DataBlock[1].ToString("X") + "\n\n";
            dataform = dataform + "暗号鍵:          \t(10進)  " + KeyData[0] + "\t      " + KeyData[1] + "\t  " + KeyData[2] + "\t" + KeyData[3] + "\n\t\t(16進)  " + KeyData[0].ToString("X") + "\t      " + KeyData[1].ToString("X") + "\t  " + KeyData[2].ToString("X") + "\t" + KeyData[3].ToString("X") + "\n\n";

            //CALL OF ENCRYPT ROUTINE
            MxCrypt.MxApp_Encrypt(DataBlock, KeyData);

            // Reads DataBlock back after MxApp_Encrypt and relies on the routine writing the
            // result into the array. Unlike the dongle test, this one shows no decrypted line.
            dataform = dataform + "暗号データ: \t(10進)  " + DataBlock[0] + "\t      " + DataBlock[1] + "\n\t\t(16進)  " + DataBlock[0].ToString("X") + "\t      " + DataBlock[1].ToString("X") + "\n\n";

            System.Windows.Forms.MessageBox.Show(dataform);
        }
    }
}
