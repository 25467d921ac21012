using System.Collections.Concurrent;
using System.Linq;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The main window's device side: adding a device of a chosen product offline (the new-device menu), the work mode read.</summary>
    public class MainWindowTests : StandInTest
    {
        [Fact]
        public void WorkModeReadKeepsWhatTheDeviceAnswers()
        {
            var rel = Register(29);
            var answers = new BlockingCollection<string>();
            DataReceive.AckEvents onMode = (k, err) => answers.Add(k);
            DataReceive.ReadWorkModeEvents += onMode;
            try
            {
                Assert.True(rel.SendCmd(ProtocolNode.Set_WorkMode_Single(4), rel.Mess));
                Assert.True(new DataReadTask().GetWorkMode(rel.Guid));
                Assert.True(answers.TryTake(out string key, 5000));
                Assert.Equal(rel.Guid, key);
                Assert.Equal(4, DataReceive.WorkModes[rel.Guid]);
            }
            finally
            {
                DataReceive.ReadWorkModeEvents -= onMode;
            }
        }

        [Fact]
        public void NewDeviceMenuAddsAnOfflineDeviceWithItsProductsModel()
        {
            // the menu lists each product the factory knows, under its name
            var names = DevLink.DevLinks.Select(d => d.NewDev).Distinct().Where(k => DataControlFactory.KeyMap.ContainsKey(k)).ToList();
            Assert.NotEmpty(names);
            string name = names[0];
            uint proid = DataControlFactory.KeyMap[name];
            Assert.Equal(name, Content.BasicConfig.DevNameExCommon[name]);

            DevRelatedInfo first = DataControlFactory.CreateDataManager(name, out string key).ReadDeviceInf(key);
            DevRelatedInfo second = DataControlFactory.CreateDataManager(name, out string key2).ReadDeviceInf(key2);
            Assert.NotEqual(key, key2);
            Assert.Same(first, CSysMess.GuidAndDevRel[key]);
            Assert.Equal(proid, first.DevId);
            Assert.Equal(name, first.DeviceName);
            // its model holds a block per module row of the product; it has no session
            Assert.Equal(CSysMess.ModuleDt[proid].Select(r => r.mdindex).Distinct().Count(), first.Mess.Blocks.Count);
            Assert.Equal(0xff, DevUdp.getAdress(first));
            Assert.NotSame(first.Mess, second.Mess);
        }
    }
}
