/*
 * Checks the size-rolled text log. Each Trace call appends one line that starts with a millisecond
 * timestamp. A file past the size limit is renamed with a numeric suffix before the next line is
 * written, and a disabled log creates no file.
 */
using System.IO;
using Xunit;

namespace Installer.Tests
{
    public class CLogTests
    {
        [Fact]
        public void TraceAppendsStampedLinesAndStartsAnewPastTheSizeKeepingOldFiles()
        {
            string strFile = Path.Combine(TestEnv.NewTempDir(), "test.log");
            // The assertions use these arguments as a 60-byte limit, one old file kept, and
            // logging switched on.
            CLog log = new CLog(strFile, 60, 1, true);
            log.Trace("first line");
            log.Trace("second line");
            string[] lines = File.ReadAllLines(strFile);
            Assert.Equal(2, lines.Length);
            Assert.Matches(@"^\d{4}/\d{2}/\d{2} \d{2}:\d{2}:\d{2}\.\d{3} first line$", lines[0]);

            // the file is past 60 bytes: it is kept as test.log.1 and started anew
            log.Trace("third line");
            // A stamped line is a 24-character timestamp plus the text, about 35 bytes, so two
            // lines pass 60 bytes. The limit is tested before each write, which lets the second
            // line in and rolls the file on the third.
            Assert.EndsWith("third line", File.ReadAllLines(strFile)[0]);
            Assert.Single(File.ReadAllLines(strFile));
            Assert.Equal(lines, File.ReadAllLines(strFile + ".1"));

            // keeping no old file drops it
            new CLog(strFile, 10, 0, true).Trace("fourth line");
            // The one-line file already exceeds the 10-byte limit, so this write rolls it. With no
            // old files kept, the earlier test.log.1 is neither shifted to .2 nor changed.
            Assert.EndsWith("fourth line", File.ReadAllLines(strFile)[0]);
            Assert.False(File.Exists(strFile + ".2"));
            Assert.Equal(lines, File.ReadAllLines(strFile + ".1"));
        }

        [Fact]
        public void DisabledLogWritesNothing()
        {
            string strFile = Path.Combine(TestEnv.NewTempDir(), "test.log");
            // Logging is off, so even with a huge limit no file appears.
            new CLog(strFile, 10000000, 0, false).Trace("line");
            Assert.False(File.Exists(strFile));
        }
    }
}
