/*
 * Event handlers on the main form that assign pixel resolutions to the cabinets of the layout
 * grid. Each handler finds its cabinets through correctDataGrideView, looks up the matching
 * ObjectInfo in dataList under a "column-row" key, changes its pixel counts and display flags, and
 * calls ModifyDataGridValue with the same key to redraw that cell. The averaging handlers split
 * the totals PixelCols and PixelRows among cabinets, and every path that changes a resolution ends
 * with CheckCabinetResolution. The radio button handlers switch the cabinet naming mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Nova.Control.CorrectDataGridView;
using Nova.Windows.Forms;

namespace Nova.trAccess
{
    public partial class Form_Main : Form
    {
        #region 设置分辨率
        /// <summary>
        /// Applies the resolution typed into the two numeric boxes to every selected cabinet, then
        /// rechecks the layout.
        /// </summary>
        private void btn_SetResolution_Click(object sender, EventArgs e)
        {
            if (this.numericUpDown_ResolutionCols.Value == 0 || this.numericUpDown_ResolutionRows.Value == 0)
            {
                CustomMessageBox.ShowTopMostCustomMessageBox(this, str_Reslution, str_Title, MessageBoxButtons.OK);
                return;
            }

            // A cleared box gives empty Text even though Value may still hold a number, so an
            // empty field is rejected too.
            if (this.numericUpDown_ResolutionCols.Text == "")
            {
                CustomMessageBox.ShowTopMostCustomMessageBox(this, str_Reslution, str_Title, MessageBoxButtons.OK);
                return;
            }
            if (this.numericUpDown_ResolutionRows.Text == "")
            {
                CustomMessageBox.ShowTopMostCustomMessageBox(this, str_Reslution, str_Title, MessageBoxButtons.OK);
                return;
            }

            // The selected items are read only for their indexes; the changes go to the dataList
            // entry with the same key, which is also the key passed to ModifyDataGridValue.
            List<object> list = correctDataGrideView.GetSelectDataGrid();
            if (list.Count == 0)
            {
                ShowMessage(str_SelectCabinetFirst, str_Title);
                return;
            }
            ObjectInfo info = null;
            ObjectInfo data = null;
            for (int icount = 0; icount < list.Count; icount++)
            {
                info = list[icount] as ObjectInfo;
                data = dataList[string.Format("{0}-{1}", info.CabColIndex, info.CabRowIndex)] as ObjectInfo;
                data.PixColsInCab = (int)this.numericUpDown_ResolutionCols.Value;
                data.PixRowsInCab = (int)this.numericUpDown_ResolutionRows.Value;
                data.IsShowText = true;
                // Restores the base background color, so a cabinet set here loses the color given
                // by the whole-grid average.
                data.BackColor = _baseBackColor;
                correctDataGrideView.ModifyDataGridValue(string.Format("{0}-{1}", info.CabColIndex, info.CabRowIndex));
            }

            CheckCabinetResolution();

        }
        #endregion

        #region 设置平均分辨率 按行
        /// <summary>
        /// Splits the unassigned pixel columns of one grid row evenly among that row's cabinets
        /// that are not yet set (IsShowText false). The user must select exactly one cell, which
        /// picks the row.
        /// </summary>
        private void ToolStripMenuItem_avgCol_Click(object sender, EventArgs e)
        {
            int row = 0, sumRow = 0, avgRow = 0, sameRowCount = 0, nRow = 0, sumRowcount = 0, sameCol = 0;

            string strKey = "";
            if (correctDataGrideView.SelectedCells.Count == 0)
            {
                ShowMessage(str_SelectOneCabinetFirstWithRow, str_ImportDbTitle);
                return;
            }
            if (correctDataGrideView.SelectedCells.Count > 1)
            {
                ShowMessage(str_SelectOneCabinetFirstWithRow, str_ImportDbTitle);
                return;
            }
            List<object> list = correctDataGrideView.GetSelectDataGrid();
            ObjectInfo data = null;
            data = list[0] as ObjectInfo;
            row = data.CabRowIndex;
            //获取当前行的像素值和相同数
            ObjectInfo dd;
            // First pass: adds up PixColsInCab of the cabinets already set and counts the unset
            // ones. sameCol takes the first nonzero PixRowsInCab of a set cabinet and stays 0 if
            // there is none.
            for (int i = 0; i < correctDataGrideView.ColumnCount; i++)
            {
                strKey = string.Format("{0}-{1}", i, row);
                dd = dataList[strKey] as ObjectInfo;
                if (dd.IsShowText)
                {
                    sameRowCount = sameRowCount + dd.PixColsInCab;
                    if (sameCol == 0)
                    {
                        sameCol = dd.PixRowsInCab;
                    }
                }
                else
                {
                    sumRowcount++;
                }
            }
            // With no unset cabinet the row is complete, and returning here also keeps the
            // division below from dividing by zero.
            if (sumRowcount == 0)
            {
                ShowMessage(str_RowSetOver, str_ImportDbTitle);
                return;
            }
            // Example: PixelCols 1000 and set cabinets totalling 300 leave 700 for 3 unset
            // cabinets, so avgRow is 233 and nRow is 1.
            sumRow = (int)PixelCols - sameRowCount;
            avgRow = sumRow / sumRowcount;
            nRow = sumRow % sumRowcount;
            // lastRow receives the column index and lastCol the row index, so the key built later
            // still reads "column-row".
            int lastRow = 0;
            int lastCol = 0;
            //设置平均分辨率
            for (int i = 0; i < correctDataGrideView.ColumnCount; i++)
            {
                strKey = string.Format("{0}-{1}", i, row);
                dd = dataList[strKey] as ObjectInfo;
                if (!dd.IsShowText)
                {
                    // After this loop, lastRow and lastCol point at the rightmost cabinet that was
                    // unset.
                    lastRow = i;
                    lastCol = row;
                    dd.PixRowsInCab = sameCol;
                    dd.PixColsInCab = avgRow;
                    dd.IsShowText = true;
                    correctDataGrideView.ModifyDataGridValue(strKey);
                }
            }
            // That rightmost cabinet takes the remainder; in the example it gets 233 + 1 = 234, so
            // the row adds up to exactly 1000.
            if (nRow != 0)
            {
                strKey = string.Format("{0}-{1}", lastRow, lastCol);
                ObjectInfo last = dataList[strKey] as ObjectInfo;
                last.PixRowsInCab = sameCol;
                last.PixColsInCab = avgRow + nRow;
                last.IsShowText = true;
                correctDataGrideView.ModifyDataGridValue(strKey);
            }
            CheckCabinetResolution();
        }
        #endregion

        #region 设置平均分辨率 按列
        /// <summary>
        /// The same as the row split, turned around: divides the unassigned pixel rows of the
        /// selected cabinet's grid column among that column's unset cabinets, with sameRow copying
        /// the first nonzero PixColsInCab of a set cabinet.
        /// </summary>
        private void ToolStripMenuItem_avgRow_Click(object sender, EventArgs e)
        {
            int Cols = 0, sumCol = 0, avgCol = 0, sameColCount = 0, nCol = 0, sumColCount = 0, sameRow = 0;
            string strKey = "";
            if (correctDataGrideView.SelectedCells.Count == 0)
            {
                ShowMessage(str_SelectOneCabinetFirstWithCol, str_ImportDbTitle);
                return;
            }
            if (correctDataGrideView.SelectedCells.Count > 1)
            {
                ShowMessage(str_SelectOneCabinetFirstWithCol, str_ImportDbTitle);
                return;
            }
            List<object> list = correctDataGrideView.GetSelectDataGrid();
            ObjectInfo data = null;
            data = list[0] as ObjectInfo;
            Cols = data.CabColIndex;
            //获取当前列的像素值和相同数
            ObjectInfo dd;
            // Walks down the column with the column index held fixed and i as the row index in the
            // key.
            for (int i = 0; i < correctDataGrideView.RowCount; i++)
            {
                strKey = string.Format("{0}-{1}", Cols, i);
                dd = dataList[strKey] as ObjectInfo;
                if (dd.IsShowText)
                {
                    sameColCount = sameColCount + dd.PixRowsInCab;
                    if (sameRow == 0)
                    {
                        sameRow = dd.PixColsInCab;
                    }
                }
                else
                {
                    sumColCount++;
                }
            }
            if (sumColCount == 0)
            {
                ShowMessage(str_ColSetOver, str_ImportDbTitle);
                return;
            }
            // Example: PixelRows 500 with 200 already set and 2 unset cabinets gives avgCol 150
            // and nCol 0, so no remainder is applied.
            sumCol = (int)PixelRows - sameColCount;
            avgCol = sumCol / sumColCount;
            nCol = sumCol % sumColCount;
            int lastRow = 0;
            int lastCol = 0;
            //设置平均分辨率
            for (int i = 0; i < correctDataGrideView.RowCount; i++)
            {
                strKey = string.Format("{0}-{1}", Cols, i);
                dd = dataList[strKey] as ObjectInfo;
                if (!dd.IsShowText)
                {
                    // Only lastCol, the row index, is used in the remainder key; the column comes
                    // from Cols.
                    lastRow = Cols;
                    lastCol = i;
                    dd.PixRowsInCab = avgCol;
                    dd.PixColsInCab = sameRow;
                    dd.IsShowText = true;
                    correctDataGrideView.ModifyDataGridValue(strKey);
                }
            }
            if (nCol != 0)
            {
                strKey = string.Format("{0}-{1}", Cols, lastCol);
                ObjectInfo last = dataList[strKey] as ObjectInfo;
                last.PixRowsInCab = avgCol + nCol;
                last.PixColsInCab = sameRow;
                last.IsShowText = true;
                correctDataGrideView.ModifyDataGridValue(strKey);
            }
            CheckCabinetResolution();
        }
        #endregion

        #region 全部设置平均分辨率
        /// <summary>
        /// Overwrites every cabinet in the grid with an even split of PixelCols by PixelRows, even
        /// cabinets already set.
        /// </summary>
        private void button_Avg_Click(object sender, EventArgs e)
        {
            // Needs a grid first; an empty dimension would also cause division by zero below.
            if (correctDataGrideView.ColumnCount == 0 || correctDataGrideView.RowCount == 0)
            {
                ShowMessage(str_CreateGridFirst, str_ImportDbTitle);
                return;
            }
            // Example: PixelCols 1000 over 3 columns gives avgCol 333 and a remainder Cols of 1,
            // which goes to the last column.
            int avgCol = (int)PixelCols / correctDataGrideView.ColumnCount;
            int avgRow = (int)PixelRows / correctDataGrideView.RowCount;
            int Cols = (int)PixelCols % correctDataGrideView.ColumnCount;
            int Row = (int)PixelRows % correctDataGrideView.RowCount;
            string strkey = "";
            for (int i = 0; i < correctDataGrideView.RowCount; i++)
            {
                // On the last row the remainder is added to avgRow once, so every cabinet of that
                // row is taller by the leftover rows.
                if (i == correctDataGrideView.RowCount - 1)
                {
                    if (Row != 0)
                    {
                        avgRow = avgRow + Row;
                    }
                }
                for (int j = 0; j < correctDataGrideView.ColumnCount; j++)
                {
                    strkey = string.Format("{0}-{1}", j, i);
                    ObjectInfo data = dataList[strkey] as ObjectInfo;
                    data.Key = strkey;
                    data.CabColIndex = j;
                    data.CabRowIndex = i;
                    data.PixColsInCab = avgCol;
                    data.PixRowsInCab = avgRow;
                    // The last column gets the leftover columns, so each row adds up to exactly
                    // PixelCols.
                    if (j == correctDataGrideView.ColumnCount - 1)
                    {
                        if (Cols != 0)
                        {
                            data.PixColsInCab = avgCol + Cols;
                            data.PixRowsInCab = avgRow;
                        }
                    }
                    // Rewrites key, indexes and start pixels, so any earlier offsets are cleared
                    // and positions are left to CheckCabinetResolution.
                    data.StarPixelCols = 0;
                    data.StarPixelRows = 0;
                    data.IsShowText = true;
                    data.BackColor = System.Drawing.Color.FromArgb(0, 255, 154);
                    // Keeps an existing font and creates a default one only when none is set.
                    data.Textfont = data.Textfont ?? new System.Drawing.Font("宋体", 8);
                    data.TextfontColor = Color.Black;
                    correctDataGrideView.ModifyDataGridValue(strkey);
                }
            }
            CheckCabinetResolution();
        }
        #endregion

        #region 按钮设置
        /// <summary>
        /// Fires on both check and uncheck, but the naming mode is only refreshed for the button
        /// that became checked.
        /// </summary>
        private void radioButton_Manual_CheckedChanged(object sender, EventArgs e)
        {
            this.button_SetCabinetName.Text = str_Number;
            RadioButton rdo = (RadioButton)sender;
            if (rdo.Checked == true)
            {
                SetCabinetNameMode();
            }
        }

        /// <summary>
        /// Unlike the manual handler, this refreshes the naming mode on every change, whether the
        /// button was checked or unchecked.
        /// </summary>
        private void radioButton_Auto_CheckedChanged(object sender, EventArgs e)
        {
            this.button_SetCabinetName.Text = str_Number;
            SetCabinetNameMode();
        }
        #endregion
    }
}
