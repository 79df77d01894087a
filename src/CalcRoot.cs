using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MathProcessor
{
    /// <summary>
    /// The console: the transcript of commands, results and messages, with the prompt under the
    /// last line. Each CommandBox paints itself; the console draws the caret.
    /// </summary>
    public class CalcRoot : UserControl
    {
        private Caret caret = new Caret();
        private CommandCashe commandCashe = new CommandCashe();
        internal List<CommandBox> lines = new List<CommandBox>();
        internal CommandBox prompt;

        public CalcRoot()
        {
            // The caret must be known before the first CommandBox locates it.
            CommandBox.initCommands(caret);
            Function.setCalcRoot(this);
            BackColor = Color.White;
            DoubleBuffered = true;
            AutoScroll = true;
            prompt = new CommandBox(0, 0, false);
        }

        /// <summary>
        /// The number format echo uses, the same as Token.getString uses for vectors.
        /// </summary>
        public static string getDefaultFormatStr()
        {
            return "F04";
        }

        /// <summary>
        /// Adds a line under the last one, holding message in brush.
        /// </summary>
        public void printMessage(string message, Brush brush, bool multiLine)
        {
            CommandBox line = new CommandBox(0, nextTop(), multiLine);
            line.CommandBoxBrush = brush;
            line.CommandString = message;
            lines.Add(line);
            Invalidate();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right
                || keyData == Keys.Enter || base.IsInputKey(keyData);
        }

        /// <summary>
        /// Typed characters go to the prompt, not to the menus' mnemonics.
        /// </summary>
        protected override bool IsInputChar(char charCode)
        {
            return true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            handleChar(e.KeyChar);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            handleKey(e.KeyCode);
        }

        /// <summary>
        /// Printable characters and Backspace are typed; no other control character is.
        /// </summary>
        internal void handleChar(char c)
        {
            if (Char.IsControl(c) && c != '\b')
                return;
            prompt.handleChar(c);
            Invalidate();
        }

        internal void handleKey(Keys keyCode)
        {
            switch (keyCode)
            {
            case Keys.Left:
            case Keys.Right:
            case Keys.Home:
            case Keys.End:
            case Keys.Delete:
                prompt.handleKey(keyCode);
                break;

            case Keys.Up:
                prompt.CommandString = commandCashe.previous();
                break;

            case Keys.Down:
                prompt.CommandString = commandCashe.next();
                break;

            case Keys.Enter:
                execute();
                break;
            }
            Invalidate();
        }

        /// <summary>
        /// The command stays in the transcript, wrapped, with its result or error under it. An
        /// empty command only makes a new prompt.
        /// </summary>
        private void execute()
        {
            string command = prompt.CommandString;
            if (command.Length == 0)
                lines.Add(prompt);
            else
            {
                commandCashe.addString(command);
                CommandBox line = new CommandBox(prompt.Left, prompt.Top, true);
                line.CommandString = command;
                lines.Add(line);

                string error;
                Token result = Evaluator.evaluate(command, out error);
                if (result == null)
                    printMessage(error, Brushes.Red, false);
                else if (result.TokenType != TokenType.Unknown)
                    printMessage(result.getString(), Brushes.Blue, true);
            }
            newPrompt();
        }

        private int nextTop()
        {
            return lines.Count == 0 ? 0 : lines[lines.Count - 1].Bottom;
        }

        /// <summary>
        /// Puts a prompt under the last line and scrolls so that it stays in sight.
        /// </summary>
        private void newPrompt()
        {
            prompt = new CommandBox(0, nextTop(), false);
            AutoScrollMinSize = new Size(0, prompt.Bottom);
            AutoScrollPosition = new Point(0, Math.Max(0, prompt.Bottom - ClientSize.Height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            foreach (CommandBox line in lines)
                line.paint(g);
            prompt.paint(g);
            g.DrawLine(Pens.Black, caret.Left, caret.Top, caret.Left, caret.Top + prompt.Height);
        }

        /// <summary>
        /// Layout is the line count, then each line's MultiLine, Left, Top and saveFile; then the
        /// history and the variables. The prompt is not saved.
        /// </summary>
        public void saveFile(BinaryWriter bw)
        {
            bw.Write(lines.Count);
            foreach (CommandBox line in lines)
            {
                bw.Write(line.MultiLine);
                bw.Write(line.Left);
                bw.Write(line.Top);
                line.saveFile(bw);
            }
            commandCashe.saveFile(bw);
            Variables.getVariables().saveFile(bw);
        }

        /// <summary>
        /// Replaces the transcript, the history and the variables with those saved, then puts a
        /// new prompt under the last line.
        /// </summary>
        public void loadFile(BinaryReader br)
        {
            lines.Clear();
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                bool multiLine = br.ReadBoolean();
                CommandBox line = new CommandBox(br.ReadInt32(), br.ReadInt32(), multiLine);
                line.loadFile(br);
                lines.Add(line);
            }
            commandCashe.loadFile(br);
            Variables.getVariables().loadFile(br);
            newPrompt();
            Invalidate();
        }
    }
}
