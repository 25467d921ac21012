using System.IO;
using DevOperate;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    // The NetDev table BiultNet keeps of the found devices: a new device is inserted with the next ID, a found one
    // is updated under its ID.
    public class NetDevTableTests
    {
        [Fact]
        public void InsertGivesNextIdAndUpdateReplacesTheRowOfThatId()
        {
            string path = Path.GetTempFileName();
            File.Delete(path);
            try
            {
                var db = new JsonDb(path);
                Assert.Empty(db.Table<NetDev>());
                db.Insert(new NetDev { DbMac = "127.0.0.1:5000", Name = "A" });
                db.Insert(new NetDev { DbMac = "127.0.0.1:5001", Name = "B" });
                db.Update(new NetDev { ID = 1, DbMac = "127.0.0.1:5000", Name = "A2" });
                // a row whose ID the table lacks changes nothing
                db.Update(new NetDev { ID = 9, DbMac = "x", Name = "X" });

                var rows = new JsonDb(path).Table<NetDev>();
                Assert.Equal(2, rows.Count);
                Assert.Equal(new[] { 1, 2 }, new[] { rows[0].ID, rows[1].ID });
                Assert.Equal("A2", rows[0].Name);
                Assert.Equal("127.0.0.1:5001", rows[1].DbMac);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
