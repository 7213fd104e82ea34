/*
 * Runs the split of a full-screen coefficient database into cabinet databases through the main
 * form. Part007Base helpers open a generated source, lay out and name a cabinet grid, select
 * cabinets and start the split. Each test either reads the written database back and compares
 * every cabinet's zone and coefficient slice with the layout, or checks the message, grid colours
 * and log when the split is refused, partly fails or is cancelled.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Nova.trAccess;
using Xunit;

namespace LedCorrection.Tests
{
    /// <summary>Part 007, issue 6: splitting a full-screen database into cabinet databases.</summary>
    [Collection("Part007")]
    public class DividingTests : Part007Base
    {
        /// <summary>
        /// An 8 x 4 screen under 2 x 2 cabinets of uneven sizes, named C1 C2 / C3 C4 and all selected.
        /// Placed, they cover C1 cols 0-2 row 0, C2 cols 3-7 row 0, C3 cols 0-4 rows 1-3, C4 cols 5-7 rows 1-3.
        /// </summary>
        private void Layout(int badRow = -1)
        {
            Open(Source(8, 4, badRow: badRow));
            MakeGrid(2, 2);
            // Widths 3+5 and 5+3 each give the screen's 8 columns, and heights 1+3 give its 4
            // rows; the wide and low cases below break these sums.
            SetResolution(3, 1, 0, 0);
            SetResolution(5, 1, 1, 0);
            SetResolution(5, 3, 0, 1);
            SetResolution(3, 3, 1, 1);
            Name(false, "C1", 0, 0);
            Name(false, "C2", 1, 0);
            Name(false, "C3", 0, 1);
            Name(false, "C4", 1, 1);
            Select(0, 0, 1, 0, 0, 1, 1, 1);
        }

        /// <summary>
        /// Each entry gives the first column, first row, last column and last row of C1 to C4 on
        /// the screen.
        /// </summary>
        private static readonly int[][] Zones = { new[] { 0, 0, 2, 0 }, new[] { 3, 0, 7, 0 }, new[] { 0, 1, 4, 3 }, new[] { 5, 1, 7, 3 } };

        private static void AssertCabinet(System.Collections.Generic.Dictionary<string, string> cab, int[] zone, int offset = 0)
        {
            // The zone is rebased to 0 0, so C3 at columns 0-4, rows 1-3 is expected as "0 0 4 2".
            Assert.Equal(string.Format("0 0 {0} {1}", zone[2] - zone[0], zone[3] - zone[1]), cab["Zone"]);
            Assert.Equal(Slice(zone[0], zone[1], zone[2], zone[3], 2, offset), cab["Coefs"]);
        }

        [Fact]
        public void SplitIntoANewFile_WritesEachCabinetsSliceRebased()
        {
            Layout();
            Split(SaveFileMode.SingleFile, Path.Combine(Dir, "out"));
            Assert.Equal("The split is done.", LastMessage);
            var db = ReadDb(Path.Combine(Dir, "out.db"));
            // The section with the empty name is the header, giving 8 by 4 pixels and 4 cabinets;
            // together with the four cabinets that makes 5 sections.
            Assert.Equal(new[] { "ACCESSDB", "8", "4", "4", "HasData" }, new[] { "Type", "PixelCols", "PixelRows", "CabinetCount", "IsFull" }.Select(k => db[""][k]));
            Assert.Equal(5, db.Count);
            for (int i = 0; i < 4; i++)
            {
                AssertCabinet(db["C" + (i + 1)], Zones[i]);
            }
            Assert.Equal(Color.Green.ToArgb(), Grid[1, 1].Style.BackColor.ToArgb());
        }

        [Fact]
        public void SplitIntoAnExistingFile_ReplacesAndAdds()
        {
            Layout();
            string target = Path.Combine(Dir, "out.db");
            // A first split from the offset-0 source writes only C1, so the second split must
            // replace C1 and add C2 to C4.
            Select(0, 0);
            Split(SaveFileMode.SingleFile, target);
            Open(Source(8, 4, offset: 1));
            Select(0, 0, 1, 0, 0, 1, 1, 1);
            Split(SaveFileMode.SingleFileHas, target);
            Assert.Equal("The split is done.", LastMessage);
            Assert.Equal("Cabinets: 4    Failed: 0", C<ToolStripStatusLabel>("toolStripStatusLabel_State").Text);
            // C1 appears once, and the check below finds offset-1 data in it, so it was replaced
            // rather than added again.
            Assert.Single(File.ReadAllLines(target), l => l == "Cabinet=C1");
            var db = ReadDb(target);
            for (int i = 0; i < 4; i++)
            {
                AssertCabinet(db["C" + (i + 1)], Zones[i], 1);
            }
        }

        [Theory]
        [InlineData("missing.db", "The target database does not exist.")]
        [InlineData("busy.edb", "A target database of type EDB or MDF cannot be written.")]
        [InlineData("screen0.db", "The target database is not a cabinet database.")]
        public void SplitIntoAnExistingFile_RefusesOtherTargets(string target, string message)
        {
            Layout();
            // An empty busy.edb exists, so that target is refused for its type rather than for
            // being missing.
            File.WriteAllText(Path.Combine(Dir, "busy.edb"), "");
            Split(SaveFileMode.SingleFileHas, Path.Combine(Dir, target));
            Assert.Equal(message, LastMessage);
            // Nothing is marked on the grid when the target is refused.
            Assert.Equal(Color.White.ToArgb(), Grid[0, 0].Style.BackColor.ToArgb());
        }

        [Fact]
        public void SplitIntoAFolder_WritesOneFileACabinet()
        {
            Layout();
            Split(SaveFileMode.MultyFile, Dir);
            Assert.Equal("The split is done.", LastMessage);
            for (int i = 0; i < 4; i++)
            {
                var db = ReadDb(Path.Combine(Dir, "C" + (i + 1) + ".db"));
                Assert.Equal(2, db.Count);
                AssertCabinet(db["C" + (i + 1)], Zones[i]);
            }
        }

        [Theory]
        [InlineData("resolution", "This cabinet has no resolution: (2,2)")]
        [InlineData("wide", "width in row 1\r\n\r\n9 > 8")]
        [InlineData("low", "height in column 2\r\n\r\n3 < 4")]
        [InlineData("selection", "Select the cabinets to split off first.")]
        [InlineData("empty", "A selected cabinet has no name.")]
        [InlineData("repeated", "This cabinet name is used more than once: C1")]
        public void Split_RefusesBeforeWriting(string fault, string message)
        {
            Layout();
            switch (fault)
            {
                // A fresh grid with a resolution only on the first three cabinets leaves column 1,
                // row 1 without one, which is reported as (2,2).
                case "resolution": MakeGrid(2, 2); SetResolution(4, 2, 0, 0, 1, 0, 0, 1); break;
                // C2 at 6 wide makes row 1, counted from 1, span 3+6 = 9 columns; in the low case,
                // C4 at 2 high makes column 2 span 1+2 = 3 rows.
                case "wide": SetResolution(6, 1, 1, 0); break;
                case "low": SetResolution(3, 2, 1, 1); break;
                case "empty": Name(false, "", 1, 1); break;
                // Setting CabDBID of the cabinet at 1,1 to C1 makes that name repeat.
                case "repeated": Cab(1, 1).CabDBID = "C1"; break;
            }
            Select(fault == "selection" ? new int[0] : new[] { 0, 0, 1, 0, 0, 1, 1, 1 });
            Split(SaveFileMode.SingleFile, Path.Combine(Dir, "out.db"));
            // Only the end of the message is fixed by these cases.
            Assert.EndsWith(message, LastMessage);
            Assert.False(File.Exists(Path.Combine(Dir, "out.db")));
        }

        [Fact]
        public void Split_MarksACabinetWhoseSliceCannotBeReadAndWritesTheOthers()
        {
            Layout(badRow: 0);
            Split(SaveFileMode.SingleFile, Path.Combine(Dir, "out.db"));
            Assert.Equal("The split ended with a failure.", LastMessage);
            var db = ReadDb(Path.Combine(Dir, "out.db"));
            // The three sections are the header and two cabinets; the cabinet at 0-0 is greyed and
            // logged with the reader's DATAERROR.
            Assert.Equal(3, db.Count);
            AssertCabinet(db["C4"], Zones[3]);
            Assert.Equal(Color.FromArgb(169, 169, 169).ToArgb(), Grid[0, 0].Style.BackColor.ToArgb());
            Assert.Contains("0-0: Reading the screen's coefficients failed: DATAERROR", C<ListBox>("listBox_Record").Items.Cast<string>());
        }

        [Fact]
        public void Cancel_StopsTheSplit()
        {
            Layout();
            // The mode and folder go straight into the controls before Start is clicked.
            C<ComboBox>("comboBox_SaveFileMode").SelectedIndex = (int)SaveFileMode.MultyFile;
            C<TextBox>("textBox_FilePath").Text = Dir;
            Click("button_StartDividing");
            // The worker waits for the processing display to be shown; Cancel is pressed before
            // this thread pumps again, so the split is stopped while running, not by chance.
            typeof(Form_Main).GetMethod("button_Cancel_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { null, System.EventArgs.Empty });
            // The condition never holds, so the form's messages are pumped until the 1000 limit
            // runs out, letting the cancelled run settle before the checks.
            Pump(() => false, 1000);
            // A cancelled split writes no cabinet file, hides the processing panel and shows no
            // message.
            Assert.Empty(Directory.GetFiles(Dir, "C*.db"));
            Assert.False(C<Panel>("panel_Process").Visible);
            Assert.Empty(Messages);
        }
    }
}
