using System.Collections.Generic;
using System.Windows.Forms;

using telbeVex.Classes.RPClasses;
using Xunit;

namespace telbeVex.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void GetDisplaysListsEachScreenWithItsFrameAndId()
        {
            List<RPScreen> displays = RPScreen.GetDisplays();

            Assert.Equal(Screen.AllScreens.Length, displays.Count);
            for (int i = 0; i < displays.Count; i++)
            {
                System.Drawing.Rectangle bounds = Screen.AllScreens[i].Bounds;
                Assert.Equal(Screen.AllScreens[i].DeviceName, displays[i].Name);
                Assert.Equal(bounds.X, displays[i].ScreenData.Frame.X);
                Assert.Equal(bounds.Y, displays[i].ScreenData.Frame.Y);
                Assert.Equal(bounds.Width, displays[i].ScreenData.Frame.Width);
                Assert.Equal(bounds.Height, displays[i].ScreenData.Frame.Height);
                Assert.Equal(uint.Parse((i + 1) + "" + bounds.Width + bounds.Height), displays[i].ScreenData.Id);
            }
        }
    }
}
