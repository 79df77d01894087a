using System.Linq;
using System.Drawing;

namespace MathProcessor
{
    /// <summary>
    /// Wraps a Rectangle, so every property reads or writes the same stored position and size.
    /// Rectangle is a struct: Bounds returns a copy, and changing that copy does not move the
    /// canvas.
    /// </summary>
    public class Canvas {
        // We will use a rectangle for composition. The other classes won't support inheritance from Rectangle
        private Rectangle rect;

        /// <summary>
        /// Constructor to create a new canvas.
        /// </summary>
        /// <param name="location">Initial location of the canvas.</param>
        /// <param name="size">Initial size of the canvas.</param>
        internal Canvas(Point location, Size size) {
            // Make the rectangle, and other methods use the rectangle.  More obvious that way.
            this.rect = new Rectangle(location, size);
        }

        #region Getters/Setters for the Canvas
        /// <summary>
        /// The left-most point of the canvas.
        /// </summary>
        public int Left {
            get {
                return this.rect.X;
            }

            // Moves the canvas without resizing it, so Right shifts by the same amount.
            set {
                this.rect.X = value;
            }
        }

        /// <summary>
        /// The top-most point of the canvas.
        /// </summary>
        public int Top {
            get {
                return this.rect.Y;
            }

            set {
                this.rect.Y = value;
            }
        }

        /// <summary>
        /// The size of the canvas.
        /// </summary>
        public Size Size {
            get {
                return this.rect.Size;
            }

            set {
                this.rect.Size = value;
            }
        }

        /// <summary>
        /// The point at which the canvas starts to be drawn at.
        /// </summary>
        public Point Location {
            get {
                return this.rect.Location;
            }

            set {
                this.rect.Location = value;
            }
        }

        /// <summary>
        /// The bottom-most point of the canvas.
        /// </summary>
        public int Bottom {
            get {
                return this.rect.Bottom;
            }
        }

        /// <summary>
        /// The right-most point of the canvas.
        /// </summary>
        public int Right {
            get {
                return this.rect.Right;
            }
        }


        /// <summary>
        /// Get/set the entire contents of the canvas
        /// </summary>
        public Rectangle Bounds {
            get {
                return this.rect;
            }

            set {
                this.rect = value;
            }
        }

        /// <summary>
        /// Width of the canvas
        /// </summary>
        public int Width {
            get {
                // Right is X + Width, so this equals the stored width, e.g. Left 10 and Right 110
                // give 100.
                return this.Right - this.Left;
            }
        }

        /// <summary>
        /// Height of the canvas
        /// </summary>
        public int Height {
            get {
                // Likewise, Bottom is Y + Height.
                return this.Bottom - this.Top;
            }
        }
        #endregion
    }
}
