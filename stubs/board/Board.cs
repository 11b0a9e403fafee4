// Stand-in for the USB-serial converter board (VID 2504, PID 0300): a device is not rebuilt. It
// makes a pseudo-terminal pair with socat, whose program end is a /dev/ttyUSB* link that Mono's
// SerialPort lists, writes the registry entry COM.ComPortNames looks for, and answers what it is
// sent: configuration frames as the board does, SPI words as a small register device, other data
// as an echo. It prints every frame and data word it receives.
// Usage: mono Board.exe [port link, default /dev/ttyUSB9]
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

class Board
{
    static readonly int[] KNOWN_IDS = { 1, 2, 3, 4, 10, 20, 21, 22, 23, 24, 30, 31, 32, 33, 34, 35,
        40, 41, 42, 43, 60, 61, 62, 63, 80, 81, 82, 100, 101, 102 };

    static Stream port;
    static byte mode;                           // interface: 1 SPI, 2 UART, 3 I2C, 4 quad
    static byte[] settings = new byte[256];     // byte0 of each setting frame, by id
    static byte[] gpioDirection = new byte[9];
    static byte[] gpioState = new byte[9];
    static uint[] analogOut = new uint[4];
    static byte[] registers = new byte[64];     // SPI device; the status is register 0

    static void Main(string[] args)
    {
        string link = args.Length > 0 ? args[0] : "/dev/ttyUSB9";
        string boardEnd = Path.Combine(Path.GetTempPath(), "converter-board-" + Path.GetFileName(link));

        Process.Start("socat", "pty,raw,echo=0,link=" + link + " pty,raw,echo=0,link=" + boardEnd);
        while (!File.Exists(link) || !File.Exists(boardEnd))
        {
            Thread.Sleep(50);
        }

        RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\VID_2504&PID_0300\STANDIN_" + Path.GetFileName(link) + @"\Device Parameters");
        key.SetValue("PortName", link);
        key.Close();

        port = new FileStream(boardEnd, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
        Console.WriteLine("board ready on " + link);

        byte[] buffer = new byte[4096];
        while (true)
        {
            int count = port.Read(buffer, 0, buffer.Length);
            Received(buffer.Take(count).ToArray());
        }
    }

    static bool IsFrame(byte[] data, int offset)
    {
        int sum = data[offset] + data[offset + 1] + data[offset + 2] + data[offset + 3] + data[offset + 4];
        return (sum & 255) == data[offset + 5] && KNOWN_IDS.Contains(data[offset]);
    }

    /// <summary>
    /// A whole number of valid frames with known ids is configuration; anything else is data.
    /// </summary>
    static void Received(byte[] data)
    {
        bool frames = data.Length % 6 == 0;
        for (int offset = 0; frames && offset < data.Length; offset += 6)
        {
            frames = IsFrame(data, offset);
        }

        if (frames)
        {
            for (int offset = 0; offset < data.Length; offset += 6)
            {
                Frame(data[offset], data[offset + 1], data[offset + 2], data[offset + 3], data[offset + 4]);
            }
        }
        else
        {
            Data(data);
        }
    }

    static void Frame(byte id, byte byte0, byte byte1, byte byte2, byte byte3)
    {
        Console.WriteLine("frame {0}: {1} {2} {3} {4}", id, byte0, byte1, byte2, byte3);
        settings[id] = byte0;

        if (id >= 1 && id <= 4)
        {
            mode = id;
            Answer(FrameBytes(1, mode, 0, 0, 0));
        }
        else if ((id == 40 || id == 41) && byte0 < 9)
        {
            if (id == 40)
            {
                gpioDirection[byte0] = byte1;
            }
            else
            {
                gpioState[byte0] = byte1;
            }
            Answer(GpioFrame(byte0));
        }
        else if (id >= 60 && id <= 63)
        {
            analogOut[id - 60] = (uint)(byte0 << 24 | byte1 << 16 | byte2 << 8 | byte3);
        }
        else if (id == 82)
        {
            byte[] answer = new byte[0];
            for (byte pin = 0; pin < 9; pin++)
            {
                answer = answer.Concat(GpioFrame(pin)).ToArray();
            }
            for (int k = 0; k < 10; k++)
            {
                uint value = k < 4 ? analogOut[k] : 0;
                answer = answer.Concat(FrameBytes((byte)(70 + k), (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value)).ToArray();
            }
            Answer(answer);
        }
        else if (id == 100)
        {
            Answer(FrameBytes(1, mode, 0, 0, 0));
        }
        else if (id == 101 || id == 102)
        {
            int first = id == 101 ? 20 : 30;
            byte[] answer = new byte[0];
            for (int setting = first; setting < first + 5; setting++)
            {
                answer = answer.Concat(FrameBytes((byte)setting, settings[setting], 0, 0, 0)).ToArray();
            }
            Answer(answer);
        }
    }

    /// <summary>
    /// In SPI mode with 16-bit words (length index 1): bit 15 set writes bits 7..0 to the register
    /// at bits 14..9; every word is answered with (status &lt;&lt; 8) | register. Other data is echoed.
    /// </summary>
    static void Data(byte[] data)
    {
        if (mode == 1 && settings[22] == 1 && data.Length % 2 == 0)
        {
            byte[] answer = new byte[data.Length];
            for (int i = 0; i < data.Length; i += 2)
            {
                int word = data[i] << 8 | data[i + 1];
                int address = (word >> 9) & 0x3F;
                if ((word & 0x8000) != 0)
                {
                    registers[address] = (byte)word;
                }
                answer[i] = registers[0];
                answer[i + 1] = registers[address];
                Console.WriteLine("SPI word 0x{0:X4}: {1} address {2}, answer 0x{3:X2}{4:X2}", word, (word & 0x8000) != 0 ? "write" : "read", address, answer[i], answer[i + 1]);
            }
            Answer(answer);
        }
        else
        {
            Console.WriteLine("data (mode {0}): {1}, echoed", mode, BitConverter.ToString(data));
            Answer(data);
        }
    }

    static byte[] GpioFrame(byte pin)
    {
        return FrameBytes(40, pin, gpioDirection[pin], gpioState[pin], 0);
    }

    static byte[] FrameBytes(byte id, byte byte0, byte byte1, byte byte2, byte byte3)
    {
        return new byte[] { id, byte0, byte1, byte2, byte3, (byte)((id + byte0 + byte1 + byte2 + byte3) & 255) };
    }

    static void Answer(byte[] answer)
    {
        port.Write(answer, 0, answer.Length);
        port.Flush();
    }
}
