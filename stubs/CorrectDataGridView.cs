// Replaces the outside control library Nova.Control.CorrectDataGridView: a DataGridView that shows
// one cabinet (ObjectInfo) a cell, keyed "col-row", with its name, its resolution once set, its
// back colour and font. Calls from another thread are passed to the grid's own thread.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Nova.Control.CorrectDataGridView
{
    public class ObjectInfo
    {
        public string Key { get; set; }
        public int CabColIndex { get; set; }
        public int CabRowIndex { get; set; }
        public string CabDBID { get; set; } = "";
        public int PixColsInCab { get; set; }
        public int PixRowsInCab { get; set; }
        public int StarPixelCols { get; set; }
        public int StarPixelRows { get; set; }
        public int EndPixelCols { get; set; }
        public int EndPixelRows { get; set; }
        /// <summary>Whether the resolution is set and shown.</summary>
        public bool IsShowText { get; set; }
        public Color BackColor { get; set; } = Color.White;
        public Font Textfont { get; set; }
        public Color TextfontColor { get; set; } = Color.Black;
    }

    public class CorrectCommonDataGridView : DataGridView
    {
        private const int BaseCellWidth = 90;
        private const int BaseCellHeight = 40;
        private Dictionary<string, object> _dataList = new Dictionary<string, object>();
        private float _zoomRatio = 1f;

        public CorrectCommonDataGridView()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            ReadOnly = true;
            SelectionMode = DataGridViewSelectionMode.CellSelect;
            DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        public int ScannerCols { get; private set; }

        public int ScannerRows { get; private set; }

        /// <summary>Builds scannerCols x scannerRows cells from dataList, keyed "col-row".</summary>
        public void InitDataGrid(Dictionary<string, object> dataList, int scannerCols, int scannerRows)
        {
            _dataList = dataList;
            Rows.Clear();
            Columns.Clear();
            ScannerCols = scannerCols;
            ScannerRows = scannerRows;
            for (int i = 0; i < scannerCols; i++)
            {
                Columns.Add(new DataGridViewTextBoxColumn { HeaderText = (i + 1).ToString(), SortMode = DataGridViewColumnSortMode.NotSortable });
            }
            if (scannerCols > 0)
            {
                Rows.Add(scannerRows);
            }
            for (int j = 0; j < scannerRows; j++)
            {
                Rows[j].HeaderCell.Value = (j + 1).ToString();
                for (int i = 0; i < scannerCols; i++)
                {
                    ModifyDataGridValue(string.Format("{0}-{1}", i, j));
                }
            }
            ModifyCellSize(_zoomRatio);
            ClearSelection();
        }

        /// <summary>The cabinets of the selected cells, row by row.</summary>
        public List<object> GetSelectDataGrid()
        {
            var list = new List<object>();
            OnUi(() =>
            {
                for (int j = 0; j < RowCount; j++)
                {
                    for (int i = 0; i < ColumnCount; i++)
                    {
                        if (this[i, j].Selected)
                        {
                            list.Add(_dataList[string.Format("{0}-{1}", i, j)]);
                        }
                    }
                }
            });
            return list;
        }

        /// <summary>Shows the cabinet of key again in its cell.</summary>
        public void ModifyDataGridValue(string key)
        {
            OnUi(() =>
            {
                ObjectInfo info = (ObjectInfo)_dataList[key];
                DataGridViewCell cell = this[info.CabColIndex, info.CabRowIndex];
                cell.Value = info.IsShowText ? string.Format("{0}\n{1}×{2}", info.CabDBID, info.PixColsInCab, info.PixRowsInCab) : info.CabDBID;
                cell.Style.BackColor = info.BackColor;
                cell.Style.ForeColor = info.TextfontColor;
                cell.Style.Font = info.Textfont;
            });
        }

        public void ModifyCellBackColor(string key, Color color)
        {
            OnUi(() =>
            {
                ObjectInfo info = (ObjectInfo)_dataList[key];
                this[info.CabColIndex, info.CabRowIndex].Style.BackColor = color;
            });
        }

        /// <summary>Cell width and height are the base size times ratio.</summary>
        public void ModifyCellSize(float ratio)
        {
            _zoomRatio = ratio;
            foreach (DataGridViewColumn column in Columns)
            {
                column.Width = Math.Max(2, (int)(BaseCellWidth * ratio));
            }
            foreach (DataGridViewRow row in Rows)
            {
                row.Height = Math.Max(2, (int)(BaseCellHeight * ratio));
            }
        }

        private void OnUi(Action action)
        {
            if (InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
