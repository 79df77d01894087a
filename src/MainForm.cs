/*
 * Builds the main window: a CalcRoot console docked to fill it, under a menu strip with File
 * (Open, Save) and Edit (Copy, Cut). The menu handlers pass straight through to the console. Copy
 * and Cut act on the console's current prompt. Open and Save wrap the chosen file in a binary
 * reader or writer and hand it to the console's loadFile or saveFile.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MathProcessor
{
    /// <summary>
    /// The main window: the console, filling it, under a File and an Edit menu.
    /// </summary>
    public class MainForm : Form
    {
        private CalcRoot calcRoot = new CalcRoot();

        public MainForm()
        {
            Text = "MathProcessor";
            ClientSize = new Size(960, 600);

            // ShortcutKeys is set apart, since Mono's constructor drops a shortcut passed to it.
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add(new ToolStripMenuItem("&Open...", null, openFile) { ShortcutKeys = Keys.Control | Keys.O });
            file.DropDownItems.Add(new ToolStripMenuItem("&Save...", null, saveFile) { ShortcutKeys = Keys.Control | Keys.S });
            ToolStripMenuItem edit = new ToolStripMenuItem("&Edit");
            edit.DropDownItems.Add(new ToolStripMenuItem("&Copy", null, copy) { ShortcutKeys = Keys.Control | Keys.C });
            edit.DropDownItems.Add(new ToolStripMenuItem("Cu&t", null, cut) { ShortcutKeys = Keys.Control | Keys.X });
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(file);
            menu.Items.Add(edit);

            // The console is added before the menu. WinForms docks controls in reverse order of
            // the collection, so the top-docked menu takes the top edge first and the Fill-docked
            // console gets only the space below it.
            calcRoot.Dock = DockStyle.Fill;
            Controls.Add(calcRoot);
            Controls.Add(menu);
            // Tests reach the Edit menu through MainMenuStrip.Items[1], so File must stay the
            // first item added and Edit the second.
            MainMenuStrip = menu;
        }

        private void copy(object sender, EventArgs e)
        {
            calcRoot.prompt.copy();
        }

        private void cut(object sender, EventArgs e)
        {
            calcRoot.prompt.cut();
            // Cut changes the prompt's text, so the console must repaint; copy leaves the text as
            // it is and does not repaint.
            calcRoot.Invalidate();
        }

        private void saveFile(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            // On Cancel nothing is written. File.Create overwrites an existing file, and disposing
            // the writer closes the stream.
            if (dialog.ShowDialog() == DialogResult.OK)
                using (BinaryWriter bw = new BinaryWriter(File.Create(dialog.FileName)))
                    calcRoot.saveFile(bw);
        }

        private void openFile(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // A file is read in the same order that saveFile writes it; loadFile replaces the
            // transcript, the history and the variables.
            if (dialog.ShowDialog() == DialogResult.OK)
                using (BinaryReader br = new BinaryReader(File.OpenRead(dialog.FileName)))
                    calcRoot.loadFile(br);
        }
    }
}
