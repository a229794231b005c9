using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using Xunit;

namespace MiveZa
{
    public class TesterTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        static Tester Run(Tester t)
        {
            t.Start();
            while (t.Phase < 3) Thread.Sleep(5);
            return t;
        }

        // --- color del recuadro del veredicto, como lo pinta StatsView ---
        static Color Verdict(Tester t)
        {
            var v = new StatsView { T = t, Width = Ui.S(320), Height = Ui.S(470) };
            using (var b = new Bitmap(v.Width, v.Height))
            {
                v.DrawToBitmap(b, new Rectangle(0, 0, v.Width, v.Height));
                return b.GetPixel(Ui.S(6), v.Height - Ui.S(54));
            }
        }

        [Fact]
        public void GenuineDriveStoresEveryBlock()
        {
            var t = Run(new Tester(dir, 3));
            Assert.Equal(new[] { 3, 3, 0 }, new[] { t.Phase, t.OkBlocks, t.BadBlocks });
            var c = Verdict(t);
            Assert.True(c.G > c.R && c.G > c.B, c.ToString());
        }

        [Fact]
        public void FullDriveVerifiesWhatFitted()
        {
            Directory.CreateDirectory(dir);
            Process.Start("ln", "-s /dev/full " + Path.Combine(dir, "2.bin")).WaitForExit();
            var t = Run(new Tester(dir, 3));
            Assert.Equal(new[] { 3, 2, 2, 0 }, new[] { t.Phase, t.Count, t.OkBlocks, t.BadBlocks });
        }

        [Fact]
        public void TwoBlocksInOnePlaceIsFake()
        {
            Directory.CreateDirectory(dir);
            Process.Start("ln", "-s " + Path.Combine(dir, "0.bin") + " " + Path.Combine(dir, "2.bin")).WaitForExit();
            var t = Run(new Tester(dir, 4));
            Assert.Equal(new[] { 3, 3, 1 }, new[] { t.Phase, t.OkBlocks, t.BadBlocks });
            var c = Verdict(t);
            Assert.True(c.R > c.G && c.R > c.B, c.ToString());
        }

        [Fact]
        public void StopEndsWritingWithoutReading()
        {
            var t = new Tester(dir, 50);
            t.Start();
            while (t.WrittenBlocks == 0 && t.Phase < 3) Thread.Sleep(1);
            t.Stop();
            while (t.Phase < 3) Thread.Sleep(5);
            Assert.Equal(new[] { 4, 0 }, new[] { t.Phase, t.ReadBlocks });
            Assert.True(t.WrittenBlocks < 50);
        }

        [Fact]
        public void FolderThatCannotBeMadeIsAnError()
        {
            var t = Run(new Tester(Path.Combine(Path.GetTempFileName(), "x"), 1));
            Assert.Equal(5, t.Phase);
            Assert.False(string.IsNullOrEmpty(t.Error));
        }
    }
}
