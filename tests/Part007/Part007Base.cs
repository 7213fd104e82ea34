/*
 * Builds and shows a Form_Main for each test instance and sends every CustomMessageBox text into
 * Messages instead of a dialog. Test code reaches the form's private fields by name through
 * reflection. The helpers write full-screen source files in a unique temp folder, fill the form's
 * inputs and click its buttons in the order the form reads them. They can also pump the message
 * loop while a split runs and parse the "key=value" cabinet database it writes. Dispose undoes the
 * recorder hook, the form and the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Nova.Control.CorrectDataGridView;
using Nova.trAccess;
using Nova.Windows.Forms;

namespace LedCorrection.Tests
{
    /// <summary>
    /// Drives Form_Main as Program builds it; messages are recorded instead of shown.
    /// </summary>
    public abstract class Part007Base : IDisposable
    {
        protected readonly Form_Main Form;
        /// <summary>
        /// One entry per message box, in the order raised.
        /// </summary>
        protected readonly List<string> Messages = new List<string>();
        /// <summary>
        /// A unique folder per instance; the "N" format is 32 hex digits with no dashes.
        /// </summary>
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "part007-" + Guid.NewGuid().ToString("N"));

        protected Part007Base()
        {
            Directory.CreateDirectory(Dir);
            // Recorder is a static member, so it is set before the form is built in order to also
            // catch messages raised during construction.
            CustomMessageBox.Recorder = (text, caption) => Messages.Add(text);
            Form = new Form_Main();
            // Show makes the form visible, which the first test asserts.
            Form.Show();
        }

        public void Dispose()
        {
            // The static hook is cleared so a later form cannot add to this instance's list.
            CustomMessageBox.Recorder = null;
            Form.Dispose();
            // Recursive delete also removes every source file written during the test.
            Directory.Delete(Dir, true);
        }

        protected T C<T>(string name)
        {
            // Only instance fields declared on Form_Main are found. GetField returns null for an
            // unknown name, so GetValue then throws, and a wrong T fails the cast.
            return (T)typeof(Form_Main).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        /// <summary>
        /// The field name is used exactly as the form spells it.
        /// </summary>
        protected CorrectCommonDataGridView Grid { get { return C<CorrectCommonDataGridView>("correctDataGrideView"); } }

        protected ObjectInfo Cab(int col, int row)
        {
            // Keys are "col-row". A missing key throws KeyNotFoundException, and an entry that is
            // not an ObjectInfo yields null.
            return C<Dictionary<string, object>>("dataList")[col + "-" + row] as ObjectInfo;
        }

        /// <summary>
        /// Null when nothing was recorded.
        /// </summary>
        protected string LastMessage { get { return Messages.LastOrDefault(); } }

        protected void Click(string name)
        {
            C<Button>(name).PerformClick();
        }

        /// <summary>A full-screen source whose coefficient j of pixel (c, r) is r*1000 + c*10 + j + offset.</summary>
        protected string Source(int cols, int rows, int k = 2, int offset = 0, int badRow = -1)
        {
            // The offset is part of the file name, so sources with different offsets coexist, and
            // the same offset overwrites.
            string path = Path.Combine(Dir, "screen" + offset + ".db");
            var lines = new List<string> { "Type=FULLSCREEN", "Password=trAccess", "Description=test", "PixelCols=" + cols, "PixelRows=" + rows, "CoefsPerPixel=" + k };
            for (int r = 0; r < rows; r++)
            {
                // Each row holds cols × k values: i / k is the pixel column and i % k the
                // coefficient. For row 1 with cols 2 and k 2 this gives 1000 1001 1010 1011. A
                // badRow instead gets "1 x", which is short and not numeric.
                lines.Add(r == badRow ? "1 x" : string.Join(" ", Enumerable.Range(0, cols * k).Select(i => r * 1000 + i / k * 10 + i % k + offset)));
            }
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Slice uses the same formula as Source over an inclusive rectangle, row-major. For
        /// example, Slice(1, 0, 2, 0) is "10 11 20 21", which matches that part of a Source row.
        /// </summary>
        protected static string Slice(int begCol, int begRow, int endCol, int endRow, int k = 2, int offset = 0)
        {
            var values = new List<int>();
            for (int r = begRow; r <= endRow; r++)
                for (int c = begCol; c <= endCol; c++)
                    for (int j = 0; j < k; j++)
                        values.Add(r * 1000 + c * 10 + j + offset);
            return string.Join(" ", values);
        }

        protected void Open(string path)
        {
            C<TextBox>("textBox_SourcePath").Text = path;
            Click("button_OpenSource");
        }

        protected void MakeGrid(int cols, int rows)
        {
            C<NumericUpDown>("numericUpDown_CabinetCols").Value = cols;
            C<NumericUpDown>("numericUpDown_CabinetRows").Value = rows;
            Click("button_CreateGrid");
        }

        /// <summary>Selects the cells given as col, row pairs.</summary>
        protected void Select(params int[] cells)
        {
            // Clearing first makes each call replace the selection; no arguments leaves nothing
            // selected.
            Grid.ClearSelection();
            for (int i = 0; i < cells.Length; i += 2)
            {
                // Pairs are (column, row), matching the grid indexer.
                Grid[cells[i], cells[i + 1]].Selected = true;
            }
        }

        protected void SetResolution(int cols, int rows, params int[] cells)
        {
            // The selection is made before the values are set and the button clicked.
            Select(cells);
            C<NumericUpDown>("numericUpDown_ResolutionCols").Value = cols;
            C<NumericUpDown>("numericUpDown_ResolutionRows").Value = rows;
            Click("btn_SetResolution");
        }

        protected void Name(bool auto, string name, params int[] cells)
        {
            Select(cells);
            C<RadioButton>(auto ? "radioButton_Auto" : "radioButton_Manual").Checked = true;
            C<TextBox>("textBox_CabinetName").Text = name;
            Click("button_SetCabinetName");
        }

        /// <summary>Starts a split and pumps messages until it shows its closing message.</summary>
        protected void Split(SaveFileMode mode, string target)
        {
            // The enum's numeric values must match the combo's item order.
            C<ComboBox>("comboBox_SaveFileMode").SelectedIndex = (int)mode;
            C<TextBox>("textBox_FilePath").Text = target;
            // Any message recorded after this count ends the wait.
            int before = Messages.Count;
            Click("button_StartDividing");
            // Pump returns quietly at 20 s, so a caller must assert the outcome itself.
            Pump(() => Messages.Count > before, 20000);
        }

        protected static void Pump(Func<bool> done, int ms)
        {
            var watch = Stopwatch.StartNew();
            // DoEvents lets the UI thread handle queued work, such as the split's closing message,
            // while the test waits on that same thread. The 5 ms sleep keeps the loop from
            // spinning.
            while (!done() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>The "key=value" blocks of a cabinet database: "" for the header, then one a cabinet name.</summary>
        protected static Dictionary<string, Dictionary<string, string>> ReadDb(string path)
        {
            // Lines before the first "Cabinet=" go to the header block under "".
            var blocks = new Dictionary<string, Dictionary<string, string>> { { "", new Dictionary<string, string>() } };
            var block = blocks[""];
            foreach (string line in File.ReadAllLines(path))
            {
                // A line without '=' gives -1 here, and Substring then throws, so every line must
                // hold '='.
                int eq = line.IndexOf('=');
                string key = line.Substring(0, eq), value = line.Substring(eq + 1);
                if (key == "Cabinet")
                {
                    // A new block is stored under the cabinet's name, and its "Cabinet" line is
                    // kept in it. A repeated name replaces the earlier block.
                    blocks[value] = block = new Dictionary<string, string>();
                }
                block[key] = value;
            }
            return blocks;
        }
    }
}
