/*
 * Each test builds a fresh Form_Main through the Part007Base helpers, which set private controls
 * found by name and click its buttons. It then checks controls, grid cells, the cabinet objects in
 * dataList and the recorded message texts. Between them the tests cover opening a source, building
 * the cabinet grid, setting resolutions, averaging widths and heights, naming cabinets and
 * zooming. Classes in the "Part007" collection are not run in parallel by xUnit, so they never
 * share the static message recorder at the same time.
 */
using System.Windows.Forms;
using Xunit;

namespace LedCorrection.Tests
{
    /// <summary>Part 007, issue 5: the window, the source, the cabinet grid, resolution, names, zoom.</summary>
    [Collection("Part007")]
    public class FormMainTests : Part007Base
    {
        [Fact]
        public void Start_OpensTheWindowWithNamingByHand()
        {
            // Shown by the base constructor; the start-vertex box stays disabled until automatic
            // naming is chosen.
            Assert.True(Form.Visible);
            Assert.False(C<ComboBox>("comboBox_SelectStartVertex").Enabled);
            C<RadioButton>("radioButton_Auto").Checked = true;
            Assert.True(C<ComboBox>("comboBox_SelectStartVertex").Enabled);
        }

        [Fact]
        public void OpenSource_ShowsTheScreenSize()
        {
            // Source(8, 4) writes an 8×4 full-screen source with two coefficients a pixel.
            Open(Source(8, 4));
            Assert.Equal("Screen: 8 x 4", C<Label>("label_ScreenSize").Text);
            Assert.Empty(Messages);
        }

        [Theory]
        [InlineData("missing.db", "FILENOTEXIST")]
        [InlineData("screen.txt", ".db, .mdb, .mdf or .edb")]
        public void OpenSource_RefusesWhatCannotBeRead(string source, string message)
        {
            // Neither file is written to Dir. The .txt case expects the extension message rather
            // than FILENOTEXIST, and in both cases the size label stays at 0 x 0.
            Open(System.IO.Path.Combine(Dir, source));
            Assert.Contains(message, LastMessage);
            Assert.Equal("Screen: 0 x 0", C<Label>("label_ScreenSize").Text);
        }

        [Fact]
        public void CreateGrid_MakesOneCabinetACell()
        {
            Open(Source(8, 4));
            // No cabinet has a resolution yet, so grid rows 1 and 2 each add up to 0 pixels
            // against the screen's 8.
            MakeGrid(3, 2);
            Assert.Equal(3, Grid.ColumnCount);
            Assert.Equal(2, Grid.RowCount);
            // Cab reads dataList by the key "col-row", so Cab(2, 1) is the last column of the
            // second row.
            Assert.Equal(2, Cab(2, 1).CabColIndex);
            Assert.Equal(1, Cab(2, 1).CabRowIndex);
            Assert.Contains("Rows not 8 wide: 1 (0), 2 (0)", C<Label>("label_CheckInfo").Text);
        }

        [Fact]
        public void SetResolution_SetsTheSelectedCabinets()
        {
            Open(Source(8, 4));
            MakeGrid(2, 2);
            // Only cells (0,0) and (1,1) are selected, so (1,0) keeps no resolution and shows no
            // text.
            SetResolution(3, 2, 0, 0, 1, 1);
            Assert.True(Cab(1, 1).IsShowText);
            Assert.Equal(3, Cab(1, 1).PixColsInCab);
            Assert.Equal(2, Cab(1, 1).PixRowsInCab);
            Assert.False(Cab(1, 0).IsShowText);
            // The DataGridView indexer takes the column first, so this is the cell of cabinet
            // (0,0).
            Assert.Equal("\n3×2", Grid[0, 0].Value);
        }

        [Theory]
        [InlineData(0, true, "greater than 0")]
        [InlineData(3, false, "Select cabinets first.")]
        public void SetResolution_Refuses(int cols, bool select, string message)
        {
            Open(Source(8, 4));
            MakeGrid(2, 2);
            // Case one selects (0,0) with 0 columns; case two selects nothing. In neither case
            // does cabinet (0,0) change.
            SetResolution(cols, 2, select ? new[] { 0, 0 } : new int[0]);
            Assert.Contains(message, LastMessage);
            Assert.False(Cab(0, 0).IsShowText);
        }

        [Fact]
        public void Averages_GiveTheRemainderToTheLastCabinet()
        {
            // Screen 8×5, grid 3×3, and cabinet (0,0) set to 3×2 as the fixed cabinet.
            Open(Source(8, 5));
            MakeGrid(3, 3);
            SetResolution(3, 2, 0, 0);
            Select(0, 0);
            // Row 0 has 8 − 3 = 5 columns left for two cabinets: 5 / 2 = 2 each, and the remainder
            // 1 goes to the last, giving 3. The selected cabinet's row count 2 is copied along.
            C<ToolStripMenuItem>("ToolStripMenuItem_avgCol").PerformClick();
            Assert.Equal(new[] { 3, 2, 3 }, new[] { Cab(0, 0).PixColsInCab, Cab(1, 0).PixColsInCab, Cab(2, 0).PixColsInCab });
            Assert.Equal(2, Cab(2, 0).PixRowsInCab);
            // Column 0 has 5 − 2 = 3 rows left for two cabinets: 1 each, plus 1 to the last,
            // giving 2. Its width 3 is copied down.
            C<ToolStripMenuItem>("ToolStripMenuItem_avgRow").PerformClick();
            Assert.Equal(new[] { 2, 1, 2 }, new[] { Cab(0, 0).PixRowsInCab, Cab(0, 1).PixRowsInCab, Cab(0, 2).PixRowsInCab });
            Assert.Equal(3, Cab(0, 2).PixColsInCab);

            // The whole-screen average overrides the earlier values. 8 / 3 = 2 with remainder 2,
            // so the last column is 4; 5 / 3 = 1 with remainder 2, so the last row is 3.
            Click("button_Avg");
            Assert.Equal(new[] { 2, 1 }, new[] { Cab(0, 0).PixColsInCab, Cab(0, 0).PixRowsInCab });
            Assert.Equal(new[] { 4, 3 }, new[] { Cab(2, 2).PixColsInCab, Cab(2, 2).PixRowsInCab });
            Assert.Contains("fits the screen", C<Label>("label_CheckInfo").Text);
        }

