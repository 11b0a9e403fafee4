/*
 * Queues and sends SPI commands and matches each reply to the register that asked for it. Two
 * parallel lists, guarded by sendBufferLock, hold the pending register indices and their 'r' or
 * 'w' tags. Senders append to both lists and then send, while ConverterReceived removes one entry
 * per reply and writes read replies into that register's regState.
 */
using Converter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FS6500_2
{
    public class COMlayer
    {
        public COM comInterface;
        public List<int> regSendBuffer;
        public List<char> regSendBufferRegType;
        public Interface interf;
        /// <summary>
        /// Held while appending and sending, so a batch's entries are all queued before
        /// ConverterReceived can dequeue any of them.
        /// </summary>
        internal object sendBufferLock = new object();

        public COMlayer(Interface interf)
        {
            this.interf = interf;
            regSendBuffer = new List<int>();
            regSendBufferRegType = new List<char>();
        }

        public void SendAndSynchro(int nbReg, UInt64 cmd, int nbBytesToSend, char regType)
        {
            lock (sendBufferLock)
            {
                regSendBuffer.Add(nbReg);
                regSendBufferRegType.Add(regType);
                comInterface.SendNbAndRecordSPI(cmd, nbBytesToSend); // Warning if command bytes count don't match with SPIlength value. (in bits)
            }

        }

        public void SendAndSynchroBuf(List<int> nbsRegs, List<UInt64> nbsToSend, int nbBytesToSend, char regType)
        {
            lock (sendBufferLock)
            {
                foreach (var val in nbsRegs)
                {
                    regSendBuffer.Add(val);
                    regSendBufferRegType.Add(regType);
                }
                comInterface.SendNbsAndRecordSPI(nbsToSend, nbBytesToSend);
            }
        }

        /// <summary>
        /// A two-byte reply is read little-endian, so Buffer {0x34, 0x12} gives cmdWord 0x1234. The
        /// status field is cut out by shifting right by startShift bits and keeping the low length
        /// bits: with startShift 8 and length 4 that gives 0x2.
        /// </summary>
        public void ConverterReceived(object sender, RxEventArgs args) // Command worder
        {
            UInt64 cmdWord = 0;
            UInt64 cmdWordShifted = 0;
            UInt64 selectMask = 0;
            int index = 0;

            if (args.Buffer.Count() == 2)
            {
                cmdWord = Convert.ToUInt64(args.Buffer[1] << 8 | args.Buffer[0]);

                cmdWordShifted = cmdWord >> interf.statusParams.startShift;
                for (int i = 0; i < interf.statusParams.length; i++)
                {
                    selectMask |= Convert.ToUInt64(1 << i);
                }
                cmdWordShifted &= selectMask;

                // UpdateGUI
                interf.regStatus.regState = cmdWordShifted;
            }

            lock (sendBufferLock)
            {
                // Replies come in send order, so each is paired with the oldest pending command.
                // If the list lengths differ, the pairing is lost, so both lists are dropped
                // instead of matched.
                if ((regSendBuffer.Count > 0) && (regSendBuffer.Count == regSendBufferRegType.Count))
                {
                    // The oldest entry is consumed for each reply; entries tagged 'w' are removed
                    // without writing any register.
                    index = regSendBuffer.First();
                    if (regSendBufferRegType.First() == 'r')
                    {
                        interf.regsRead.ElementAt(index).regState = cmdWord;
                    }

                    regSendBuffer.RemoveAt(0);
                    regSendBufferRegType.RemoveAt(0);
                }
                else
                {
                    regSendBuffer.Clear(); // Emergency clear system due to TO.
                    regSendBufferRegType.Clear();
                }

                // Caps the backlog: past 256 unanswered entries both lists are dropped together,
                // which keeps them the same length.
                if (regSendBuffer.Count > 256)
                {
                    regSendBuffer.Clear();
                    regSendBufferRegType.Clear();
                }
            }
        }
    }
}
