using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// FIR coefficient transfer of the FIR pages (FrmFIR, FrmNewFIR, FrmFIRDesigner, DevDataOpr): a FIR
    /// block is longer than a frame, so it travels in chunks of Order.FIR_LEN floats, each frame carrying
    /// the channel, the chunk index and the floats (the layout DataReceive reads into FIRDataSet).
    /// </summary>
    public static class FirTransfer
    {
        /// <summary>Number of chunks for count coefficients.</summary>
        public static int ChunkCount(int count)
        {
            return (int)((count + Order.FIR_LEN - 1) / Order.FIR_LEN);
        }

        /// <summary>
        /// Writes the coefficients of a channel (module index) with PL_FUN_FIR_DATA_SET frames, then
        /// PL_FUN_FIR_SET_END with the chunk count. False when the device has no session.
        /// </summary>
        public static bool Write(string key, ushort channel, IList<float> coefs)
        {
            int chunks = ChunkCount(coefs.Count);
            for (int i = 0; i < chunks; i++)
            {
                if (!WriteChunk(key, channel, i, coefs.Skip(i * (int)Order.FIR_LEN).Take((int)Order.FIR_LEN).ToArray())) return false;
            }
            return End(key, channel, chunks);
        }

        /// <summary>The PL_FUN_FIR_SET_END frame that closes a transfer of chunks chunks to the channel.</summary>
        public static bool End(string key, ushort channel, int chunks)
        {
            return DevCmd.Send(key, new DataFrame(CFunIndex.PL_FUN_FIR_SET_END, channel, BitConverter.GetBytes((ushort)chunks)));
        }

        /// <summary>One PL_FUN_FIR_DATA_SET frame: chunk index of the channel with its floats (at most Order.FIR_LEN).</summary>
        public static bool WriteChunk(string key, ushort channel, int index, float[] part)
        {
            byte[] data = new byte[4 + part.Length * 4];
            BitConverter.GetBytes(channel).CopyTo(data, 0);
            BitConverter.GetBytes((ushort)index).CopyTo(data, 2);
            Buffer.BlockCopy(part, 0, data, 4, part.Length * 4);
            return DevCmd.Send(key, new DataFrame(CFunIndex.PL_FUN_FIR_DATA_SET, channel, data));
        }

        /// <summary>One line of a coefficient file: the value in a form that reads back equal.</summary>
        public static string FormatCoef(float value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a coefficient file, one value a line; blank lines are skipped. res stays false if the
        /// file cannot be opened or a line is not a number; values read before a failure are returned.
        /// </summary>
        public static List<float> ReadFile(string fileName, ref bool res)
        {
            List<float> coefList = new List<float>();
            res = false;
            try
            {
                foreach (string str in File.ReadAllLines(fileName))
                {
                    if (!string.IsNullOrWhiteSpace(str))
                        coefList.Add(float.Parse(str.Trim(), CultureInfo.InvariantCulture));
                }
                res = true;
            }
            catch (Exception)
            {
            }
            return coefList;
        }

        /// <summary>
        /// Asks for count coefficients of a channel (the request DevDataOpr.GetWriteFirFrame queues); the
        /// device answers chunk by chunk (DataReceive.FirGetDataEvent), then PL_FUN_FIR_GET_END (FirGetEvent).
        /// </summary>
        public static bool Read(string key, ushort channel, int count)
        {
            return DevCmd.Send(key, DataFrame.GetReadDataFrame(channel, Order.CHANNEL_WR, count, Order.FIR_LEN));
        }
    }
}