        [Fact]
        public void Averages_RefuseAFullRowAndMoreOrLessThanOneCabinet()
        {
            Open(Source(8, 4));
            MakeGrid(2, 2);
            // Cabinets (0,0) and (1,0) together fill row 0 at 4 + 4 = 8 columns.
            SetResolution(4, 2, 0, 0, 1, 0);
            Select(1, 0);
            C<ToolStripMenuItem>("ToolStripMenuItem_avgCol").PerformClick();
            Assert.Equal("Every cabinet of this row already has a resolution.", LastMessage);
            // Two cells of column 0 are selected, which is more than the one that column averaging
            // needs.
            Select(0, 0, 0, 1);
            C<ToolStripMenuItem>("ToolStripMenuItem_avgRow").PerformClick();
            Assert.Equal("Select one cabinet of the column first.", LastMessage);
            // An empty selection.
            Select();
            C<ToolStripMenuItem>("ToolStripMenuItem_avgCol").PerformClick();
            Assert.Equal("Select one cabinet of the row first.", LastMessage);
            // Exactly one message per refusal, and cabinet (0,1), which no call touched, still has
            // no resolution.
            Assert.Equal(3, Messages.Count);
            Assert.False(Cab(0, 1).IsShowText);
        }

        [Fact]
        public void Names_NumberOnKeepingTheWidthFromTheChosenCorner()
        {
            // No source is opened, so naming works on a grid alone.
            MakeGrid(3, 2);
            C<ComboBox>("comboBox_SetCabinetNameMode").SelectedIndex = 1;
            C<ComboBox>("comboBox_SelectStartVertex").SelectedIndex = 3;
            // Numbering starts at 08 on (2,1). It goes up the right column to (2,0), then (1,1),
            // (1,0), (0,1), (0,0), and keeps the two digits after '-'.
            Name(true, "A-08", 0, 0, 1, 0, 2, 0, 0, 1, 1, 1, 2, 1);
            Assert.Equal(new[] { "A-13", "A-11", "A-09", "A-12", "A-10", "A-08" },
                new[] { Cab(0, 0).CabDBID, Cab(1, 0).CabDBID, Cab(2, 0).CabDBID, Cab(0, 1).CabDBID, Cab(1, 1).CabDBID, Cab(2, 1).CabDBID });
            Assert.StartsWith("A-13", (string)Grid[0, 0].Value);

            C<ComboBox>("comboBox_SelectStartVertex").SelectedIndex = 0;
            C<ComboBox>("comboBox_SetCabinetNameMode").SelectedIndex = 0;
            // The cells are selected in the order (1,0), (0,0), yet the numbers follow grid
            // position. An empty number after '-' starts at 1.
            Name(true, "Cab-", 1, 0, 0, 0);
            Assert.Equal(new[] { "Cab-1", "Cab-2" }, new[] { Cab(0, 0).CabDBID, Cab(1, 0).CabDBID });
            // A name without '-' or '_' keeps its whole length as the number's width.
            Name(true, "C7", 1, 0, 0, 0);
            Assert.Equal(new[] { "C07", "C08" }, new[] { Cab(0, 0).CabDBID, Cab(1, 0).CabDBID });
            // Renaming cabinets that already have names raises no message in either run.
            Assert.Empty(Messages);
        }

        [Fact]
        public void Names_ByHandAndTheirRefusals()
        {
            MakeGrid(2, 2);
            Name(false, "M1", 0, 0);
            Assert.Equal("M1", Cab(0, 0).CabDBID);
            // A manual name already held by (0,0) is refused for (1,1).
            Name(false, "M1", 1, 1);
            Assert.Equal("Another cabinet already has this name.", LastMessage);

            // Gives (0,1) and (1,1) the names A1 and A2, so numbering again from A2 would clash.
            Name(true, "A1", 0, 1, 1, 1);
            Name(true, "A2", 0, 0);
            Assert.Equal("A cabinet already has one of these names; choose another first name.", LastMessage);
            // The refused run leaves (0,0) with its manual name.
            Assert.Equal("M1", Cab(0, 0).CabDBID);
        }

        [Fact]
        public void Zoom_ScalesTheCellsAndShowsTheRatio()
        {
            MakeGrid(2, 1);
            // The scroll value 15 is expected to show as the ratio 1.5, with the first column 135
            // pixels wide.
            C<HScrollBar>("hScrollBar_ZoomRatio").Value = 15;
            Assert.Equal("1.5", C<Label>("label_zoom").Text);
            Assert.Equal(135, Grid.Columns[0].Width);
        }
    }
}
