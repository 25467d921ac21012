namespace WpfApp.Control
{
    /// <summary>The fixed strings of the channel strips (GainControl): keys, device types, texts.</summary>
    public static class Str
    {
        public const string ControlTypeIn = ControlType.In;
        public const string ControlTypeOut = ControlType.Out;
        public const string Dante = "Dante";
        public const string none = "none";
        public const string Empty = "";
        /// <summary>The group buttons' names: GroupName + 'A', 'B', ...</summary>
        public const string GroupName = "btnGroup";
        public const string IsMultipleSelecte = "IsMultipleSelecte";
        public const string VUToolTip = "VU";
        public const string DLY = "DLY";
        public const string Settings = "Settings";
        /// <summary>Device types (DevMess.DevType) and the strips' fixed channel type number.</summary>
        public const string S4XX = "4XX";
        public const string S332 = "332";
        public const string S1 = "1";
    }

    /// <summary>The kinds of selected strip (inputs, outputs) and the call-log setting key.</summary>
    public static class ControlType
    {
        public const string In = "In";
        public const string Out = "Out";
        public const string Record = "Record";
    }
}
