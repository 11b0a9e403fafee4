using System;

namespace Converter
{
    /// <summary>
    /// Carries the bytes of one received word to COM's ConverterReceived subscribers.
    /// </summary>
    public class RxEventArgs : EventArgs
    {
        public byte[] Buffer;

        public RxEventArgs(byte[] buffer)
        {
            Buffer = buffer;
        }
    }
}
