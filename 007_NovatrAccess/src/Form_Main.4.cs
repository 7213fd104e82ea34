/*
 * Drives a form that splits one screen database into cabinet databases. Opening a source loads it
 * through _iFullScreenAccessor and records the screen's pixel width and height. Creating a grid
 * fills dataList with one ObjectInfo per cabinet, keyed "col-row", and hands it to the grid
 * control; after either step the row and column resolution sums are checked against the screen
 * size. Naming writes CabDBID into the selected cabinets in a chosen order. Splitting runs
 * StartDividing on a background thread, and the Cancel button sets _isDividingExit, while the
 * progress, status and record helpers move their UI work onto the UI thread with Invoke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Nova.Control.CorrectDataGridView;
using Nova.Database;
using Nova.Windows.Forms;

namespace Nova.trAccess
{
    public partial class Form_Main : Form
    {
        #region 字段

        /// <summary>屏体上的模组，键为 "col-row"</summary>
        private Dictionary<string, object> dataList = new Dictionary<string, object>();
        /// <summary>
        /// Screen width and height in pixels from the last successful source load.
        /// CheckCabinetResolution compares each row and column sum with them, and they stay 0 until
        /// a load succeeds.
        /// </summary>
        private long _pixelCols;
        private long _pixelRows;
        /// <summary>
        /// Starts as DB and changes only after a source database loads successfully, when it takes
        /// that file's type.
        /// </summary>
        private EnumFileType screenType = EnumFileType.DB;
        private Color _baseBackColor = Color.White;
        private float _gridZoomRatio = 1f;
        private int _baseRatioValue = 10;
        private char[] symbol = { '-', '_' };
        /// <summary>
        /// When true, GetCabinetName ignores any digits in the typed name and numbers from 1 after
        /// the full name.
        /// </summary>
        private bool _notExistNumber;
        private List<string> _preSelectList = new List<string>();
        /// <summary>每个模组的处理结果，键为 "col-row"</summary>
        private Dictionary<string, string> _recordInfo = new Dictionary<string, string>();
        private int count;
        private int errCount;
        private bool isConvert;
        private string Description;
        private string _strBasePassWord = "trAccess";
        private FullScreenAccessor _iFullScreenAccessor = new FullScreenAccessor();
        private CabinetScreenAccessor _iFullScreenAccessorTarget = new CabinetScreenAccessor();
        /// <summary>
        /// Mirrors comboBox_SaveFileMode by casting its index, so the enum's values must follow the
        /// order of the combo's items.
        /// </summary>
        private SaveFileMode _saveFileMode = SaveFileMode.SingleFile;
        /// <summary>
        /// Written on the UI thread by the start and cancel buttons; it is volatile so that a read
        /// on another thread sees the latest write.
        /// </summary>
        private volatile bool _isDividingExit;

        #endregion

        #region 属性

        private long PixelCols
        {
            get { return _pixelCols; }
            set { _pixelCols = value; }
        }

        private long PixelRows
        {
            get { return _pixelRows; }
            set { _pixelRows = value; }
        }

        #endregion

        #region 提示信息

        private string str_Title = "Screen to cabinets";
        private string str_ImportDbTitle = "Cabinet resolution";
        private string str_CheckResolution = "Checking the cabinets' resolution...";
        private string str_ResolutionNotSet = "This cabinet has no resolution: ";
        private string str_ColResolutionNotSetOver = "The cabinets' widths do not add up to the screen's width in row ";
        private string str_RowResolutionNotSetOver = "The cabinets' heights do not add up to the screen's height in column ";
        private string str_InitingCabinetPosition = "Placing the cabinets on the screen...";
        private string str_SelectDivideCabinetFirst = "Select the cabinets to split off first.";
        private string strNoCabinetName = "A selected cabinet has no name.";
        private string str_CabinetNameRepeat = "This cabinet name is used more than once: ";
        private string str_CreateDBError = "The target database could not be created.";
        private string str_LoadDBErrReCreate = "The target database could not be loaded or written.";
        private string str_LoadDbNotCabinetDB = "The target database is not a cabinet database.";
        private string str_DbFileNotExist = "The target database does not exist.";
        private string str_TargetDBIsBusy = "A target database of type EDB or MDF cannot be written.";
        private string str_DividingData = "Splitting off cabinet ";
        private string str_NotSetCabinetName = "No cabinet name";
        private string str_CreateDBErrReason = "Creating the database failed: ";
        private string str_CreateDBErr = "A cabinet database could not be created.";
        private string str_CreateLoadErr = "Loading the database failed: ";
        private string str_ReadScreenDataErr = "Reading the screen's coefficients failed: ";
        private string str_ReadCabinetCoefFail = "Could not read the coefficients of cabinet ";
        private string str_DeleteCorrectRecordFail = "Deleting the old record failed: ";
        private string str_DeleteCorrectRecord = "Could not delete the old record of cabinet ";
        private string str_AddCorrectRecordFail = "Adding the record failed: ";
        private string str_AddCorrectRecord = "Could not add the record of cabinet ";
        private string str_WriteCoefFail = "Writing the coefficients failed: ";
        private string str_Success = "Written";
        private string str_DividingFailure = "The split ended with a failure.";
        private string str_DividingSuccess = "The split is done.";
        private string str_Zooming = "Zooming...";
        private string str_CabinetNameModeIsHas = "A cabinet already has one of these names; choose another first name.";
        private string str_CabinetNameIsHas = "Another cabinet already has this name.";
        private string str_Reslution = "Enter a cabinet resolution greater than 0.";
        private string str_SelectCabinetFirst = "Select cabinets first.";
        private string str_SelectOneCabinetFirstWithRow = "Select one cabinet of the row first.";
        private string str_SelectOneCabinetFirstWithCol = "Select one cabinet of the column first.";
        private string str_RowSetOver = "Every cabinet of this row already has a resolution.";
        private string str_ColSetOver = "Every cabinet of this column already has a resolution.";
        private string str_CreateGridFirst = "Create the cabinet grid first.";
        private string str_Number = "Set name";
        private string str_SourceTypeError = "A source database is a .db, .mdb, .mdf or .edb file.";
        private string str_SourceLoadFail = "The source database could not be opened: ";
        private string str_ScreenSize = "Screen: {0} x {1}";
        private string str_ResolutionFits = "Every row and column of cabinets fits the screen.";
        /// <summary>
        /// Placeholders are the screen width, the misfit rows, the screen height and the misfit
        /// columns; each entry is a 1-based index with its sum, such as 2 (1440).
        /// </summary>
        private string str_ResolutionMisfit = "Rows not {0} wide: {1}    Columns not {2} high: {3}";
        private string str_StateInfo = "Cabinets: {0}    Failed: {1}";

        #endregion

        #region 构造函数

        public Form_Main()
        {
            InitializeComponent();
            // Both naming combos start on their first item, which is by rows from the top left
            // corner.
            comboBox_SetCabinetNameMode.SelectedIndex = 0;
            comboBox_SelectStartVertex.SelectedIndex = 0;
            // Setting the index raises SelectedIndexChanged, which writes the same value back into
            // _saveFileMode.
            comboBox_SaveFileMode.SelectedIndex = (int)_saveFileMode;
            SetCabinetNameMode();
        }

        #endregion

        #region 事件

        private void button_OpenSource_Click(object sender, EventArgs e)
        {
            string path = textBox_SourcePath.Text.Trim();
            // An unknown extension stops here, before any load is tried.
            EnumFileType fileType = FileProperty.IsAllowedExtension(path);
            if (fileType == EnumFileType.Unknown)
            {
                ShowMessage(str_SourceTypeError, str_Title);
                return;
            }
            long cols, rows;
            // Description is an out argument, so it is overwritten even when the load fails; cols
            // and rows are applied only on success.
            DBOperationType res = _iFullScreenAccessor.LoadDatabase(path, _strBasePassWord, out Description, out cols, out rows);
            if (res != DBOperationType.SUCCESS)
            {
                ShowMessage(str_SourceLoadFail + res, str_Title);
                return;
            }
            // State changes only after success, so a failed open leaves the previous screen size
            // and type in place.
            screenType = fileType;
            PixelCols = cols;
            PixelRows = rows;
            label_ScreenSize.Text = string.Format(str_ScreenSize, cols, rows);
            CheckCabinetResolution();
        }

        private void button_CreateGrid_Click(object sender, EventArgs e)
        {
            int cols = (int)numericUpDown_CabinetCols.Value;
            int rows = (int)numericUpDown_CabinetRows.Value;
            // Clearing drops every earlier cabinet along with its name and resolution. Keys are
            // column-row, so a 3 by 2 grid makes 0-0, 1-0, 2-0, 0-1, 1-1 and 2-1.
            dataList.Clear();
            for (int j = 0; j < rows; j++)
            {
                for (int i = 0; i < cols; i++)
                {
                    string key = string.Format("{0}-{1}", i, j);
                    dataList[key] = new ObjectInfo { Key = key, CabColIndex = i, CabRowIndex = j, BackColor = _baseBackColor };
                }
            }
            // The control is initialised before the check, which walks the control's ScannerCols
            // and ScannerRows.
            correctDataGrideView.InitDataGrid(dataList, cols, rows);
            CheckCabinetResolution();
        }

        private void hScrollBar_ZoomRatio_ValueChanged(object sender, EventArgs e)
        {
            Zoom();
        }

        private void button_SetCabinetName_Click(object sender, EventArgs e)
        {
            RefreshManaulCabinetName(textBox_CabinetName.Text.Trim());
        }

        private void comboBox_SaveFileMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            _saveFileMode = (SaveFileMode)comboBox_SaveFileMode.SelectedIndex;
        }

        private void button_StartDividing_Click(object sender, EventArgs e)
        {
            // The flag and the record list are reset before the thread starts, so an earlier
            // cancel does not carry over and the list starts empty.
            _isDividingExit = false;
            _recordInfo.Clear();
            ShowRecordInfo();
            // IsBackground lets the process exit while a split is still running.
            new Thread(StartDividing) { IsBackground = true }.Start();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Only raises the flag and hides the panel; it does not wait for the worker thread.
            _isDividingExit = true;
            CloseProcessingText();
        }

        #endregion

        #region 进度条与提示

        void ShowMessage(string strMsg, string title)
        {
            // The message box is shown on the UI thread, and because Invoke is synchronous a
            // worker thread's call blocks until the box returns.
            if (InvokeRequired)
            {
                Invoke(new ShowMessageDel(ShowMessage), strMsg, title);
                return;
            }
            CustomMessageBox.ShowTopMostCustomMessageBox(this, strMsg, title, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Shows the processing display; nothing here pauses, so isShowPauseButton shows nothing.
        /// </summary>
        void ShowProcessingTextDialog(string processText, bool isShowCancelBtn, bool isShowPauseButton)
        {
            // Touches controls directly, so it must run on the UI thread; code on other threads
            // goes through ShowProcessingTextDialogMt.
            label_ProcessText.Text = processText;
            button_Cancel.Visible = isShowCancelBtn;
            panel_Process.Visible = true;
            panel_Process.BringToFront();
        }

        void ShowProcessingTextDialogMt(string processText, bool isShowCancelBtn, bool isShowPauseButton)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowProcessTextDelegate(ShowProcessingTextDialog), processText, isShowCancelBtn, isShowPauseButton);
            }
            else
            {
                ShowProcessingTextDialog(processText, isShowCancelBtn, isShowPauseButton);
            }
        }

        void RefreshProcessText(string processText)
        {
            if (InvokeRequired)
            {
                Invoke(new RefreshProcessTextDelegate(RefreshProcessText), processText);
                return;
            }
            label_ProcessText.Text = processText;
        }

        void CloseProcessingText()
        {
            if (InvokeRequired)
            {
                Invoke(new NoParasDelegate(CloseProcessingText));
                return;
            }
            panel_Process.Visible = false;
        }

        void SetStateInfo(int count, int errCount)
        {
            if (InvokeRequired)
            {
                Invoke(new SetStateInfoDel(SetStateInfo), count, errCount);
                return;
            }
            toolStripStatusLabel_State.Text = string.Format(str_StateInfo, count, errCount);
        }

        void AddRecordInfo(string key, string info)
        {
            // The entry replaces any earlier one with the same key. The store happens on the
            // calling thread, and only the redraw of the list moves to the UI thread.
            _recordInfo[key] = info;
            if (InvokeRequired)
            {
                Invoke(new NoParasDelegate(ShowRecordInfo));
            }
            else
            {
                ShowRecordInfo();
            }
        }

        void ShowRecordInfo()
        {
            // Rebuilds the whole list from _recordInfo in the dictionary's enumeration order. It
            // touches the list box directly, so it must run on the UI thread.
            listBox_Record.Items.Clear();
            foreach (KeyValuePair<string, string> item in _recordInfo)
            {
                listBox_Record.Items.Add(item.Key + ": " + item.Value);
            }
        }

        #endregion

        #region 分辨率与名称

        /// <summary>
        /// Shows the rows whose widths and the columns whose heights don't add up to the screen.
        /// </summary>
        void CheckCabinetResolution()
        {
            List<string> rows = new List<string>();
            List<string> cols = new List<string>();
            for (int j = 0; j < correctDataGrideView.ScannerRows; j++)
            {
                // Only cabinets with IsShowText count, and a hidden one adds 0. For example, a
                // 1920-wide screen with a row of four 480-wide cabinets sums to 1920 and passes;
                // hide one and the row is listed as 1 (1440).
                int sum = 0;
                for (int i = 0; i < correctDataGrideView.ScannerCols; i++)
                {
                    // Every key from 0-0 up to the control's last column and row must be in
                    // dataList, or the indexer throws KeyNotFoundException.
                    ObjectInfo info = dataList[string.Format("{0}-{1}", i, j)] as ObjectInfo;
                    sum += info.IsShowText ? info.PixColsInCab : 0;
                }
                // Before any source is opened PixelCols is 0, so any row with a nonzero sum is
                // listed.
                if (sum != PixelCols)
                {
                    rows.Add(string.Format("{0} ({1})", j + 1, sum));
                }
            }
            for (int i = 0; i < correctDataGrideView.ScannerCols; i++)
            {
                int sum = 0;
                for (int j = 0; j < correctDataGrideView.ScannerRows; j++)
                {
                    ObjectInfo info = dataList[string.Format("{0}-{1}", i, j)] as ObjectInfo;
                    sum += info.IsShowText ? info.PixRowsInCab : 0;
                }
                if (sum != PixelRows)
                {
                    cols.Add(string.Format("{0} ({1})", i + 1, sum));
                }
            }
            // Two empty lists give the fit message; otherwise both lists are shown, and either of
            // them may be empty.
            label_CheckInfo.Text = rows.Count + cols.Count == 0 ? str_ResolutionFits
                : string.Format(str_ResolutionMisfit, PixelCols, string.Join(", ", rows), PixelRows, string.Join(", ", cols));
        }

        /// <summary>
        /// 自动编号时才可选择顺序与起始角
        /// </summary>
        void SetCabinetNameMode()
        {
            comboBox_SetCabinetNameMode.Enabled = radioButton_Auto.Checked;
            comboBox_SelectStartVertex.Enabled = radioButton_Auto.Checked;
        }

        /// <summary>
        /// By hand each selected cabinet gets the name. Automatically the selected cabinets are
        /// numbered on from the name's last number, padded to numberWidth, by rows or columns from
        /// the chosen corner; a name without a number gets 1, 2, ... appended.
        /// </summary>
        void GetCabinetName(string cabinetName, int numberWidth)
        {
            List<object> list = correctDataGrideView.GetSelectDataGrid();
            // With nothing selected, a message is shown and nothing is renamed.
            if (list.Count == 0)
            {
                ShowMessage(str_SelectCabinetFirst, str_Title);
                return;
            }

            string prefix = cabinetName;
            string suffix = "";
            long number = 1;
            // RightToLeft makes the match the last run of digits. For example, A05B splits into
            // prefix A, number 5 and suffix B, and with numberWidth 2 the names are A05B, A06B,
            // A07B. A digit run beyond long's range makes long.Parse throw OverflowException.
            Match last = Regex.Match(cabinetName, "[0-9]+", RegexOptions.RightToLeft);
            if (!_notExistNumber && last.Success)
            {
                prefix = cabinetName.Substring(0, last.Index);
                suffix = cabinetName.Substring(last.Index + last.Length);
                number = long.Parse(last.Value);
            }

            // The corner index follows the combo's items: 0 top left, 1 top right, 2 bottom left,
            // 3 bottom right. Negating an index sorts that axis in descending order, so corners 1
            // and 3 count columns from the right and corners 2 and 3 count rows from the bottom.
            int vertex = comboBox_SelectStartVertex.SelectedIndex;
            Func<ObjectInfo, int> col = o => vertex == 1 || vertex == 3 ? -o.CabColIndex : o.CabColIndex;
            Func<ObjectInfo, int> row = o => vertex >= 2 ? -o.CabRowIndex : o.CabRowIndex;
            bool byColumns = comboBox_SetCabinetNameMode.SelectedIndex == 1;
            // The primary sort key is the row when naming by rows and the column when naming by
            // columns. For example, bottom right by rows over a 2 by 2 selection gives 1-1, 0-1,
            // 1-0, 0-0.
            IEnumerable<ObjectInfo> ordered = list.Cast<ObjectInfo>().OrderBy(byColumns ? col : row).ThenBy(byColumns ? row : col);

            foreach (ObjectInfo info in ordered)
            {
                string key = string.Format("{0}-{1}", info.CabColIndex, info.CabRowIndex);
                // The post-increment makes the first cabinet use the start number. PadLeft only
                // widens, so 123 at width 2 stays 123.
                string name = radioButton_Manual.Checked ? cabinetName : prefix + number++.ToString().PadLeft(numberWidth, '0') + suffix;
                // A rejected name stops the loop, and cabinets named before it keep their new
                // names.
                if (!CheckCabinetName(name, key))
                {
                    return;
                }
                (dataList[key] as ObjectInfo).CabDBID = name;
                correctDataGrideView.ModifyDataGridValue(key);
            }
        }

        #endregion
    }
}
