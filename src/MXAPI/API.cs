/*
 * Turns the static imports of MXAPI.Matrix into instance methods that add the Port field as the
 * last argument of each dongle call. The read, write, encrypt and decrypt calls share OnBuffer,
 * which stages the caller's int[] in unmanaged memory for the call and copies it back only on
 * success. The network-licence calls pass straight through and take no port.
 */
using System;
using System.Runtime.InteropServices;

namespace Matrix
{
    /// <summary>
    /// The dongle functions of MXAPI.Matrix as instance calls, with int[] buffers in place of
    /// unmanaged memory. Every dongle call goes to Port (85 is USB).
    /// </summary>
    public class API
    {
        /// <summary>
        /// Read at each call rather than stored per dongle, so changing it redirects every later
        /// dongle call.
        /// </summary>
        public short Port;

        public short Init() { return MXAPI.Matrix.Init_MatrixAPI(); }
        public short Release() { return MXAPI.Matrix.Release_MatrixAPI(); }
        public int VersionAPI() { return MXAPI.Matrix.GetVersionAPI(); }
        public short Count() { return MXAPI.Matrix.Dongle_Count(Port); }
        public short MemSize(short DongleNr) { return MXAPI.Matrix.Dongle_MemSize(DongleNr, Port); }
        public int Version(short DongleNr) { return MXAPI.Matrix.Dongle_Version(DongleNr, Port); }
        public int ReadSerNr(short UserCode, short DongleNr) { return MXAPI.Matrix.Dongle_ReadSerNr(UserCode, DongleNr, Port); }

        public short ReadData(short UserCode, int[] Data, short Count, short DongleNr)
        {
            // Count sets both the number of words staged and the count sent to the library, so
            // Data must hold at least Count elements or the copy throws before the library is
            // called.
            return OnBuffer(Data, Count, p => MXAPI.Matrix.Dongle_ReadData(UserCode, p, Count, DongleNr, Port));
        }

        public short WriteData(short UserCode, int[] Data, short Count, short DongleNr)
        {
            return OnBuffer(Data, Count, p => MXAPI.Matrix.Dongle_WriteData(UserCode, p, Count, DongleNr, Port));
        }

        public short EncryptData(short UserCode, int[] DataBlock, short DongleNr)
        {
            // The block is fixed at two words, so only DataBlock[0] and DataBlock[1] are sent, and
            // on success the result replaces them in place.
            return OnBuffer(DataBlock, 2, p => MXAPI.Matrix.Dongle_EncryptData(UserCode, p, DongleNr, Port));
        }

        public short DecryptData(short UserCode, int[] DataBlock, short DongleNr)
        {
            return OnBuffer(DataBlock, 2, p => MXAPI.Matrix.Dongle_DecryptData(UserCode, p, DongleNr, Port));
        }

        public short SetConfig(short nAccess, string nFile) { return MXAPI.Matrix.SetConfig_MatrixNet(nAccess, nFile); }
        public short LogIn(short UserCode, short AppSlot, short DongleNr) { return MXAPI.Matrix.LogIn_MatrixNet(UserCode, AppSlot, DongleNr); }
        public short LogOut(short UserCode, short AppSlot, short DongleNr) { return MXAPI.Matrix.LogOut_MatrixNet(UserCode, AppSlot, DongleNr); }

        // Copies the first length words of Data into unmanaged memory for the call, and back
        // into Data when the call succeeds (a result above 0).
        static short OnBuffer(int[] Data, int length, Func<IntPtr, short> call)
        {
            // Four bytes per int word: a Count of 3 allocates 12 bytes.
            IntPtr ptr = Marshal.AllocHGlobal(4 * length);
            try
            {
                Marshal.Copy(Data, 0, ptr, length);
                short ret = call(ptr);
                // On zero or a negative result, Data keeps the values the caller passed in.
                if (ret > 0)
                {
                    Marshal.Copy(ptr, Data, 0, length);
                }
                return ret;
            }
            finally
            {
                // Runs even if the call throws, so the unmanaged block is freed on every path.
                Marshal.FreeHGlobal(ptr);
            }
        }
    }
}
