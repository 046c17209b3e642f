using System;
using System.Collections.Generic;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Forms;

using System.Drawing.Imaging;

namespace telbeVex.Classes.RPClasses
{
    public class RPScreen
    {
        public RPScreenDataType ScreenData;
        public string Name = "";
        
        public RPScreen()
        {
        }

        public RPScreen(string name, uint uid, RPRect frame)
        {
            this.Name = name;

            RPScreenDataType screenDataType = new RPScreenDataType();

            screenDataType.Frame = frame;
            screenDataType.Id = uid;
            screenDataType.ScreenNumber = uid;
            ScreenData = screenDataType;
        }

        public static List<RPScreen> GetDisplays()
        {
            List<RPScreen> displays = new List<RPScreen>();

            int i = 1;
            foreach (Screen screen in Screen.AllScreens)
            {
                // The id is the 1-based index followed by width and height as digits, e.g. the
                // first 1920x1080 screen gives 119201080.
                string id = i + "" + screen.Bounds.Width + "" + screen.Bounds.Height;
                // Bounds are narrowed to short, so coordinates outside -32768..32767 do not keep
                // their value.
                displays.Add(new RPScreen(screen.DeviceName, (uint)Convert.ToUInt64(id),
                                          new RPRect((short)screen.Bounds.X, (short)screen.Bounds.Y,
                                                     (short)screen.Bounds.Width, (short)screen.Bounds.Height)));
                ++i;
            }
            return displays;
        }
    }
}
