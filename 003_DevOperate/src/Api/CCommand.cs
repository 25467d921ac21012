using DevOperate;

namespace AppHelper
{
    /// <summary>The device a channel control works on.</summary>
    public static class CCommand
    {
        /// <summary>The selected device: input and output channels (channelType) both belong to it.</summary>
        public static DevRelatedInfo GetDevRelatedInfo(string channelType)
        {
            return CSysMess.CurDevRelated;
        }
    }
}
