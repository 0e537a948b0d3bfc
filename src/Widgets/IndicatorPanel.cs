/*
 * Panel that flashes light green and then fades back to its parent's background colour. Tic starts
 * the fade when Blink is set and the shared UpdateDuration is above zero. Each later Toc moves one
 * step back toward the parent colour, so the fade lasts UpdateDuration calls of whatever timer
 * drives Toc.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace gui
{
    public class IndicatorPanel : TableLayoutPanel
    {
        public bool Blink;
        public static uint UpdateDuration = 0; // For fading
        /// <summary>
        /// Fade steps still to run; zero means the panel is idle and Toc does nothing.
        /// </summary>
        protected uint Updated;

        public IndicatorPanel()
        {
            Blink = false;
            Updated = 0;
        }

        public void Reset()
        {
            Updated = 0;
        }

        public void Tic()
        {
            if (Blink && UpdateDuration > 0)
                Updated = UpdateDuration;
        }

        public void Toc()
        {
            if (Updated > 0)
            {
                Color highColor = Color.LightGreen;
                Color backcolor = Parent.BackColor;

                if (Updated == 1)
                    BackColor = backcolor;
                else
                {
                    // Weight of the highlight colour. With UpdateDuration 4, Updated values 4, 3
                    // and 2 give weights 1, 0.75 and 0.5, and Updated 1 sets the parent colour
                    // exactly.
                    float F = (float)Updated / UpdateDuration;
                    float left = 1 - F;
                    float r, g, b;

                    b = (float)Math.Floor(backcolor.B * left + highColor.B * F);
                    g = (float)Math.Floor(backcolor.G * left + highColor.G * F);
                    r = (float)Math.Floor(backcolor.R * left + highColor.R * F);

                    BackColor = Color.FromArgb((int)r, (int)g, (int)b);
                }

                --Updated;
            }
        }
    }
}
