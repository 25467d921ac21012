namespace DevOperate.MessageObjs
{
    /// <summary>What happened to DevMess.Mess, the block CSysMess.CurDMChanged reports.</summary>
    public enum DevMessType { SendSuccess, ReceiveSuccess }

    /// <summary>Units of a delay as the delay page writes them after a value.</summary>
    public enum ValueUnit { ms, cm, m, ft }
}
