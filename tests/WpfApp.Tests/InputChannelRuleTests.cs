using System.Collections.Concurrent;
using System.Collections.Generic;
using DevOperate;
using WpfApp.Form;
using Xunit;

namespace WpfApp.Tests
{
    // The input page's channel rule: a Mic/Line or NG change goes to the channel and the channels linked with it.
    public class InputChannelRuleTests
    {
        [Fact]
        public void InputChangeReachesLinkedChannelsOfTheCurrentDeviceOnly()
        {
            CSysMess.CurMess = new DevMess { GUID = "dev-a" };
            CSysMess.GroupList = new ConcurrentBag<DevLinkGroup>
            {
                new DevLinkGroup { Guid = "dev-a", chans = new List<string> { "CH1", "CH3" } },
                new DevLinkGroup { Guid = "dev-b", chans = new List<string> { "CH1", "CH4" } },
            };
            Assert.Equal(new[] { "CH1", "CH3" }, DataHelper.GetSyncChannel("CH1"));
            Assert.Equal(new[] { "CH3", "CH1" }, DataHelper.GetSyncChannel("CH3"));
            // A channel in no group of this device goes alone.
            Assert.Equal(new[] { "CH4" }, DataHelper.GetSyncChannel("CH4"));
        }
    }
}
