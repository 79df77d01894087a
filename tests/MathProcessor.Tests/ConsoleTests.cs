/*
 * Drives the console through a real MainForm, calling handleChar and handleKey in place of
 * keystrokes, and reads the transcript as the CommandString of each line. xUnit builds a new
 * instance for each test, so each test gets a new window and console. The variable table is
 * static, though, and is shared between tests. The tests cover the result under its command, the
 * editing keys, the history, errors, echo, the clipboard, scrolling, wrapping, and a save followed
 * by an open.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MathProcessor;
using Xunit;

namespace MathProcessor.Tests
{
    public class ConsoleTests
    {
        private MainForm form = new MainForm();
        private CalcRoot console;

        public ConsoleTests()
        {
            // The menu strip is the window's other control, so Single finds the console.
            console = form.Controls.OfType<CalcRoot>().Single();
        }

        private void type(string text)
        {
            foreach (char c in text)
                console.handleChar(c);
        }

        private void enter(string command)
        {
            type(command);
            console.handleKey(Keys.Enter);
        }

        private string[] transcript()
        {
            return console.lines.Select(line => line.CommandString).ToArray();
        }

        [Fact]
        public void enterPrintsResultUnderCommand()
        {
            type("sum(1, 2)");
            // Typing only edits the prompt; nothing reaches the transcript until Enter is pressed.
            Assert.Empty(console.lines);
            console.handleKey(Keys.Enter);

            Assert.Equal(new[] { "sum(1, 2)", "3.0000 " }, transcript());
            Assert.True(console.lines[1].Top >= console.lines[0].Bottom);
            Assert.True(console.prompt.Top >= console.lines[1].Bottom);
            Assert.Equal("", console.prompt.CommandString);
        }

        [Fact]
        public void editingKeysAndEmptyCommand()
        {
            // An empty Enter adds the empty prompt itself as a line. The edits then run like this:
            // "1+23"; Left puts the caret before 3; Backspace removes 2, giving "1+3"; Home and
            // Delete remove 1, giving "+3"; the tab is a control character and is dropped; 4 gives
            // "4+3"; End then 0 gives "4+30", which is 34.
            enter("");
            type("1+23");
            console.handleKey(Keys.Left);
            console.handleChar('\b');
            console.handleKey(Keys.Home);
            console.handleKey(Keys.Delete);
            console.handleChar('\t');
            console.handleChar('4');
            console.handleKey(Keys.End);
            console.handleChar('0');
            console.handleKey(Keys.Enter);
            Assert.Equal(new[] { "", "4+30", "34.0000 " }, transcript());
        }

        [Fact]
        public void upAndDownWalkTheHistory()
        {
            enter("1 + 1");
            enter("2 + 2");
            // Up starts from the newest command; Down steps back toward it.
            console.handleKey(Keys.Up);
            Assert.Equal("2 + 2", console.prompt.CommandString);
            console.handleKey(Keys.Up);
            Assert.Equal("1 + 1", console.prompt.CommandString);
            console.handleKey(Keys.Down);
            Assert.Equal("2 + 2", console.prompt.CommandString);
        }

        [Fact]
        public void errorPrintsInRedAndConsoleGoesOn()
        {
            // The failed command stays in the transcript with its error under it on one line, and
            // the next command still runs.
            enter("sum(");
            enter("3 * 3");
            Assert.Equal(new[] { "sum(", "syntax error: missing operand", "3 * 3", "9.0000 " }, transcript());
            Assert.Equal(Color.Red, ((SolidBrush)console.lines[1].CommandBoxBrush).Color);
            Assert.False(console.lines[1].MultiLine);
        }

        [Fact]
        public void echoPrintsItsText()
        {
            enter("echo(\"mean: \", avg(1, 2), \" of \", array(1, 2))");
            Assert.Equal(new[] { "echo(\"mean: \", avg(1, 2), \" of \", array(1, 2))", "mean: 1.5000 of 1.0000 2.0000 " }, transcript());
            Assert.Equal(Color.DarkRed, ((SolidBrush)console.lines[1].CommandBoxBrush).Color);
        }

        [Fact]
        public void copyAndCutPutPromptOnClipboard()
        {
            // Items[1] is Edit; DropDownItems[0] is Copy and [1] is Cut. Copy leaves the prompt as
            // it is, while Cut empties it.
            ToolStripMenuItem edit = (ToolStripMenuItem)form.MainMenuStrip.Items[1];
            type("lcm(4, 6)");
            edit.DropDownItems[0].PerformClick();
            Assert.Equal("lcm(4, 6)", Clipboard.GetText());
            Assert.Equal("lcm(4, 6)", console.prompt.CommandString);

            console.handleKey(Keys.Home);
            type("1 + ");
            edit.DropDownItems[1].PerformClick();
            Assert.Equal("1 + lcm(4, 6)", Clipboard.GetText());
            Assert.Equal("", console.prompt.CommandString);
        }

        [Fact]
        public void promptStaysInSight()
        {
            // Showing the window gives the console a real ClientSize. Forty lines overflow it, so
            // AutoScrollPosition.Y goes negative, and the prompt's bottom, shifted by that offset,
            // must still fit in the client area.
            form.Show();
            for (int i = 0; i < 40; i++)
                enter(i.ToString());
            Assert.True(console.AutoScrollPosition.Y < 0);
            Assert.True(console.prompt.Bottom + console.AutoScrollPosition.Y <= console.ClientSize.Height);
            form.Close();
        }

        [Fact]
        public void longCommandWrapsWithNothingLost()
        {
            // The 84 characters make the command long enough to wrap. The reads follow the layout
            // CommandBox.saveFile writes: an int and a string are skipped, then come a piece count
            // and, for each piece, two ints and its text. Joined together, the pieces must rebuild
            // the command exactly.
            string command = "echo(\"" + new string('a', 84) + "\") b";
            enter(command);
            MemoryStream stream = new MemoryStream();
            console.lines[0].saveFile(new BinaryWriter(stream));
            stream.Position = 0;
            BinaryReader br = new BinaryReader(stream);
            br.ReadInt32();
            br.ReadString();
            string wrapped = "";
            for (int count = br.ReadInt32(); count > 0; count--)
            {
                br.ReadInt32();
                br.ReadInt32();
                wrapped += br.ReadString();
            }
            Assert.Equal(command, wrapped);
        }

        [Fact]
        public void sessionSavedAndOpened()
        {
            enter("kept = array(3, 4)");
            enter("kept * 2");
            MemoryStream stream = new MemoryStream();
            console.saveFile(new BinaryWriter(stream));
            string[] saved = transcript();
            // This assignment comes after the save. Loading must overwrite it in the shared
            // variable table, so run("kept") sees 3 4 again.
            enter("kept = 0");

            // The new instance builds its own window and console; loading into it must restore the
            // transcript, the history that Up walks, and the variables.
            ConsoleTests fresh = new ConsoleTests();
            stream.Position = 0;
            fresh.console.loadFile(new BinaryReader(stream));

            Assert.Equal(saved, fresh.transcript());
            Assert.True(fresh.console.prompt.Top >= fresh.console.lines.Last().Bottom);
            Assert.Equal("3.0000 4.0000 ", EvaluatorTests.run("kept"));
            fresh.console.handleKey(Keys.Up);
            Assert.Equal("kept * 2", fresh.console.prompt.CommandString);
        }
    }
}
