/*
 * Tests the lock and read paths the device dialogs use. It drives the core's static entry points
 * (Para, DevCmd, DataReadTask) against the test device, then checks either the model's lock flag
 * or the events DataReceive raises. Lock state is polled on rel.Mess.i_activelock. Work-mode and
 * remote-control answers are caught by handlers subscribed only for the test, which push into
 * BlockingCollections so each assertion waits up to five seconds.
 */
using System.Collections.Concurrent;
using System.Threading;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>Device side of the device dialogs (lock / unlock, GPIO, COM), through the core to the stand-in.</summary>
    public class DeviceDialogsTests : StandInTest
    {
        [Fact]
        public void LockStateFollowsTheDevicesAnswers()
        {
            DevRelatedInfo rel = Connected(29);
            Assert.True(Para.DeviceLock("1234"));
            // The lock call returns once the command is sent, and the flag changes only when the
            // answer arrives, so the test polls instead of asserting at once.
            WaitFor(() => rel.Mess.i_activelock);
            Assert.True(rel.Mess.i_activelock);

            // A wrong password leaves it locked; the state read says so too.
            Assert.True(Para.DeviceUnLock("0000"));
            // A wrong password should change nothing, so there is no change to wait for; an
            // explicit state read and a fixed 500 ms pause give the answer time to arrive before
            // the check.
            Assert.True(DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_DEVICE_LOCK_STATE_GET, 0));
            Thread.Sleep(500);
            Assert.True(rel.Mess.i_activelock);

            Assert.True(Para.DeviceUnLock("1234"));
            WaitFor(() => !rel.Mess.i_activelock);
            Assert.False(rel.Mess.i_activelock);
        }
        [Fact]
        public void MainWindowReadsAnswerWithWorkModeAndRemoteControl()
        {
            DevRelatedInfo rel = Connected(29);
            var modes = new BlockingCollection<string>();
            var remotes = new BlockingCollection<ProRemoteCtrl>();
            DataReceive.AckEvents onMode = (k, err) => modes.Add(k);
            DataReceive.ReadRemoteCtrlFunc onRemote = (k, r) => remotes.Add(r);
            // These are static events shared by every test, so the finally block removes both
            // handlers and later tests don't fill these collections.
            DataReceive.ReadWorkModeEvents += onMode;
            DataReceive.ReadRemoteCtrl += onRemote;
            try
            {
                var dt = new DataReadTask();
                // Setting Matrix mode first gives the work-mode read a known value on the device;
                // the assertion checks only that the answer is keyed by this device's Guid.
                Assert.True(rel.SendCmd(ProtocolNode.Set_WorkMode_Single((int)ProWorkMode.Matrix), rel.Mess));
                Assert.True(dt.GetWorkMode(rel.Guid));
                Assert.True(modes.TryTake(out string key, 5000));
                Assert.Equal(rel.Guid, key);

                // Two non-default fields are written so the read-back can show that both made the
                // round trip through the device.
                Assert.True(DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_REMOTE_CTRL_SET, 0, new ProRemoteCtrl { IshardRightEnble = 1, Mic = 3 }));
                Assert.True(dt.GetRemoteCtrl(rel.Guid));
                Assert.True(remotes.TryTake(out ProRemoteCtrl back, 5000));
                Assert.Equal(1, back.IshardRightEnble);
                Assert.Equal(3, back.Mic);
            }
            finally
            {
                DataReceive.ReadWorkModeEvents -= onMode;
                DataReceive.ReadRemoteCtrl -= onRemote;
            }
        }
    }
}
