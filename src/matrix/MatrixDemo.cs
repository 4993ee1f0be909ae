namespace matrix
{
	using System;

using System.Runtime.InteropServices;
using System.Windows.Forms;

	using MATRIX_ENCRYPT;
	using MXAPI;

	public class MatrixDemo
	{
		private short RetCode;                      // demo functions return Code of Matrix-API/Server

		private int[]  DataIn;                      // data buffer (dongle flash contents) to read into
		private int[]  DataOut;                     // data buffer to write into the dongle flash
		private int[]  KeyData;                     // matrix-netserver app encrypt data key
		private int[]  DataBlock;                   // application encryption data buffer
		private short  DNG_Count;                   // number of USB matrix-dongles connected to the host
		private short  DNG_Nummer;                  // specifies the dongle #
		private short  DNG_Mem;                     // memory size for one dongle
		private short  DNG_MaxVar;                  // range of 32-bit data cells on one dongle
		private int    DNG_Version;                 // dongle matrix version
		private int    DNG_SerNr;                   // serial number
		private short  VerMajor, VerMinor;          // version info
		private short  AppSlot;                     // application slot # (netserver license)

		// -----------------set an user specific code here------------------
		// must be the same for all applications dealing with the specific dongle!
		private const int UserCode = 1234;

		// -----------------CONFIGURATION------------------

		// DNG_Port specifies which communication channel is to be used for host<->matrix-dongles communication.
		// USB   = 85
		private short DNG_Port;

		public MatrixDemo()
		{
			DataIn   = new int[256];                                          // allocate buffers
			DataOut  = new int[256];
			KeyData  = new int[4];                     
			DataBlock= new int[2];

			// Dongle numbering starts at 1.
			DNG_Nummer = 1;                                                   // ...and work with the first one (in case there ware more than one active)
		}

		// Set Active hardware interface
		public void SetActivePort(string Port)
		{
			// Any port name other than "USB" leaves the port at 0.
			DNG_Port = 0;

			if ( Port == "USB" )
				DNG_Port = 85;



		}

		// how much dongles are connected?
		public void Number_of_Dongles()
		{
			// initializes the Matrix-API, must be called first and can be called multiple times
			RetCode = MXAPI.Matrix.Init_MatrixAPI();

			// how much dongles connected?
			DNG_Count = MXAPI.Matrix.Dongle_Count(DNG_Port);
 
			// A count of 0 means no dongle, a negative count is an API error code.
			if (DNG_Count == 0)                                                                       // no dongles found
			{
				MessageBox.Show("ドングルが見つかりません"); 
			}
			else if (DNG_Count < 0)                                                                      // error
			{    
				MessageBox.Show("エラー:" + DNG_Count.ToString()); 
			}
			else                                                                                // some matrix dongles found..
			{   
				MessageBox.Show("ドングルが " + DNG_Count.ToString() + " 個見つかりました");
			}

			// release the Matrix-API, release all resources claimed by us
			RetCode = MXAPI.Matrix.Release_MatrixAPI();

		
		}

		// checkup matrix dongle flash memory size
		public void Memory_of_Dongle()
		{

			// initializes the Matrix-API, must be called first and can be called multiple times
			RetCode = MXAPI.Matrix.Init_MatrixAPI();

			// how much dongles conected?
			DNG_Nummer = MXAPI.Matrix.Dongle_Count(DNG_Port);

			// get dongle memory size
			DNG_Mem = MXAPI.Matrix.Dongle_MemSize(DNG_Nummer, DNG_Port);                                  

			// Zero is treated as an error too, and the API is released before returning so Init
			// and Release stay paired.
			if (DNG_Mem<=0)                                                                              // error
			{
				MessageBox.Show("MemSizeエラー:" + DNG_Mem.ToString());
				RetCode = MXAPI.Matrix.Release_MatrixAPI();
				return;
			}

			// Memory size is in bytes and each data cell holds one 32-bit value, so 12 bytes give
			// 3 cells; any remainder under 4 bytes is dropped.
			DNG_MaxVar = (short) (DNG_Mem / 4);                                                                // read number of (temporary) data cells on one dongle = number of 32 bit values

			MessageBox.Show("データフィールド数: " + DNG_MaxVar.ToString());

			// release the matrix-API, release all resources claimed by us
			RetCode = Matrix.Release_MatrixAPI();
		
		}


		// Dongle version
		public void Version_of_Dongle()
		{

			// initializes the Matrix-API, must be called first and can be called multiple times
			RetCode = Matrix.Init_MatrixAPI();

			// how much dongles conected?
			DNG_Nummer = Matrix.Dongle_Count(DNG_Port);

			// get dongle matrix version
			DNG_Version = Matrix.Dongle_Version(DNG_Nummer, DNG_Port);

			// A version of 0 or below is treated as an error.
			if (DNG_Version<=0)
			{
				MessageBox.Show("Versionエラー:" + DNG_Version.ToString());
			}
			else
			{
				VerMinor = (short) (DNG_Version & 0xFFFF);
				// The high 16 bits hold the major number and the low 16 bits the minor, e.g.
				// 0x00010002 shows as "1.2".
				VerMajor = (short) (DNG_Version >> 16);   

				MessageBox.Show("バージョン:" + VerMajor.ToString() + "." + VerMinor.ToString());
			}

			// release the matrix-API, release all resources claimed by us
			RetCode = Matrix.Release_MatrixAPI();
		
		}


		// Dongle ReadSerialNr
		public void Read_Dongle_SerNr()
		{
			// initializes the Matrix-API, must be called first and can be called multiple times
			RetCode = Matrix.Init_MatrixAPI();

			// how much dongles conected?
			DNG_Nummer = Matrix.Dongle_Count(DNG_Port);

			// read dongle serial number
			DNG_SerNr = Matrix.Dongle_ReadSerNr(UserCode, DNG_Nummer, DNG_Port);
			// The serial number is shown in decimal and hexadecimal; only negative values count as
			// errors.
			if (DNG_SerNr < 0)
			{
				MessageBox.Show("エラー:" + DNG_SerNr.ToString());
				RetCode = Matrix.Release_MatrixAPI();
				return;
			}

			MessageBox.Show("シリアル番号: (10進) " + DNG_SerNr.ToString() + "    (16進) " + DNG_SerNr.ToString("X"));

			// release the matrix-API, release all resources claimed by us
			RetCode = Matrix.Release_MatrixAPI();
		
		}

		// extra function: read dongle flash contents
		public void Read_Dongle_Data()
		{
            int i;
			string sout;
			short MaxByte=12;
			short MaxDW = (short) (MaxByte / 4);

			// initializes the Matrix-API, must be called first and can be called multiple times
			RetCode = Matrix.Init_MatrixAPI();

			// how much dongles connected?
			DNG_Nummer = Matrix.Dongle_Count(DNG_Port);

			IntPtr ptr_Pin = getIntPtr(DataIn, MaxDW);
			try
			{
				RetCode = Matrix.Dongle_ReadData(UserCode, ptr_Pin, MaxDW, DNG_Nummer, DNG_Port);
				if (RetCode > 0)
				{
					// Copying back happens only on a positive return code, so on failure DataIn
					// keeps whatever it held before.
					Marshal.Copy(ptr_Pin, DataIn, 0, MaxDW);
				}
			}
			finally
			{
				// The buffer is freed in finally so it is released even if the API call throws;
				// ptr_Pin must not be used after this point.
				Marshal.FreeHGlobal(ptr_Pin);
			}

			// Release is called on every exit path after Init.
			if (RetCode<0)                                                                                    // some error occured
			{
				MessageBox.Show("エラー:" + RetCode.ToString());
				RetCode = Matrix.Release_MatrixAPI();
				return;
			}

			sout = "読み込み値: \n\n";														// show the result
			for (i=0; i<=MaxDW - 1; i++)
			{    
				sout += "フィールド:" + (i+1).ToString("D4") + ":  " + DataIn[i].ToString() + "\n";
			}		   

			MessageBox.Show(sout);

			// release the matrix-API, release all resources claimed by us
			RetCode = Matrix.Release_MatrixAPI();
		
		}


		// create the write values here
		public void Write_Dongle_Data()
		{
			// initializes the Matrix-API, must be called first and can be called multiple times
			RetCode = Matrix.Init_MatrixAPI();

			// how much dongles connected?
            short MaxByte=12;
            short MaxDW = (short) (MaxByte / 4);

			DNG_Nummer = Matrix.Dongle_Count(DNG_Port);


			// Fills cells with 101, 102, 103; only MaxDW values are written.
			for (short i=0; i<MaxDW; i++)
			{
				DataOut[i] = 101  + i;                                                                  // 101, 102, 103...
			}

			IntPtr ptr_Pin = getIntPtr(DataOut, MaxDW);
			try
			{
				// The values must be copied into unmanaged memory before the call, since the API
				// reads from ptr_Pin and not from DataOut.
				Marshal.Copy(DataOut, 0, ptr_Pin, MaxDW);
				RetCode = Matrix.Dongle_WriteData(UserCode, ptr_Pin,MaxDW, DNG_Nummer,DNG_Port);               // write dongle data
				if (RetCode > 0)
				{
					Marshal.Copy(ptr_Pin, DataOut, 0, MaxDW);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(ptr_Pin);
			}

			if (RetCode<0)                                                                                    // error
			{
				MessageBox.Show("エラー:" + RetCode.ToString());    
				RetCode = Matrix.Release_MatrixAPI();
				return;
			}

			MessageBox.Show("書き込み成功");    
			// release the matrix-API, release all resources claimed by us
			RetCode = Matrix.Release_MatrixAPI();
		
		}

        /// <summary>
        /// Allocates unmanaged memory for length elements of the array's element type, e.g. 4 bytes
        /// * 3 = 12 bytes for int. Data must hold at least one element, and the caller owns the
        /// block and must release it with Marshal.FreeHGlobal.
        /// </summary>
        private IntPtr getIntPtr(int[] Data, int length)
        {
            // The array contents are not copied; the block starts uninitialized.
            return Marshal.AllocHGlobal(Marshal.SizeOf(Data[0]) * length);
        }

		// encryption/decryption of a data block by the dongle
		public void Dongle_Encrypt_Decrypt()
		{
			string sout;
			// initializes the Matrix-API, must be called first and can be called multiple times
			RetCode = Matrix.Init_MatrixAPI();

			// The dongle cipher works on exactly two 32-bit values.
			DataBlock[0] = 1234567890;                                                                  // data to encode/decode = 2 * 32 bit values
			DataBlock[1] = 1234567890;

			sout = "平文:   \t(10進)  " + DataBlock[0].ToString() + "\t   " + DataBlock[1].ToString() + "\n\t\t(16進)  " + DataBlock[0].ToString("X") + 
					  "\t   " + DataBlock[1].ToString("X") + "\n\n" ;

			// how much dongles connected?
			DNG_Nummer = Matrix.Dongle_Count(DNG_Port);

			// Encryption: the dongle encodes the provided data block
			IntPtr ptr_Pin = getIntPtr(DataBlock, 2);
			try
			{
				Marshal.Copy(DataBlock, 0, ptr_Pin, 2);
				// The dongle works on the two 32-bit values in place, so the result is read back
				// from the same buffer.
				RetCode = Matrix.Dongle_EncryptData(UserCode, ptr_Pin, DNG_Nummer, DNG_Port);
				if (RetCode > 0)
				{
					Marshal.Copy(ptr_Pin, DataBlock, 0, 2);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(ptr_Pin);
			}

			if (RetCode<0)                                                                                    // error
			{
				MessageBox.Show("エラー:" + RetCode.ToString());
				RetCode = Matrix.Release_MatrixAPI();
				return;
			}


			sout += 	"暗号化データ: \t(10進)  " + DataBlock[0].ToString() + "\t   " + DataBlock[1].ToString() + "\n\t\t(16進)  " + DataBlock[0].ToString("X") + 
					"\t   " + DataBlock[1].ToString("X") + "\n\n";

			// Decryption: the data is 'restored' to the original contents

			ptr_Pin = getIntPtr(DataBlock, 2);
			try
			{
				Marshal.Copy(DataBlock, 0, ptr_Pin, 2);
				RetCode = Matrix.Dongle_DecryptData(UserCode, ptr_Pin, DNG_Nummer, DNG_Port);
				if (RetCode > 0)
				{
					Marshal.Copy(ptr_Pin, DataBlock, 0, 2);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(ptr_Pin);
			}
			if (RetCode<0)                                                                                    // error
			{
				MessageBox.Show("エラー：" + RetCode.ToString());
				RetCode = Matrix.Release_MatrixAPI();
				return;
			}

			MessageBox.Show (sout + "復号化データ: \t(10進)  " + DataBlock[0].ToString() + "\t   " + DataBlock[1].ToString() + "\n\t\t(16進)  " + DataBlock[0].ToString("X") + 
						"\t   " + DataBlock[1].ToString("X") + "\n\n");

			// release the matrix-API, release all resources claimed by us
			RetCode = Matrix.Release_MatrixAPI();
		
		}

		// Matrix-API-DLL version
		public void Version_of_API()
		{
			// initializes the Matrix-API, must be called first and can be called multiple times
			RetCode = Matrix.Init_MatrixAPI();

			// get matrix-APIs version
			int ApiVer = Matrix.GetVersionAPI();
			// Only 0 is treated as an error here, unlike the dongle version check.
			if (ApiVer==0)
			{
				MessageBox.Show("APIバージョンエラー:" + ApiVer.ToString());
			}
			else
			{   
				VerMinor = (short) (ApiVer & 0xFFFF);
				VerMajor = (short) (ApiVer >> 16);
				MessageBox.Show ("Matrix-APIバージョン: " + VerMajor.ToString() + "." + VerMinor.ToString());
			}

			// release the matrix-API, release all resources claimed by us
			RetCode = Matrix.Release_MatrixAPI();
		}

		// some matrix server functions
		public void Dongle_Network()
		{
			// initializes the Matrix-API, must be called first and can be called multiple times
			RetCode = Matrix.Init_MatrixAPI();

			// The slot number selects which application license on the server is requested.
			AppSlot = 2;                                                                                // request license slot 2
			RetCode = Matrix.SetConfig_MatrixNet(1, @"c:\matrix\test.svr");                                            // point to the server configuration file

			// the client needs to know what dongles are connected to the host..
			DNG_Nummer = Matrix.Dongle_Count(DNG_Port);

			// Login and logout take the same UserCode, AppSlot and dongle number; a positive
			// result is shown as the number of licenses left.
			RetCode = Matrix.LogIn_MatrixNet(UserCode, AppSlot, DNG_Nummer);
			if (RetCode<0)                                                                        // some error occured
			{    
				// -31 is the code this demo treats as no license left; other negative values are
				// shown as plain errors.
				if (RetCode == -31)                                                               // no license left
				{    
					MessageBox.Show("ライセンス残なし");
				}
				else
				{    
					MessageBox.Show ("LogInエラー:" + RetCode.ToString());
				}
			}
			else
			{    
				MessageBox.Show("LogIn 成功!  ライセンス残: " + RetCode.ToString());
			}

			// logout must be called with the same parameters
			RetCode = Matrix.LogOut_MatrixNet(UserCode, AppSlot, DNG_Nummer);
			if (RetCode<0)                                                                        // some error occured
			{    
				MessageBox.Show("LogOut エラー:" + RetCode.ToString());
			}
			else
			{   
				MessageBox.Show("LogOut成功! ライセンス残: " + RetCode.ToString());
			}

			// Passing 0 and null drops the server configuration set above before the API is
			// released.
			RetCode = Matrix.SetConfig_MatrixNet(0, null);                                           // release server connection


			RetCode = Matrix.Release_MatrixAPI();
		}

		// application specific encryption function
		public void App_Encrypt()
		{
			string sout;
			// These locals hide the int[] fields of the same names; the software cipher works on
			// unsigned values, so the fields are left untouched.
			uint[] KeyData = new uint[4];
			uint[] DataBlock = new uint[2];

			DataBlock[0] = 1234567890;                                                                  // data to encode/decode = 2 * 32 bit values
			DataBlock[1] = 1234567890;

			KeyData[0] = 0x00000000;                                                     // placeholder key = 4 * 32 bit values
			KeyData[1] = 0x00000000;
			KeyData[2] = 0x00000000;
			KeyData[3] = 0x00000000;

			sout = "平文:   \t(10進)  " + DataBlock[0].ToString() + "\t      " + DataBlock[1].ToString() + "\n\t\t(16進)  " + DataBlock[0].ToString("X") + 
					  "\t      " + DataBlock[1].ToString("X") + "\n\n暗号鍵:  \t(10進)  " + KeyData[0].ToString() + "\t      " + KeyData[1].ToString() +
					  "\t  " + KeyData[2].ToString() + "\t" + KeyData[3].ToString() + "\n\t\t(16進)  " + KeyData[0].ToString("X") + "\t      " + KeyData[1].ToString("X") + 
					  "\t  " + KeyData[2].ToString("X") + "\t" + KeyData[3].ToString("X") + "\n\n";

			// Encrypts DataBlock in place with KeyData; no dongle or API init is needed for this
			// path.
			MxCrypt.MxApp_Encrypt(DataBlock, KeyData);

			MessageBox.Show(sout + "暗号化データ: \t(10進)  " + DataBlock[0].ToString() + "\t      " + DataBlock[1].ToString() + "\n\t\t(16進)  " + DataBlock[0].ToString("X") + 
						"\t      " + DataBlock[1].ToString("X") + "\n\n");

		}

	}
}
