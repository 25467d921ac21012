using DevOperate;

namespace WpfApp
{
    /// <summary>The current device and its model, as the controls name them (the same objects as CSysMess's).</summary>
    public static class WpfApplication
    {
        public static DevMess CurMess { get { return CSysMess.CurMess; } }

        public static DevRelatedInfo CurDevRel { get { return CSysMess.CurDevRel; } }
    }
}
