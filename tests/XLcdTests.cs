/*
 * Tests the XLcd widget and its entry point against real GTK. One test runs Main. A timer inside
 * Main's loop captures the window's pixels and then closes the window. Another test runs the
 * program in a child mono process that cannot load GTK and checks what it prints to stderr. The
 * third calls the colour, minimum and rounded-rectangle helpers directly. The constructor
 * initialises GTK before each test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

// GTK is single-threaded: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class XLcdTests
{
    public XLcdTests()
    {
        Gtk.Application.Init();
    }

    static int[] Rgb(Gdk.Pixbuf shot, int x, int y)
    {
        // Reads the R, G and B bytes of one pixel from the pixbuf's unmanaged buffer at row times
        // rowstride plus column times channel count. With 3 channels, pixel (100, 10) starts at 10
        // * rowstride + 300.
        return Enumerable.Range(0, 3).Select(c => (int)Marshal.ReadByte(shot.Pixels, y * shot.Rowstride + x * shot.NChannels + c)).ToArray();
    }

    [Fact]
    public void MainShowsThePanelAndReturnsWhenTheWindowIsClosed()
    {
        Gtk.Widget child = null;
        Gdk.Pixbuf shot = null;
        bool forced = false;
        // Fires after Main has started its loop. It drains pending events so the window is painted
        // before the 200x46 capture, then sends a Delete event, which should make Main return.
        GLib.Timeout.Add(1000, () => {
            var win = Gtk.Window.ListToplevels().First(w => w.Title == "Win");
            while (Gtk.Application.EventsPending()) Gtk.Application.RunIteration();
            child = win.Child;
            shot = Gdk.Pixbuf.FromDrawable(win.GdkWindow, win.Colormap, 0, 0, 0, 0, 200, 46);
            win.ProcessEvent(Gdk.EventHelper.New(Gdk.EventType.Delete));
            return false;
        });
        // If Main is still running after ten seconds, this quits the loop and sets forced, so the
        // test fails instead of hanging.
        uint guard = GLib.Timeout.Add(10000, () => { forced = true; Gtk.Application.Quit(); return false; });

        XLcd.Main();
        // Removes the fallback so it cannot fire during a later test.
        GLib.Source.Remove(guard);

        Assert.False(forced, "closing the window did not end Main");
        Assert.IsType<XLcd>(child);
        Assert.True(Rgb(shot, 100, 0).Max() < 0xc0, "outer border");
        int[] stripe = Rgb(shot, 100, 10);
        Assert.True(stripe.Min() >= 0xc7 && stripe[2] > stripe[0], "a light blue-grey stripe");
        Assert.True(Rgb(shot, 100, 22).Max() < 0x90 || Rgb(shot, 100, 23).Max() < 0x90, "divider");
        // A column counts as caption ink if any of its top 12 pixels has every channel below 0x60.
        // Ink must appear in columns 120 to 171 and in none of 172 to 199.
        Predicate<int> captionInk = x => Enumerable.Range(0, 12).Any(y => Rgb(shot, x, y).Max() < 0x60);
        Assert.Contains(Enumerable.Range(120, 52), captionInk);
        Assert.DoesNotContain(Enumerable.Range(172, 28), captionInk);
    }

    [Fact]
    public void AStartupFailurePrintsDebuggingTipsAndIsThrownOn()
    {
        // An empty file in front of GTK's native library stands for a machine that lacks it.
        string dir = Path.Combine(Path.GetTempPath(), "xlcd-nogtk");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "libgtk-x11-2.0.so.0"), new byte[0]);
        var start = new ProcessStartInfo("mono", "\"" + typeof(XLcd).Assembly.Location + "\"") {
            UseShellExecute = false, RedirectStandardError = true };
        start.EnvironmentVariables["LD_LIBRARY_PATH"] = dir;

        using (var run = Process.Start(start)) {
            // Stderr is read to the end before waiting, so a full pipe cannot block the child
            // process.
            string err = run.StandardError.ReadToEnd();
            run.WaitForExit();
            Assert.NotEqual(0, run.ExitCode);
            Assert.Contains("Debugging tips", err);
            Assert.Contains("DllNotFoundException", err);
        }
    }

    [Fact]
    public void ColoursMinimaAndRoundedRectangles()
    {
        var lcd = new XLcd();

        Cairo.Color c = lcd.C("#bac3c8");
        Assert.Equal(new[] { 0xba / 255.0, 0xc3 / 255.0, 0xc8 / 255.0, 1 }, new[] { c.R, c.G, c.B, c.A });

        Assert.Equal(1.0, lcd.Min(new[] { 3.0, 1.0, 2.0 }));
        Assert.Throws<IndexOutOfRangeException>(() => lcd.Min(new double[0]));

        Func<double, byte[]> filled = radius => {
            using (var surface = new Cairo.ImageSurface(Cairo.Format.Argb32, 40, 20))
            using (var gr = new Cairo.Context(surface)) {
                lcd.DrawRoundedRectangle(gr, 2, 2, 30, 10, radius);
                gr.Fill();
                surface.Flush();
                return surface.Data;
            }
        };
        byte[] clamped = filled(8);
        // Radius 8 must draw exactly like radius 5, so the radius is clamped to half of the
        // 10-pixel height.
        Assert.Equal(filled(5), clamped);
        int stride = 40 * 4;
        // Byte 3 of each 4-byte pixel is alpha. Pixel (17, 7) inside the shape is fully opaque,
        // while corner pixel (2, 2) is mostly transparent.
        Assert.Equal(255, clamped[7 * stride + 17 * 4 + 3]);
        Assert.True(clamped[2 * stride + 2 * 4 + 3] < 128, "rounded corner");
    }
}
