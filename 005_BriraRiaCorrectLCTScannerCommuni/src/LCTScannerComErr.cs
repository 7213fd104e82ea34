/*
 * Result codes for scanner communication calls; only zero signals success.
 */
using System.Windows.Forms;

namespace BriraRia.Correct.LCTScannerCommunicate
{
    /// <summary>
    /// Lct显示扫描矫正通讯错误码
    /// </summary>
    public enum LCTScannerComErr
    {
        Success = 0,
        NetError = 1,
        TimeOut = 2,
        ParaError = 3,
    }
}
