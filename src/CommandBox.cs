/*
 * Draws and edits a console-style command line that starts with a ">> " prompt. Typed characters
 * and editing keys change textData and the caret index. After each change the box remeasures its
 * width and moves the shared Caret, by measuring the text up to the caret with GDI+. In multi-line
 * mode, text set through CommandString is wrapped into StringLine rows that paint draws inside the
 * clip area and that Height and Bottom count. saveFile and loadFile write and read the same fields
 * in the same order.
 */
namespace MathProcessor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Text;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    public sealed class CommandBox
    {
        /// <summary>
        /// The wrapped rows, used only in multi-line mode and rebuilt whenever CommandString is
        /// set.
        /// </summary>
        List<StringLine> stringLines = new List<StringLine>();
        Point location = Point.Empty;
        Size size = Size.Empty;
        /// <summary>
        /// Holds the prompt followed by the command. The first promptLength characters are not
        /// editable from the keyboard and are not returned by CommandString.
        /// </summary>
        StringBuilder textData = new StringBuilder(">> ");
        Font commandFont = new Font("Courier Black", 12);
        int promptLength = 3;
        /// <summary>
        /// The caret position as a character index into textData, kept between promptLength and
        /// textData.Length by the editing methods.
        /// </summary>
        int caretIndex = 3;
        /// <summary>
        /// One caret shared by every CommandBox. initCommands must set it before any box is
        /// constructed, because the constructor already moves it.
        /// </summary>
        static Caret caret;
        bool multiLine;
        /// <summary>
        /// The row pitch: font height plus lineSpace pixels.
        /// </summary>
        int multiLineHeight;
        public Brush CommandBoxBrush = Brushes.Black;
        /// <summary>
        /// The minimum number of characters per wrapped row; populateLines then extends a row to
        /// finish the word it stopped in.
        /// </summary>
        int minColumns = 90;
        int lineSpace = 5;

        /// <summary>
        /// Writes the brush colour, the full text including the prompt, each wrapped row's position
        /// and text, and finally the width; loadFile must read them back in exactly this order. The
        /// cast requires CommandBoxBrush to be a SolidBrush.
        /// </summary>
        public void saveFile(BinaryWriter bw)
        {
            bw.Write(((SolidBrush)CommandBoxBrush).Color.ToArgb());
            bw.Write(textData.ToString());
            bw.Write(stringLines.Count);
            foreach (StringLine item in stringLines)
            {
                bw.Write(item.location.X);
                bw.Write(item.location.Y);
                bw.Write(item.dataStr);
            }
            bw.Write(size.Width);
        }

        /// <summary>
        /// Reads the fields in the order saveFile wrote them. Rows are appended to stringLines, and
        /// the caret index is left as it was.
        /// </summary>
        public void loadFile(BinaryReader br)
        {
            CommandBoxBrush = new SolidBrush(Color.FromArgb(br.ReadInt32()));
            textData = new StringBuilder(br.ReadString());
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                stringLines.Add(new StringLine(new Point(br.ReadInt32(), br.ReadInt32()), br.ReadString()));
            }
            size.Width = br.ReadInt32();
        }

        public bool MultiLine
        {
            get
            {
                return multiLine;
            }
        }

        /// <summary>
        /// Stores the caret that every box positions in locateCaret.
        /// </summary>
        public static void initCommands(Caret c)
        {
            caret = c;
        }

        /// <summary>
        /// Height starts at one font line. Width stays zero until the first edit or CommandString
        /// assignment measures the text.
        /// </summary>
        public CommandBox(int left, int top, bool multiLine)
        {
            location.X = left;
            location.Y = top;
            locateCaret();
            size.Height = commandFont.Height;
            this.multiLine = multiLine;
            multiLineHeight = commandFont.Height + lineSpace;
        }

        /// <summary>
        /// Multi-line mode draws the prompt at the box's location and then each wrapped row at its
        /// own stored position. Single-line mode draws the whole textData, prompt included.
        /// </summary>
        public void paint(Graphics g)
        {
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            if (multiLine)
            {
                RectangleF cr = g.ClipBounds;
                float topCR = cr.Top;

                g.DrawString(">> ", commandFont, CommandBoxBrush, location, StringFormat.GenericTypographic);
                if (stringLines.Count > 0)
                {
                    // Skips, without drawing them, the rows whose bottom edge lies at or above the
                    // clip top; i counts those rows.
                    int initialLocation = stringLines[0].location.Y + multiLineHeight;
                    int i = 0;
                    while ((initialLocation) <= g.ClipBounds.Top)
                    {
                        i++;
                        initialLocation += multiLineHeight;
                    }
                    for (; i < stringLines.Count; i++)
                    {
                        g.DrawString(stringLines[i].dataStr, commandFont, CommandBoxBrush, stringLines[i].location, StringFormat.GenericTypographic);
                        // Stops once a drawn row reaches past the clip bottom, since the rows
                        // below it lie outside the area being repainted.
                        if ((stringLines[i].location.Y + multiLineHeight) > (g.ClipBounds.Top + g.ClipBounds.Height))
                            return;
                    }
                }
            }
            else
                g.DrawString(textData.ToString(), commandFont, CommandBoxBrush, location, StringFormat.GenericTypographic);
        }

        /// <summary>
        /// Character 8 is backspace: it deletes the character before the caret unless that would
        /// remove part of the prompt. Any other character is inserted at the caret. Width and caret
        /// position are then recomputed.
        /// </summary>
        public void handleChar(char c)
        {
            if (c == 8)
            {
                if (caretIndex > promptLength)
                {
                    textData.Remove(caretIndex - 1, 1);
                    caretIndex--;
                }
            }
            else
            {
                textData.Insert(caretIndex, c);
                caretIndex++;
            }
            determineWidth();
            locateCaret();
        }

        /// <summary>
        /// Copies only the command text, without the prompt, to the clipboard; returns false when
        /// there is no command text.
        /// </summary>
        public bool copy()
        {
            if (textData.Length > promptLength)
            {
                Clipboard.SetText(textData.ToString(promptLength, textData.Length - promptLength));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the command text to the clipboard and leaves only the prompt, with the caret right
        /// after it.
        /// </summary>
        public void cut()
        {
            if (textData.Length > promptLength)
            {
                Clipboard.SetText(textData.ToString(promptLength, textData.Length - promptLength));
                textData.Remove(promptLength, textData.Length - promptLength);
                caretIndex = promptLength;
                locateCaret();
            }
        }

        /// <summary>
        /// Keeps the caret within [promptLength, textData.Length]: Home lands just after the prompt
        /// and Up does nothing. Delete removes the character under the caret and remeasures the
        /// width.
        /// </summary>
        public void handleKey(Keys keyCode)
        {
            switch (keyCode)
            {
            case Keys.Right:
                if (caretIndex < textData.Length)
                    caretIndex++;
                    break;

            case Keys.Left:
                    if (caretIndex > promptLength)
                        caretIndex--;
                    break;

            case Keys.Home:
                        caretIndex = promptLength;
                        break;

            case Keys.Up:
                        break;

            case Keys.End:
                            caretIndex = textData.Length;
                            break;

            case Keys.Delete:
                                if ((textData.Length > promptLength) && caretIndex < textData.Length)
                                {
                                    textData.Remove(caretIndex, 1);
                                    determineWidth();
                                }
                                break;
            }
            locateCaret();
        }

        /// <summary>
        /// Reads or replaces the text after the prompt. Setting it puts the caret at the end, then
        /// either rewraps the rows (multi-line) or remeasures the width and moves the caret.
        /// </summary>
        public string CommandString
        {
            get
            {
                return textData.ToString(promptLength, textData.Length - promptLength);
            }
            set
            {
                textData.Remove(promptLength, textData.Length - promptLength);
                textData.Append(value);
                caretIndex = textData.Length;
                if (multiLine)
                    populateLines();
                else
                {
                    determineWidth();
                    locateCaret();
                }
            }
        }

        /// <summary>
        /// Measures the full text on a throwaway 1x1 bitmap. MeasureTrailingSpaces makes trailing
        /// spaces count, so typing a space widens the box.
        /// </summary>
        void determineWidth()
        {
            string tempData = textData.ToString();
            Bitmap bitmap = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(bitmap);
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            StringFormat sf = StringFormat.GenericTypographic;
            sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
            size.Width = g.MeasureString(tempData, commandFont, Point.Empty, sf).ToSize().Width;
            g.Dispose();
            bitmap.Dispose();
        }

        /// <summary>
        /// Splits the command text into rows of at least minColumns characters. Each row extends to
        /// the end of the word it stops in and then past the following whitespace, so rows break
        /// after spaces. Each row is placed at x=30, one multiLineHeight below the previous row. An
        /// empty command still produces one empty row.
        /// </summary>
        void populateLines()
        {
            stringLines.Clear();
            int start = 0, length = 0, index;
            string str = textData.ToString(promptLength, textData.Length - promptLength);

            // The loop's own index++ after each row, together with length = 1, makes the next
            // row's count start with the character at start already included.
            for (index = 0; index <= str.Length; index++)
            {
                while (index < str.Length && length < minColumns)
                {
                    index++;
                    length++;
                }
                while (index < str.Length && !Char.IsWhiteSpace(str[index]))
                {
                    length++;
                    index++;
                }
                while (index < str.Length && Char.IsWhiteSpace(str[index]))
                {
                    length++;
                    index++;
                }
                stringLines.Add(new StringLine(new Point(30, location.Y + stringLines.Count * multiLineHeight), str.Substring(start, length)));

                start = index;
                length = 1; //moving past the non-white space character
            }


        }

        /// <summary>
        /// Measures textData from its start up to the caret index, prompt included, and places the
        /// caret that many pixels right of Left, on the box's Top.
        /// </summary>
        public void locateCaret()
        {
            string tempData = textData.ToString(0, caretIndex);
            Bitmap bitmap = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(bitmap);
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            StringFormat sf = StringFormat.GenericTypographic;
            sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
            int length = g.MeasureString(tempData, commandFont, Point.Empty, sf).ToSize().Width;
            g.Dispose();
            bitmap.Dispose();
            length = length + Left;
            caret.Left = length;
            caret.Top = Top;
        }

        public Size Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }

        public int Width
        {
            get
            {
                return size.Width;
            }
        }

        /// <summary>
        /// In multi-line mode the height is the number of wrapped rows times the row pitch;
        /// otherwise it is the stored single-line height.
        /// </summary>
        public int Height
        {
            get
            {
                if (multiLine)
                {
                    return stringLines.Count * multiLineHeight;
                }
                return size.Height;
            }
        }

        public Point Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
            }
        }

        public int Left
        {
            get
            {
                return location.X;
            }
            set
            {
                location.X = value;
            }
        }

        public int Top
        {
            get
            {
                return location.Y;
            }
            set
            {
                location.Y = value;
            }
        }

        /// <summary>
        /// Setting Right moves the box so its right edge lands there, keeping the current width.
        /// </summary>
        public int Right
        {
            get
            {
                return location.X + size.Width;
            }
            set
            {
                Left = value - size.Width;
            }
        }

        /// <summary>
        /// The getter uses the font height or the wrapped rows, while the setter moves Top using
        /// the stored size height.
        /// </summary>
        public int Bottom
        {
            get
            {
                if (!multiLine)
                    return location.Y + commandFont.Height;
                else
                    return location.Y + stringLines.Count * multiLineHeight;
            }
            set
            {
                Top = value - size.Height;
            }
        }
    }

    /// <summary>
    /// One wrapped row: the point where paint draws it and the text it holds.
    /// </summary>
    class StringLine
    {
        internal Point location;
        internal string dataStr;

        internal StringLine(Point location, string dataStr)
        {
            this.location = location;
            this.dataStr = dataStr;
        }
    }
}
