using System.IO;

using telbeVex.Classes.Utils;
using Xunit;

namespace telbeVex.Tests
{
    public class LogTests
    {
        [Fact]
        public void WriteAppendsOneDatedLineForEachMessage()
        {
            string filename = Path.GetTempFileName();
            // Deleted so that RPLog starts a fresh file.
            File.Delete(filename);
            RPLog log = new RPLog(filename);

            log.Write("first");
            // An empty message writes no line, so only first and second appear.
            log.Write("");
            log.Write("second");

            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d -> first\r\n\d{4}-\d\d-\d\d \d\d:\d\d:\d\d -> second\r\n$",
                           File.ReadAllText(filename));
            File.Delete(filename);
        }
    }
}
