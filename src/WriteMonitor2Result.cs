namespace lorrevia.com.UCS.WebGate
{
    /// <summary>
    /// Outcome of a monitor write; values are explicit, so keep them fixed wherever they are cast
    /// to int.
    /// </summary>
    public enum WriteMonitor2Result
    {
        /// <summary>
        /// Ok(100)かGvMsgShowYesno(1000) かつ SQLExceptionが発生していない場合
        /// </summary>
        Complete = 1000,
        /// <summary>
        /// リトライ回数の上限を超えていない場合（除外用）
        /// </summary>
        Retry = 2000,
        /// <summary>
        /// SQLExceptionが発生した場合
        /// </summary>
        SaveException = 3000,
        /// <summary>
        /// 上記以外
        /// </summary>
        Ignore = 4000,
    }
}
