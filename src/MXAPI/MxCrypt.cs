namespace MATRIX_ENCRYPT
{
    /// <summary>
    /// Software encryption of a two-word block with a four-word key, the cipher that the
    /// dongle's EncryptData uses (XTEA, 32 cycles).
    /// </summary>
    public class MxCrypt
    {
        public static void MxApp_Encrypt(uint[] Data, uint[] Key)
        {
            uint v0 = Data[0], v1 = Data[1], sum = 0, delta = 0x9E3779B9;

            for (int i = 0; i < 32; i++)
            {
                v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + Key[sum & 3]);
                sum += delta;
                v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + Key[(sum >> 11) & 3]);
            }

            Data[0] = v0;
            Data[1] = v1;
        }
    }
}
