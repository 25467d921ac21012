using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using APDefine;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The small FIR (FIN) page's device link (UP_SET, UP_USBControl, UpCoord) against the stand-in, and its coefficient file.</summary>
    public class FirPageTests : StandInTest
    {
        /// <summary>
        /// file is the coefficient file the tests write and load. file2 receives the export.
        /// </summary>
        private readonly string file = Path.GetTempFileName(), file2 = Path.GetTempFileName();

        public override void Dispose()
        {
            base.Dispose();
            File.Delete(file);
            File.Delete(file2);
        }

        /// <summary>Reads a FIN channel of the current device back as the page does; returns the bands' coefficients by band.</summary>
        private static ConcurrentDictionary<int, float[]> ReadBack(DevRelatedInfo rel, int channel, ushort md)
        {
            // The handler can fill the dictionary from a thread other than the test's. Data
            // arriving again for a band index replaces that band's earlier entry.
            var bands = new ConcurrentDictionary<int, float[]>();
            // Starts at -1 so that no channel number matches before the notification arrives.
            int done = -1;
            // The filter on both rel and the block md keeps data from other devices or channels
            // out of the result.
            DataReceive.FirGetDataEvents got = (r, fir) => { if (r == rel && fir.Channel == md) bands[fir.Index] = fir.Data; };
            DataReceive.Inst.FirGetDataEvent += got;
            // The page's notify callback reports the channel number once its read is complete.
            UP_USBControl.SET_NOTIFY_WND(UP_SET.wPCKernal, ch => done = ch);
            try
            {
                Assert.True(UP_SET.wDevEQ.ReadFIN(channel));
                WaitFor(() => done == channel);
            }
            finally
            {
                // Unsubscribing in finally stops the handler outliving this read, even when the
                // wait fails.
                DataReceive.Inst.FirGetDataEvent -= got;
            }
            Assert.Equal(channel, done);
            return bands;
        }

        [Fact]
        public void BandsLoadedFromTheCoefficientFileReadBackFromTheDevice()
        {
            DevRelatedInfo rel = Connected(29);
            // A blank line splits the file into presets: preset 0 is 0.5, -0.25, 0.125 and preset
            // 1 is 1 through 5.
            File.WriteAllText(file, "0.5\n-0.25\n0.125\n\n1\n2\n3\n4\n5\n");
            Assert.True(UP_SET.wKernal.LoadSmallFIRCoeffFile(file));
            Assert.True(UP_SET.LOAD_FIN_COEF_COMPLETE);

            // FIN channel 1 is the product's second FIR row; preset 0 as it is, preset 1 under a Hann window.
            Assert.True(UP_SET.wKernal.DevLoadSmallFINCoeff(0, 0, 0, 0, 0, 0, 1, UP_SET.curdev.DevAdress, UP_SET.curdev.ChipIDStr));
            // Band 3 takes preset 1 with the window flag set. Hann weights over 5 taps are 0, 0.5,
            // 1, 0.5, 0, so 1..5 becomes 0, 1, 3, 2, 0.
            Assert.True(UP_SET.wKernal.DevLoadSmallFINCoeff(3, 1, 1, 0, 0, 0, 1, UP_SET.curdev.DevAdress, UP_SET.curdev.ChipIDStr));
            // A preset the file lacks loads nothing.
            Assert.False(UP_SET.wKernal.DevLoadSmallFINCoeff(5, 2, 0, 0, 0, 0, 1, UP_SET.curdev.DevAdress, UP_SET.curdev.ChipIDStr));
            // FIN channel 1 is read from the OUT2 FIR block.
            var bands = ReadBack(rel, 1, Md(29, "FIR", "OUT2"));

            // Only bands 0 and 3 come back, because the failed load of preset 2 into band 5 left
            // nothing.
            Assert.Equal(new[] { 0, 3 }, bands.Keys.OrderBy(k => k));
            Assert.Equal(new[] { 0.5f, -0.25f, 0.125f }, bands[0]);
            Assert.Equal(new[] { 0f, 1f, 3f, 2f, 0f }, bands[3].Select(c => (float)Math.Round(c, 5)));
            // Arguments are the band, then the channel, as in the load calls. Band 3 was never
            // loaded on channel 0, so its tap count there is 0.
            Assert.Equal(3, UP_SET.wDevEQ.GetTap(0, 1));
            Assert.Equal(5, UP_SET.wDevEQ.GetTap(3, 1));
            Assert.Equal(0, UP_SET.wDevEQ.GetTap(3, 0));
        }

        [Fact]
        public void BypassedBandReadsBackOneTapAndReleasedItsCoefficients()
        {
            DevRelatedInfo rel = Connected(29);
            ushort md = Md(29, "FIR", "OUT1");
            File.WriteAllText(file, "0.75\n0.5\n0.25\n");
            Assert.True(UP_SET.wKernal.LoadSmallFIRCoeffFile(file));
            // Loads preset 0 into band 2 of channel 0 with no window.
            Assert.True(UP_SET.wKernal.DevLoadSmallFINCoeff(2, 0, 0, 0, 0, 0, 0, UP_SET.curdev.DevAdress, UP_SET.curdev.ChipIDStr));

            // A bypassed band reads back as the single coefficient 1.
            Assert.True(UP_SET.wDevEQ.SetFINBypass(2, 0, true));
            // A band whose state does not change sends nothing.
            Assert.False(UP_SET.wDevEQ.SetFINBypass(5, 0, false));
            Assert.Equal(new[] { 1f }, ReadBack(rel, 0, md)[2]);
            Assert.Equal(1, UP_SET.wDevEQ.GetTap(2, 0));

            // Clearing the bypass brings back preset 0's three coefficients.
            Assert.True(UP_SET.wDevEQ.SetFINBypass(2, 0, false));
            Assert.Equal(new[] { 0.75f, 0.5f, 0.25f }, ReadBack(rel, 0, md)[2]);
            Assert.Equal(3, UP_SET.wDevEQ.GetTap(2, 0));
        }

        [Fact]
        public void CoefficientFileImportedAndExportedIsUnchanged()
        {
            // The export has to match the text exactly, including the 1E-07 form, the blank
            // separator line and the final newline.
            string text = string.Join(Environment.NewLine, "0.5", "-0.000123456", "1E-07", "", "0.375", "42") + Environment.NewLine;
            File.WriteAllText(file, text);
            Assert.True(UP_SET.wKernal.LoadSmallFIRCoeffFile(file));
            Assert.True(UP_SET.wKernal.SaveSmallFineCoeffFile(file2));
            Assert.Equal(text, File.ReadAllText(file2));
            // The blank line yields two presets, of 3 and 2 coefficients.
            Assert.Equal(new[] { 3, 2 }, UP_SET.wKernal.Presets.Select(p => p.Length));

            // A line that is not a number: the file is refused and the sets held stay.
            File.AppendAllText(file, "x" + Environment.NewLine);
            // The refused load leaves preset 1 as the earlier load set it.
            Assert.False(UP_SET.wKernal.LoadSmallFIRCoeffFile(file));
            Assert.Equal(new[] { 0.375f, 42f }, UP_SET.wKernal.Presets[1]);
        }

        [Fact]
        public void RefreshAfterADeviceSwitchNeedsTheDeviceSession()
        {
            // The device is registered and selected without a TCP session. The refresh returns 1
            // until ConnectTCP opens one, then returns 0.
            DevRelatedInfo rel = Register(29, false);
            UpCoord.SelectNotityCoord(rel.Guid);
            Assert.Same(rel, CSysMess.CurDevRel);
            Assert.Equal(1, UP_USBControl.REFRESH_MESSAGE(UP_SET.wPCKernal));
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            Assert.Equal(0, UP_USBControl.REFRESH_MESSAGE(UP_SET.wPCKernal));
        }
    }
}
