/*
 * Decodes one four-byte frame into heart rate, SpO2 and status flags by masking bits of the stored
 * bytes. The parameterless constructor leaves all four bytes 0, so every getter then returns 0 or
 * false. Each Get*String method maps its flag to a fixed English phrase.
 */
namespace ObvaTec.BluetoothPlugin.Devices
{
    public class SerialDataF8
    {
        /// <summary>
        /// The bytes are stored as shorts, but only the low bits selected by the masks below
        /// matter.
        /// </summary>
        private short byte1;
        private short byte2;
        private short byte3;
        private short byte4;
        /// <summary>
        /// A flag getter is true when all bits of its mask are set in its byte. MPRFASK and
        /// SNSAMASK are both 8 but test byte1 and byte4 respectively.
        /// </summary>
        private short ARTFMASK = 4;
        private short HEARTRATEPART1MASK = 3;
        private short HEARTRATEPART2MASK = 127;
        private short LOWBATMASK = 1;
        private short LPRFMASK = 16;
        private short MPRFASK = 8;
        private short OOTMASK = 32;
        private short SNSAMASK = 8;
        private short SPAMASK = 32;
        private short SPO2RATEMASK = 127;

        public SerialDataF8()
        {
        }

        public SerialDataF8(short paramShort1, short paramShort2, short paramShort3, short paramShort4)
        {
            this.byte1 = paramShort1;
            this.byte2 = paramShort2;
            this.byte3 = paramShort3;
            this.byte4 = paramShort4;
        }

        public bool GetARTF()
        {
            return (short)(byte1 & ARTFMASK) == ARTFMASK;
        }

        public string GetARTFString()
        {
            if (GetARTF())
            {
                return "Artifact Condition on each pulse";
            }
            else
            {
                return "Artifact Condition off";
            }
        }

        public short GetHeartRate()
        {
            // Builds a nine-bit value: the low two bits of byte1 become bits 7 and 8, and the low
            // seven bits of byte2 fill the rest. Example: byte1 0x81 and byte2 0x0A give (1 << 7)
            // | 10 = 138. The largest possible result is 511.
            return (short)((int)(((ushort)((int)(byte1 & HEARTRATEPART1MASK))) << 7) | (ushort)(((int)(byte2 & HEARTRATEPART2MASK))));
        }

        /// <summary>
        /// The LPRF, MPRF, OOT and ARTF flags read byte1; Lowbat, SNSA and SPA read byte4.
        /// </summary>
        public bool GetLowbat()
        {
            return (short)(byte4 & LOWBATMASK) == LOWBATMASK;
        }

        public string GetLowbatString()
        {
            if (GetLowbat())
            {
                return "Low Battery";
            }
            else
            {
                return "Battery Ok";
            }
        }

        public bool GetLPRF()
        {
            return (short)(byte1 & LPRFMASK) == LPRFMASK;
        }

        public string GetLPRFString()
        {
            if (GetLPRF())
            {
                return "Low Perfusion exists";
            }
            else
            {
                return "Low Perfusion does not exists";
            }
        }

        public bool GetMPRF()
        {
            return (short)(byte1 & MPRFASK) == MPRFASK;
        }

        public string GetMPRFString()
        {
            if (GetMPRF())
            {
                return "Marginal Perfusion exists";
            }
            else
            {
                return "Marginal Perfusion does not exists";
            }
        }

        public bool GetOOT()
        {
            return (short)(byte1 & OOTMASK) == OOTMASK;
        }

        public string GetOOTString()
        {
            if (GetOOT())
            {
                return "Pulse out of track";
            }
            else
            {
                return "Pulse Good";
            }
        }

        public bool GetSNSA()
        {
            return (short)(byte4 & SNSAMASK) == SNSAMASK;
        }

        public string GetSNSAString()
        {
            if (GetSNSA())
            {
                return "Finger Removed from device";
            }
            else
            {
                return "Finger inside device";
            }
        }

        public bool GetSPA()
        {
            return (short)(byte4 & SPAMASK) == SPAMASK;
        }

        public string GetSPAString()
        {
            if (GetSPA())
            {
                return "Smartpoint Algorithm used";
            }
            else
            {
                return "Smartpoint Algorithm not used";
            }
        }

        public short GetSp02Rate()
        {
            // Keeps the low seven bits of byte3, so the result is 0 to 127; e.g. 0xE1 gives 97.
            return (short)(byte3 & SPO2RATEMASK);
        }
    }
}
