/*
 * Declares the entry points of the native BMXDLL library for platform invoke, using DllImport's
 * default marshalling. The class holds no state and every member is a static extern. Callers such
 * as Matrix.API manage the buffers and choose the port.
 */
using System;
using System.Runtime.InteropServices;

namespace MXAPI
{
    /// <summary>
    /// Functions of the dongle library declared in BMXDLL.H. The port is the last argument of
    /// each dongle call: 85 is USB.
    /// </summary>
    public class Matrix
    {
        /// <summary>
        /// Given without an extension, so the runtime resolves the platform's file name, such as
        /// BMXDLL.dll on Windows, at the first call.
        /// </summary>
        const string Dll = "BMXDLL";

        [DllImport(Dll)] public static extern short Init_MatrixAPI();
        [DllImport(Dll)] public static extern short Release_MatrixAPI();
        [DllImport(Dll)] public static extern int GetVersionAPI();
        [DllImport(Dll)] public static extern short Dongle_Count(short PortNr);
        [DllImport(Dll)] public static extern short Dongle_MemSize(short DongleNr, short PortNr);
        [DllImport(Dll)] public static extern int Dongle_Version(short DongleNr, short PortNr);
        [DllImport(Dll)] public static extern int Dongle_ReadSerNr(int UserCode, short DongleNr, short PortNr);
        /// <summary>
        /// Data points to memory that the caller allocates and frees, holding at least Count 32-bit
        /// words.
        /// </summary>
        [DllImport(Dll)] public static extern short Dongle_ReadData(int UserCode, IntPtr Data, short Count, short DongleNr, short PortNr);
        [DllImport(Dll)] public static extern short Dongle_WriteData(int UserCode, IntPtr Data, short Count, short DongleNr, short PortNr);
        [DllImport(Dll)] public static extern short Dongle_EncryptData(int UserCode, IntPtr DataBlock, short DongleNr, short PortNr);
        [DllImport(Dll)] public static extern short Dongle_DecryptData(int UserCode, IntPtr DataBlock, short DongleNr, short PortNr);
        /// <summary>
        /// nFile is marshalled as an ANSI string, the DllImport default when no CharSet is given.
        /// </summary>
        [DllImport(Dll)] public static extern short SetConfig_MatrixNet(short nAccess, string nFile);
        [DllImport(Dll)] public static extern short LogIn_MatrixNet(int UserCode, short AppSlot, short DongleNr);
        [DllImport(Dll)] public static extern short LogOut_MatrixNet(int UserCode, short AppSlot, short DongleNr);
    }
}
