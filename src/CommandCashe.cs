/*
 * Keeps a recall history of entered strings, with the newest at the end, and moves a cursor back
 * and forth through it. The list and cursor can be written to and read from a binary stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
namespace MathProcessor
{
    public sealed class CommandCashe
    {
        private List<string> cashedStrings = new List<string>();
        public int Count { get { return cashedStrings.Count; } }
        /// <summary>
        /// Static, so every instance shares one cursor while each keeps its own list; the cursor
        /// may sit one past the last entry.
        /// </summary>
        static int currentIndex = 0;

        public void saveFile(BinaryWriter bw)
        {
            // Writes the count, the cursor, then each string, which is the order loadFile reads
            // back.
            bw.Write(cashedStrings.Count);
            bw.Write(currentIndex);
            foreach (string str in cashedStrings)
            {
                bw.Write(str);
            }
        }
        public void loadFile(BinaryReader br)
        {
            cashedStrings.Clear();
            int stringCount = br.ReadInt32();
            currentIndex = br.ReadInt32();
            for (int i = 0; i < stringCount; i++)
            {
                string str = br.ReadString();
                cashedStrings.Add(str);
            }
        }
        public void addString(string str)
        {
            // Empty strings are skipped, and a repeat is moved to the end rather than stored
            // twice.
            if (str.Length > 0)
            {
                if (!cashedStrings.Contains(str))
                    cashedStrings.Add(str);
                else
                {
                    cashedStrings.RemoveAt(cashedStrings.IndexOf(str));
                    cashedStrings.Add(str);
                }
                // Leaves the cursor one past the end, so the next previous() returns the newest
                // string: with 3 entries the cursor becomes 3 and previous() yields index 2.
                currentIndex = cashedStrings.Count;
            }
                
        }
        public string next()
        {
            if (cashedStrings.Count > 0)
            {
                currentIndex++;
                // Stops at the last entry rather than wrapping; an empty list gives an empty
                // string.
                if (currentIndex > Count - 1)
                    currentIndex = Count - 1;
                return cashedStrings[currentIndex];
            }
            return "";
        }
        public string previous()
        {
            if (Count > 0)
            {
                currentIndex--;
                if (currentIndex < 0)
                    currentIndex++;
                return cashedStrings[currentIndex];
            }
            return "";
        }
    }
}
