using DevOperate;

namespace WpfApp.Operation
{
    /// <summary>What the device works as: the main window keeps pages of a device in a work mode other than 0 closed.</summary>
    public static class AdaptDevice
    {
        /// <summary>The work mode the device guid last answered (0 when it has not answered); false when it has not.</summary>
        public static bool GetActModel(string guid, out uint actionModel)
        {
            bool known = DataReceive.WorkModes.TryGetValue(guid, out byte mode);
            actionModel = mode;
            return known;
        }
    }
}
