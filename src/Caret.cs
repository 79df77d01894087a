namespace MathProcessor
{
    /// <summary>
    /// The console's one caret. CommandBox.locateCaret sets its position and the console draws it.
    /// </summary>
    public class Caret
    {
        public int Left { get; set; }
        public int Top { get; set; }
    }
}
