using System.Collections.Generic;
using System.Drawing;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // A block of text lines under a name, each with its font, scale and colour, LineHeight
        // apart.
        internal partial class NameRegistry
        {
            internal readonly List<Line> Lines = new List<Line>();

            internal NameRegistry()
            {
            }

            internal int LineHeight { get; set; }
            internal string Name { get; private set; }

            internal void AddLine(object text, GTA.Font font, double scale, Color color)
            {
                Lines.Add(new Line { Text = (string)text, Font = font, Scale = scale, Color = color });
            }

            internal void ApplyName(string name)
            {
                Name = name;
            }

            internal class Line
            {
                internal string Text;
                internal GTA.Font Font;
                internal double Scale;
                internal Color Color;
            }
        }
    }
}
