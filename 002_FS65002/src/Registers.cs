using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FS6500_2
{
    /// <summary>
    /// One register row: its description from the XML file, its controls and its last state.
    /// </summary>
    public class RegRead
    {
        public List<string> name;
        public uint address;
        public bool visible;
        public bool enable;
        public UInt64 specialMask;
        public List<string> bits;
        public List<string> bitsHelp;
        public bool[] bitEnabled;
        public List<CheckBox> buttons;
        public Label regLabel;
        public CheckBox checkBox;
        public UInt64 regState;

        public bool GetBit(int n)
        {
            return ((regState >> n) & 1) == 1;
        }
    }

    /// <summary>
    /// A register row of the write side, whose state follows its bit buttons.
    /// </summary>
    public class RegWrite : RegRead
    {
        public bool secureBitsEnabled;

        /// <summary>
        /// Sets or clears bit n of regState, n being the button index.
        /// </summary>
        public void SetBit(int n, bool value)
        {
            if (value)
            {
                regState |= (UInt64)1 << n;
            }
            else
            {
                regState &= ~((UInt64)1 << n);
            }
        }
    }

    /// <summary>
    /// Values of the parity element of readRegsParameters and writeRegsParameters.
    /// </summary>
    public static class SPIcmdBits
    {
        public const int ODD_PARITY = 1;
        public const int EVEN_PARITY = 2;
    }
}
