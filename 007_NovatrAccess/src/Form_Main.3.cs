/*
 * Declares the private delegate types Form_Main uses for progress display, status counts, grid
 * drawing and message popups, plus a public SaveFileMode enum that separates saving one file, with
 * or without allowed name reuse, from saving several files.
 */
using System.Windows.Forms;
using Nova.trAccess.Excel;
using Nova.Windows.Forms;

namespace Nova.trAccess
{
    public partial class Form_Main : Form
    {
        #region 进度条

        private delegate void NoParasDelegate();//无参数委托

        private delegate void ShowProcessTextDelegate(string processText, bool isShowCancelBtn, bool isShowPauseButton);//展示进度

        /// <summary>
        /// 自动刷新过程中的状态栏文本
        /// </summary>
        private delegate void RefreshProcessTextDelegate(string processText);

        #endregion

        #region 设置状态信息

        private delegate void SetStateInfoDel(int count, int errCount);

        #endregion

        #region 绘制表格

        private delegate void DrawGridDel();

        #endregion

        #region 弹窗提示

        private delegate void ShowMessageDel(string strMsg, string title);

        #endregion

    }

    /// <summary>
    /// The values are fixed explicitly at 0, 1 and 2, so casting an integer to this enum yields the
    /// same mode even if members are reordered.
    /// </summary>
    public enum SaveFileMode
    {
        /// <summary>
        /// 需保存为单一文件、文件名不能与已有文件名重复
        /// </summary>
        SingleFile = 0,

        /// <summary>
        /// 需保存为单一文件、但可以与已有文件名重复
        /// </summary>
        SingleFileHas = 1,

        /// <summary>
        /// 需保存为多个文件
        /// </summary>
        MultyFile = 2
    }
}
