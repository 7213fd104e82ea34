/*
 * Enumerates the four possible results of validating a case ID file, with None marking a file that
 * passed.
 */
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Nova.trAccess.Excel
{
    public enum CaseIDFileErrorType
    {
        FileTypeError,//文件类型错误（非text/dat）
        FileDataError,//文件数据错误（无B字段或字段为空）
        CaseIDisNone,//指定caseid或B2字段无法匹配，树中caseid为空
        None//正确文件
    }
}
