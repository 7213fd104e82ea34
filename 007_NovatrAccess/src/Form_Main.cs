/*
 * Splits the correction data of a whole screen into per-cabinet correction databases and supports
 * the grid screen that drives this. StartDividing checks that the per-cabinet resolutions in
 * dataList, keyed "col-row", add up to the screen size. It then assigns each cabinet its pixel
 * rectangle and opens or creates the target database according to _saveFileMode. For each selected
 * cabinet it reads the coefficients from _iFullScreenAccessor and writes them to
 * _iFullScreenAccessorTarget, colouring the grid cell and recording the outcome. Zoom rescales the
 * grid, and the naming helpers measure digit runs in a name and reject duplicate names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nova.Database;
using System.IO;
using Nova.Control.CorrectDataGridView;
using System.Text.RegularExpressions;
using Nova.Windows.Forms;

namespace Nova.trAccess
{
    public partial class Form_Main : Form
    {
        #region 方法 

        #region 私有方法

            #region 缩放处理

            /// <summary>
            /// 开始分割屏体数据库
            /// </summary>
            void StartDividing()
            {
                // _isDividingExit is the cancel flag; it is checked here and again between the
                // main steps so a cancel stops the work at the next checkpoint.
                if (_isDividingExit)
                {
                    return;
                }
                ShowProcessingTextDialogMt(str_CheckResolution, true, false);
                //检查是否设置分辨率

                try
                {
                    // pixelCol and pixelRow hold the running width of one scanner row and the
                    // running height of one scanner column while the sums are checked.
                    int pixelCol = 0;
                    int pixelRow = 0;

                    string key;

                    //检查列

                    for (int i = 0; i < ((CorrectCommonDataGridView)correctDataGrideView).ScannerRows; i++)
                    {
                        // First pass: for each scanner row i, sum the widths of the cabinets
                        // across its columns j; keys are "column-row", so "2-1" is column 2 of row
                        // 1.
                        pixelCol = 0;

                        for (int j = 0; j < ((CorrectCommonDataGridView)correctDataGrideView).ScannerCols; j++)
                        {
                            key = string.Format("{0}-{1}", j, i);

                            ObjectInfo cinfo = dataList[key] as ObjectInfo;

                            // A cell whose IsShowText is false counts as having no resolution set;
                            // the message shows 1-based column and row, and the whole operation
                            // stops at the first such cell.
                            if (cinfo.IsShowText)
                            {
                                pixelCol = pixelCol + cinfo.PixColsInCab;
                            }
                            else
                            {
                                ShowMessage(string.Format(str_ResolutionNotSet + "({0},{1})", j + 1, i + 1), str_Title);
                                CloseProcessingText();
                                return;
                            }
                        }

                        // Each row's summed width must equal PixelCols exactly; for example widths
                        // 64+64+64 = 192 against PixelCols 256 fails with "192 < 256", and the row
                        // number in the message is 1-based.
                        if (pixelCol != PixelCols)
                        {
                            if (pixelCol > PixelCols)
                            {
                                ShowMessage(str_ColResolutionNotSetOver + (i + 1) + "\r\n\r\n" + pixelCol + " > " + PixelCols, str_Title);
                            }
                            else
                            {
                                ShowMessage(str_ColResolutionNotSetOver + (i + 1) + "\r\n\r\n" + pixelCol + " < " + PixelCols, str_Title);
                            }
                            CloseProcessingText();
                            return;
                        }
                    }


                    // Second pass, transposed: for each scanner column i, sum the heights of its
                    // cabinets down the rows j and require the total to equal PixelRows.
                    for (int i = 0; i < ((CorrectCommonDataGridView)correctDataGrideView).ScannerCols; i++)
                    {
                        pixelRow = 0;

                        for (int j = 0; j < ((CorrectCommonDataGridView)correctDataGrideView).ScannerRows; j++)
                        {
                            key = string.Format("{0}-{1}", i, j);

                            ObjectInfo cinfo = dataList[key] as ObjectInfo;

                            if (cinfo.IsShowText)
                            {
                                pixelRow = pixelRow + cinfo.PixRowsInCab;
                            }
                            else
                            {
                                ShowMessage(string.Format(str_ResolutionNotSet + "({0},{1})", i + 1, j + 1), str_Title);
                                CloseProcessingText();
                                return;
                            }
                        }

                        if (pixelRow != PixelRows)
                        {
                            if (pixelRow > PixelRows)
                            {
                                ShowMessage(str_RowResolutionNotSetOver + (i + 1) + "\r\n\r\n" + pixelRow + " > " + PixelRows, str_Title);
                            }
                            else
                            {
                                ShowMessage(str_RowResolutionNotSetOver + (i + 1) + "\r\n\r\n" + pixelRow + " < " + PixelRows, str_Title);
                            }
                            CloseProcessingText();
                            return;
                        }
                    }
                    //检查行
                    RefreshProcessText(str_InitingCabinetPosition);

                    // Positions are assigned in row-major order, so the left and top neighbours of
                    // each cell already hold their end pixels when the cell is reached.
                    string leftKey = "";
                    string topKey = "";

                    string currentKey = "";

                    int leftEndCol = 0;
                    int topEndRow = 0;

                    for (int j = 0; j < ((CorrectCommonDataGridView)correctDataGrideView).ScannerRows; j++)
                    {
                        for (int i = 0; i < ((CorrectCommonDataGridView)correctDataGrideView).ScannerCols; i++)
                        {
                            leftKey = string.Format("{0}-{1}", i - 1, j);

                            topKey = string.Format("{0}-{1}", i, j - 1);

                            currentKey = string.Format("{0}-{1}", i, j);

                            // A cell in the first column has no left key in dataList, so
                            // leftEndCol becomes -1 and the cabinet starts at pixel column 0.
                            if (dataList.ContainsKey(leftKey))
                            {
                                leftEndCol = (int)(dataList[leftKey] as ObjectInfo).EndPixelCols;
                            }
                            else
                            {
                                leftEndCol = -1;
                            }

                            if (dataList.ContainsKey(topKey))
                            {
                                topEndRow = (int)(dataList[topKey] as ObjectInfo).EndPixelRows;
                            }
                            else
                            {
                                topEndRow = -1;
                            }

                            ObjectInfo cabInfo2 = dataList[currentKey] as ObjectInfo;

                            // Start is the neighbour's end plus one, and end is start plus size
                            // minus one; for widths 64 then 64, the first cabinet spans 0–63 and
                            // the second 64–127, and rows work the same way from the top
                            // neighbour.
                            cabInfo2.StarPixelCols = leftEndCol + 1;
                            cabInfo2.StarPixelRows = topEndRow + 1;
                            cabInfo2.EndPixelCols = cabInfo2.StarPixelCols + cabInfo2.PixColsInCab - 1;
                            cabInfo2.EndPixelRows = cabInfo2.StarPixelRows + cabInfo2.PixRowsInCab - 1;
                        }
                    }
                    //初始化位置

                    List<object> selectList = ((CorrectCommonDataGridView)correctDataGrideView).GetSelectDataGrid();

                    // Dividing works only on the cells selected in the grid; with no selection the
                    // user is told to select first and nothing is written.
                    if (selectList.Count == 0)
                    {
                        ShowMessage(str_SelectDivideCabinetFirst, str_Title);
                        CloseProcessingText();
                        return;
                    }

                    if (_isDividingExit)
                    {
                        CloseProcessingText();
                        return;
                    }

                    #region 非备份点

                    //根据选择创建对应型号库文件

                    List<string> listCabinetMode = new List<string>();

                    // Every selected cabinet must have a non-blank name (whitespace-only counts as
                    // blank after Trim) and no name may appear twice, because the name becomes the
                    // record key and, in multi-file mode, the file name.
                    for (int i = 0; i < selectList.Count; i++)
                    {
                        ObjectInfo cabInfo = selectList[i] as ObjectInfo;

                        if (string.IsNullOrEmpty(cabInfo.CabDBID.Trim()))
                        {
                            ShowMessage(strNoCabinetName, str_Title);
                            CloseProcessingText();
                            return;
                        }

                        if (listCabinetMode.Contains(cabInfo.CabDBID))
                        {
                            ShowMessage(str_CabinetNameRepeat + cabInfo.CabDBID, str_Title);
                            CloseProcessingText();
                            return;
                        }
                        listCabinetMode.Add(cabInfo.CabDBID);
                    }
                    //检查有效的模组名称

                    string ext = ".db";

                    // The target extension comes from screenType: MDB gives ".mdb" and DB gives
                    // ".db", while MDF and EDB keep the default ".db".
                    switch (screenType)
                    {
                        case EnumFileType.MDB:
                            ext = ".mdb";
                            break;
                        case EnumFileType.MDF:
                            break;
                        case EnumFileType.EDB:
                            break;
                        case EnumFileType.DB:
                            ext = ".db";
                            break;
                    }

                    CabinetDBOperateResType operResult = CabinetDBOperateResType.SUCCESS;

                    DBOperationType operres = DBOperationType.SUCCESS;

                    string currentDB = textBox_FilePath.Text.Trim();

                    string dbDescription;
                    long dbPixelCols;
                    long dbPixelRows;
                    AccessDatabaseType dbType;

                    // In SingleFile mode a new target is created at the path, and in SingleFileHas
                    // mode an existing file is reused; in both cases the target is opened once
                    // here for all cabinets. In MultyFile mode this switch does nothing and a file
                    // is created per cabinet inside the loop.
                    switch (_saveFileMode)
                    {
                        case SaveFileMode.SingleFile:
                            // The extension is appended only when the path does not already end
                            // with it, so "screen" becomes "screen.db" but "screen.db" is left as
                            // is.
                            if (!currentDB.EndsWith(ext))
                            {
                                currentDB = currentDB + ext;
                            }
                            // The new database is sized for the whole grid, ScannerCols ×
                            // ScannerRows cabinets, with the full screen resolution; on any
                            // failure the target is closed, the dialog is dismissed and the method
                            // returns.
                            operResult = _iFullScreenAccessorTarget.CreatDatabase(currentDB, _strBasePassWord, "ScreenToCabinet", PixelCols, PixelRows, (((CorrectCommonDataGridView)correctDataGrideView).ScannerCols * ((CorrectCommonDataGridView)correctDataGrideView).ScannerRows), AccessDatabaseType.ACCESSDB);
                            if (operResult != CabinetDBOperateResType.SUCCESS)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();

                                ShowMessage(str_CreateDBError, str_Title);
                                return;
                            }

                            // The file just created is loaded again so its reported type can be
                            // checked against ACCESSDB before anything is written to it.
                            operResult = _iFullScreenAccessorTarget.LoadDatabase(currentDB, _strBasePassWord, out dbDescription, out dbPixelCols, out dbPixelRows, out dbType);
                            if (operResult != CabinetDBOperateResType.SUCCESS)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();

                                ShowMessage(str_LoadDBErrReCreate, str_Title);
                                return;
                            }

                            if (dbType != AccessDatabaseType.ACCESSDB)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();

                                ShowMessage(str_LoadDbNotCabinetDB, str_Title);
                                return;
                            }

                            //存储屏体信息
                            operResult = _iFullScreenAccessorTarget.WriteScreenInfo("ScreenToCabinet", (((CorrectCommonDataGridView)correctDataGrideView).ScannerCols * ((CorrectCommonDataGridView)correctDataGrideView).ScannerRows),
                                (int)PixelRows, (int)PixelCols, IsFull.HasData);
                            if (operResult != CabinetDBOperateResType.SUCCESS)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();

                                ShowMessage(str_LoadDBErrReCreate, str_Title);
                                return;
                            }
                            break;
                        case SaveFileMode.SingleFileHas:
                            // SingleFileHas requires the file to exist already; it is never
                            // created in this branch.
                            if (!File.Exists(currentDB))
                            {
                                CloseProcessingText();

                                ShowMessage(str_DbFileNotExist, str_Title);
                                return;
                            }

                            // A target whose detected type is EDB or MDF is refused with the
                            // "target busy" message before any load is attempted.
                            EnumFileType targetFileType = FileProperty.IsAllowedExtension(currentDB);
                            if(targetFileType ==EnumFileType.EDB || targetFileType ==EnumFileType.MDF)
                            {
                                CloseProcessingText();
                                ShowMessage(str_TargetDBIsBusy, str_Title);
                                return;
                            }

                            // This branch writes the loaded description into the Description
                            // member rather than the local dbDescription; the other out values are
                            // checked the same way as in SingleFile mode.
                            operResult = _iFullScreenAccessorTarget.LoadDatabase(currentDB, _strBasePassWord, out Description, out dbPixelCols, out dbPixelRows, out dbType);
                            if (operResult != CabinetDBOperateResType.SUCCESS)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();

                                ShowMessage(str_LoadDBErrReCreate, str_Title);
                                return;
                            }

                            if (dbType != AccessDatabaseType.ACCESSDB)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();

                                ShowMessage(str_LoadDbNotCabinetDB, str_Title);
                                return;
                            }

                            //存储屏体信息
                            operResult = _iFullScreenAccessorTarget.WriteScreenInfo("ScreenToCabinet", (((CorrectCommonDataGridView)correctDataGrideView).ScannerCols * ((CorrectCommonDataGridView)correctDataGrideView).ScannerRows),
                                (int)PixelRows, (int)PixelCols, IsFull.HasData);
                            if (operResult != CabinetDBOperateResType.SUCCESS)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();

                                ShowMessage(str_LoadDBErrReCreate, str_Title);
                                return;
                            }
                            break;
                        
                    }

                    // Cancel checkpoint after the target is open: the target is closed before
                    // returning.
                    if (_isDividingExit)
                    {
                        _iFullScreenAccessorTarget.CloseDatabase();
                        CloseProcessingText();
                        return;
                    }

                    // zoneInfo, coefs and backPointList are reused for every cabinet;
                    // cabinetZoomRatio receives the out value from AddNewCabinetInfo.
                    ZoneBaseInfo zoneInfo = null;
                    CoefsZoneInfo coefs = null;
                    List<System.Drawing.Point> backPointList = null;
                    double cabinetZoomRatio;

                    // count and errCount are members reset for each run; count counts cabinets
                    // attempted and errCount counts cabinets that failed, and both feed
                    // SetStateInfo and the final message.
                    errCount = 0;            
                    count = 0;

                    for (int m = 0; m < selectList.Count;m++)
                    {
                        if (_isDividingExit)
                        {
                            _iFullScreenAccessorTarget.CloseDatabase();
                            CloseProcessingText();
                            return;
                        }

                        // The status is refreshed before each cabinet using the number of result
                        // records so far together with the current error count.
                        SetStateInfo(_recordInfo.Count, errCount);

                        count++;

                        ObjectInfo cabInfo = selectList[m] as ObjectInfo;

                        // The cell key is rebuilt from the cabinet's own column and row indices,
                        // so results and colours go to the same grid cell the cabinet came from.
                        RefreshProcessText(str_DividingData + cabInfo.CabDBID);
                        //判断空白模组

                        key = string.Format("{0}-{1}", cabInfo.CabColIndex, cabInfo.CabRowIndex);

                        // A cabinet with no name is recorded as an error and its cell is greyed;
                        // the loop then moves on, or returns if a cancel is pending.
                        if (String.IsNullOrEmpty(cabInfo.CabDBID))
                        {
                            errCount++;
                            AddRecordInfo(key, str_NotSetCabinetName);
                            cabInfo.BackColor = Color.FromArgb(169, 169, 169);
                            ((CorrectCommonDataGridView)correctDataGrideView).ModifyCellBackColor(key, Color.FromArgb(169, 169, 169));
                            if (_isDividingExit)
                            {
                                return;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        if (_saveFileMode == SaveFileMode.MultyFile)
                        {
                            // In MultyFile mode the path box holds a folder, and each cabinet gets
                            // its own file named after its CabDBID, such as "A01" giving
                            // "<folder>/A01.db".
                            string singleFile = System.IO.Path.Combine(textBox_FilePath.Text.Trim(), cabInfo.CabDBID);

                            if (!singleFile.EndsWith(ext))
                            {
                                singleFile = singleFile + ext;
                            }

                            // A create, load or screen-info failure for a per-cabinet file is
                            // recorded and greyed, and then ends the whole run after a message,
                            // whether or not a cancel is pending.
                            operResult = _iFullScreenAccessorTarget.CreatDatabase(singleFile, _strBasePassWord, "ScreenToCabinet", PixelCols, PixelRows, (((CorrectCommonDataGridView)correctDataGrideView).ScannerCols * ((CorrectCommonDataGridView)correctDataGrideView).ScannerRows), AccessDatabaseType.ACCESSDB);
                            if (operResult != CabinetDBOperateResType.SUCCESS)
                            {
                                errCount++;
                                AddRecordInfo(key, str_CreateDBErrReason + operResult.ToString());
                                cabInfo.BackColor = Color.FromArgb(169, 169, 169);
                                ((CorrectCommonDataGridView)correctDataGrideView).ModifyCellBackColor(key, Color.FromArgb(169, 169, 169));
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();

                                ShowMessage(str_CreateDBErr, str_Title);

                                if (_isDividingExit)
                                {
                                    return;
                                }
                                else
                                {
                                    return;
                                }
                            }

                            operResult = _iFullScreenAccessorTarget.LoadDatabase(singleFile, _strBasePassWord, out Description, out dbPixelCols, out dbPixelRows, out dbType);
                            if (operResult != CabinetDBOperateResType.SUCCESS)
                            {
                                errCount++;
                                AddRecordInfo(key, str_CreateLoadErr + operResult.ToString());
                                cabInfo.BackColor = Color.FromArgb(169, 169, 169);
                                ((CorrectCommonDataGridView)correctDataGrideView).ModifyCellBackColor(key, Color.FromArgb(169, 169, 169));
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();

                                ShowMessage(str_LoadDBErrReCreate, str_Title);
                                if (_isDividingExit)
                                {
                                    return;
                                }
                                else
                                {
                                    return;
                                }
                            }

                            //存储屏体信息
                            operResult = _iFullScreenAccessorTarget.WriteScreenInfo("ScreenToCabinet", (((CorrectCommonDataGridView)correctDataGrideView).ScannerCols * ((CorrectCommonDataGridView)correctDataGrideView).ScannerRows),
                                (int)PixelRows, (int)PixelCols, IsFull.HasData);
                            if (operResult != CabinetDBOperateResType.SUCCESS)
                            {
                                errCount++;
                                AddRecordInfo(key, str_CreateLoadErr + operResult.ToString());
                                cabInfo.BackColor = Color.FromArgb(169, 169, 169);
                                ((CorrectCommonDataGridView)correctDataGrideView).ModifyCellBackColor(key, Color.FromArgb(169, 169, 169));
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();

                                ShowMessage(str_LoadDBErrReCreate, str_Title);
                                if (_isDividingExit)
                                {
                                    return;
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }

                        // The source zone is the cabinet's rectangle in full-screen pixel
                        // coordinates, as computed in the position pass above, and it is tagged
                        // with the cabinet name.
                        zoneInfo = new ZoneBaseInfo();
                        zoneInfo.BegPixCol = cabInfo.StarPixelCols;
                        zoneInfo.BegPixRow = cabInfo.StarPixelRows;
                        zoneInfo.EndPixCol = cabInfo.EndPixelCols;
                        zoneInfo.EndPixRow = cabInfo.EndPixelRows;

                        zoneInfo.AreaID = cabInfo.CabDBID;

                        // Coefficients are read from the source accessor _iFullScreenAccessor, not
                        // the target; a read failure greys the cell, closes a per-cabinet target
                        // and skips to the next cabinet.
                        operres = _iFullScreenAccessor.ReadCoficientsEx(zoneInfo, out coefs, out backPointList);
                        if (operres != DBOperationType.SUCCESS)
                        {
                            errCount++;
                            AddRecordInfo(key, str_ReadScreenDataErr + operres.ToString());
                            cabInfo.BackColor = Color.FromArgb(169, 169, 169);
                            ((CorrectCommonDataGridView)correctDataGrideView).ModifyCellBackColor(key, Color.FromArgb(169, 169, 169));
                            if (_saveFileMode == SaveFileMode.MultyFile)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                            }

                            RefreshProcessText(str_ReadCabinetCoefFail + cabInfo.CabDBID);
                            if (_isDividingExit)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();
                                return;
                            }
                            else
                            {
                                continue;
                            }
                        }

                        if (_isDividingExit)
                        {
                            _iFullScreenAccessorTarget.CloseDatabase();
                            CloseProcessingText();
                            return;
                        }

                        // The target record uses cabinet-local coordinates starting at 0; for
                        // example, a cabinet spanning screen columns 64–127 is stored as columns
                        // 0–63.
                        CabinetScreenAccessor.CabinetCoefsInfo cc = new CabinetScreenAccessor.CabinetCoefsInfo();

                        cc.CabinetName = cabInfo.CabDBID;
                        cc.BegPixCol = 0;
                        cc.BegPixRow = 0;
                        cc.EndPixCol = cabInfo.PixColsInCab - 1;
                        cc.EndPixRow = cabInfo.PixRowsInCab - 1;

                        // The coefficient block is copied into a new array for the target record,
                        // and this method then drops its references to the source block and its
                        // container.
                        cc.Coefficients = new ushort[coefs.Coefficients.Length];
                        coefs.Coefficients.CopyTo(cc.Coefficients, 0);

                        coefs.Coefficients = null;
                        coefs = null;

                        // Adds the cabinet's record to the target. If the result is
                        // CONDRECORDHASDATA or CONDRECORDISNULL, a record with this name is
                        // deleted and the add is retried once; any other failure, or a failed
                        // delete or retry, greys the cell and skips the cabinet.
                        operResult = _iFullScreenAccessorTarget.AddNewCabinetInfo(cabInfo.CabDBID, cabInfo.PixColsInCab, cabInfo.PixRowsInCab, DateTime.Now, "ScreenToCabinet", out cabinetZoomRatio);
                        if (operResult != CabinetDBOperateResType.SUCCESS)
                        {
                            if (operResult == CabinetDBOperateResType.CONDRECORDHASDATA || operResult == CabinetDBOperateResType.CONDRECORDISNULL)
                            {
                                //如果该模组名称已经存在就删除
                                operResult = _iFullScreenAccessorTarget.DeleteCabinetInfo(cabInfo.CabDBID);
                                if (operResult != CabinetDBOperateResType.SUCCESS)
                                {
                                    // On a skip in MultyFile mode the per-cabinet file is closed
                                    // first; in single-file mode the shared target stays open for
                                    // the remaining cabinets.
                                    if (_saveFileMode == SaveFileMode.MultyFile)
                                    {
                                        _iFullScreenAccessorTarget.CloseDatabase();
                                    }

                                    errCount++;
                                    AddRecordInfo(key, str_DeleteCorrectRecordFail + operResult.ToString());
                                    cabInfo.BackColor = Color.FromArgb(169, 169, 169);
                                    ((CorrectCommonDataGridView)correctDataGrideView).ModifyCellBackColor(key, Color.FromArgb(169, 169, 169));
                                    RefreshProcessText(str_DeleteCorrectRecord + cabInfo.CabDBID);
                                    continue;
                                }

                                operResult = _iFullScreenAccessorTarget.AddNewCabinetInfo(cabInfo.CabDBID, cabInfo.PixColsInCab, cabInfo.PixRowsInCab, DateTime.Now, "ScreenToCabinet", out cabinetZoomRatio);
                                if (operResult != CabinetDBOperateResType.SUCCESS)
                                {
                                    if (_saveFileMode == SaveFileMode.MultyFile)
                                    {
                                        _iFullScreenAccessorTarget.CloseDatabase();
                                    }

                                    errCount++;
                                    AddRecordInfo(key, str_AddCorrectRecordFail + operResult.ToString());
                                    cabInfo.BackColor = Color.FromArgb(169, 169, 169);
                                    ((CorrectCommonDataGridView)correctDataGrideView).ModifyCellBackColor(key, Color.FromArgb(169, 169, 169));
                                    RefreshProcessText(str_AddCorrectRecord + cabInfo.CabDBID);
                                    continue;
                                }
                            }
                            else
                            {
                                if (_saveFileMode == SaveFileMode.MultyFile)
                                {
                                    _iFullScreenAccessorTarget.CloseDatabase();
                                }

                                errCount++;
                                AddRecordInfo(key, str_AddCorrectRecordFail + operResult.ToString());
                                cabInfo.BackColor = Color.FromArgb(169, 169, 169);
                                ((CorrectCommonDataGridView)correctDataGrideView).ModifyCellBackColor(key, Color.FromArgb(169, 169, 169));
                                RefreshProcessText(str_AddCorrectRecord + cabInfo.CabDBID);
                                continue;
                            }
                        }

                        // Cancel checkpoint between adding the record and writing its
                        // coefficients.
                        if (_isDividingExit)
                        {
                            _iFullScreenAccessorTarget.CloseDatabase();
                            CloseProcessingText();
                            return;
                        }

                        // Writes the coefficient block into the record just added, then drops the
                        // local copy whatever the result.
                        operResult = _iFullScreenAccessorTarget.WriteCoficientEx(cc);

                        cc.Coefficients = null;
                        cc = null;

                        if (operResult != CabinetDBOperateResType.SUCCESS)
                        {
                            errCount++;
                            AddRecordInfo(key, str_WriteCoefFail + operResult.ToString());
                            // In single-file mode the target stays open for the later cabinets.
                            if (_saveFileMode == SaveFileMode.MultyFile)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                            }
                            cabInfo.BackColor = Color.FromArgb(169, 169, 169);
                            ((CorrectCommonDataGridView)correctDataGrideView).ModifyCellBackColor(key, Color.FromArgb(169, 169, 169));
                            continue;
                        }
                        else
                        {
                            // On success a per-cabinet file is closed right away, while a single
                            // target file remains open; the cell turns green and a success record
                            // is added.
                            if (_saveFileMode == SaveFileMode.MultyFile)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                            }

                            if (_isDividingExit)
                            {
                                _iFullScreenAccessorTarget.CloseDatabase();
                                CloseProcessingText();
                                return;
                            }

                            cabInfo.BackColor = Color.FromArgb(Color.Green.ToArgb());
                            ((CorrectCommonDataGridView)correctDataGrideView).ModifyCellBackColor(key, Color.FromArgb(Color.Green.ToArgb()));
                            AddRecordInfo(key, str_Success);
                        }
                    }//for
#endregion
                    // After the loop the dialog is closed and the final totals are shown; the
                    // summary message reports failure if even one cabinet failed.
                    CloseProcessingText();

                    SetStateInfo(count, errCount);

                    if(errCount > 0)
                    {
                        ShowMessage(str_DividingFailure, str_Title);
                    }
                    else
                    {
                        ShowMessage(str_DividingSuccess, str_Title);
                    }

                    // isConvert is set once the loop finishes, whether or not any cabinet failed.
                    isConvert = true;
                    
                }
                catch (Exception ex)
                {
                    // Any exception ends the run with its message shown, the target closed and the
                    // progress dialog dismissed.
                    ShowMessage(ex.Message, str_Title);
                    _iFullScreenAccessorTarget.CloseDatabase();
                    CloseProcessingText();
                }
            }

            private void Zoom()
            {
                // When called from a worker thread, the call is re-posted to the UI thread through
                // Invoke, so the grid is only resized on the thread that owns it.
                if (this.InvokeRequired)
                {
                    this.Invoke(new DrawGridDel(Zoom));
                }
                else
                {
                    ShowProcessingTextDialog(str_Zooming, false, false);
                    // DoEvents lets the progress dialog paint before the possibly slow cell resize
                    // starts.
                    Application.DoEvents();

                    // Each scrollbar step away from _baseRatioValue changes the ratio by 0.1; for
                    // example, base ratio 1.0, base value 10 and current value 15 give 1.0 + 5/10
                    // = 1.5.
                    float gridZoomRatio = _gridZoomRatio + (hScrollBar_ZoomRatio.Value - _baseRatioValue) / 10f;

                    ((CorrectCommonDataGridView)correctDataGrideView).ModifyCellSize(gridZoomRatio);

                    label_zoom.Text = gridZoomRatio.ToString();

                    CloseProcessingText();
                }
            }

            #endregion

            #region 模组名称处理

            /// <summary>
            /// 刷新手动名称设置
            /// </summary>
            void RefreshManaulCabinetName(string strCabinetName)
            {
                string currentName = strCabinetName;

                bool isHas = false;

                // isHas is set when the name holds any of the symbols.
                for (int i = 0; i < symbol.Length; i++)
                {
                    // Each entry of symbol is searched for in the name, and a single hit is enough
                    // to set isHas; the loop keeps scanning after a hit, but that does not change
                    // the result.
                    if (currentName.IndexOf(symbol[i]) == -1)
                    {
                        continue;
                    }
                    else
                    {
                        isHas = true;
                    }
                }

                // A name with no symbol is passed whole, with its full character length, and
                // _notExistNumber is cleared.
                if (!isHas)
                {
                    _notExistNumber = false;
                    GetCabinetName(currentName, currentName.ToCharArray().Length);
                    return;
                }

                int cabinetMaxLen = 0;

                // cabinetMaxLen ends up as the length of the last run of digits, not the longest
                // one; for example "A-01-007" gives runs "01" and "007", so the value is 3.
                foreach (Match item in Regex.Matches(currentName, "[0-9]+"))
                {
                    string curMatch = item.Value.Trim();
                    cabinetMaxLen = curMatch.Length;
                }

                // A name with symbols but no digits sets _notExistNumber and passes a length of 0
                // to GetCabinetName.
                if (cabinetMaxLen == 0)
                {
                    _notExistNumber = true;
                }
                else
                {
                    _notExistNumber = false;
                }

                GetCabinetName(currentName, cabinetMaxLen);
            }

            /// <summary>
            /// 检测名称
            /// </summary>
            bool CheckCabinetName(string cabinetName, string currentKey)
            {
                string key = "";
                List<string> allNameList = new List<string>();

                // The other cells are scanned using the DataGridView's row and column counts, with
                // keys in "column-row" form, so dataList must hold an entry for every visible
                // cell; the cell being edited, currentKey, is skipped so it does not clash with
                // itself.
                for (int i = 0; i < ((DataGridView)correctDataGrideView).RowCount; i++)
                {
                    for (int j = 0; j < ((DataGridView)correctDataGrideView).ColumnCount; j++)
                    {
                        key = string.Format("{0}-{1}", j, i);

                        if (key == currentKey)
                        {
                            continue;
                        }

                        ObjectInfo temp = dataList[key] as ObjectInfo;

                        if (!string.IsNullOrEmpty(temp.CabDBID))
                        {
                            if(allNameList.Contains(cabinetName))
                            {

                            }
                            else
                            {
                                allNameList.Add(temp.CabDBID);
                            }
                        }
                    }
                }

                // The first call stores the naming-mode index and, if set, the start vertex, and
                // the list is only filled while empty. On later calls, if the mode still matches
                // but the vertex differs from the stored one, the collected names are cleared so
                // the duplicate check below passes.
                if (_preSelectList.Count == 0)
                {
                    _preSelectList.Add(comboBox_SetCabinetNameMode.SelectedIndex.ToString());

                    if (comboBox_SelectStartVertex.SelectedItem != null)
                    {
                        _preSelectList.Add(comboBox_SelectStartVertex.SelectedItem.ToString());
                    }
                }
                else
                {
                    if (_preSelectList[0] == comboBox_SetCabinetNameMode.SelectedIndex.ToString())
                    {
                        if (comboBox_SelectStartVertex.SelectedItem != null)
                        {
                            if (_preSelectList.Count < 2 || _preSelectList[1] != comboBox_SelectStartVertex.SelectedItem.ToString())
                            {
                                allNameList.Clear();
                            }
                        }
                    }
                }

                // A duplicate shows the auto-mode or manual-mode message depending on
                // radioButton_Auto, closes any progress dialog and returns false; a unique name
                // returns true.
                if (allNameList.Contains(cabinetName))
                {
                    if (radioButton_Auto.Checked)
                    {
                        ShowMessage(str_CabinetNameModeIsHas, str_Title);
                    }
                    else
                    {
                        ShowMessage(str_CabinetNameIsHas, str_Title);
                    }
                    
                    CloseProcessingText();
                    return false;
                }
                else
                {
                    return true;
                }
            }
            #endregion

        #endregion

        #endregion
    }
}
