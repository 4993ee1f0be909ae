using System;

namespace MXAPI
{
    /// <summary>
    /// From BMXDLL.H 
    /// </summary>
    public struct DNGINFO   // KEY CONTROLLER
    {
        /// <summary>
        /// Definition der Dongleinformation 
        /// Havaryfelder enthalten IDENT alter Hardwareversionen
        /// DNG_Cnt ist lediglich bem Zugriff DNGINFO dngInfo aus BMX OLD_JOYSTICK verwendet,
        ///         Nutzungslevel ist in TYP enthalten !!
        /// LPT_NR  stamm aus versionen <=4.00, 
        /// LPT_ADR    das 1. Byte des Dongle-ID, wird zur Zeit nicht unterstützt
        /// </summary>
        public Int16 LPT_Nr, LPT_Adr, DNG_Cnt; 
    }
}
