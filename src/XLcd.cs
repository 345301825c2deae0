/*
 * Paints a fixed-size, LCD-style panel with Cairo each time the GTK widget is exposed. The panel
 * has a rounded double border, a vertical gradient built from one-pixel lines, a black midline and
 * the label "Build". OnExpose does all the painting; it uses C to turn hex colour strings into
 * Cairo colours and DrawRoundedRectangle, which clamps its radius through Min, to build the border
 * path. Main puts one instance in a window and runs the GTK loop until the window is closed.
 */
using Gtk;
using System;
using Cairo;
using System.Drawing;

public class XLcd : Gtk.DrawingArea
{
    public XLcd()
    {
        // A width of -1 keeps the natural width; only a height of 100 is requested.
        this.SetSizeRequest(-1, 100);
        this.ExposeEvent += OnExpose;
    }

    public virtual void OnExpose(object sender, object e)
    {
        Cairo.Context gr = null;
        int w = 0;
        int h = 0;
        string[] dcolours = null;
        string[] lcolours = null;
        int i = 0;
        int yy = 0;
        Cairo.TextExtents te;

    gr = Gdk.CairoHelper.Create(this.GdkWindow);
    // The drawing size is fixed and does not follow the widget's allocated size.
    w = 344;
    h = 46;

    DrawRoundedRectangle(gr, 0, 0, w, h, 5);
    gr.Color = C("#606060");
    gr.LineWidth = 1;
    gr.Stroke();

    gr.Color = C("#bac3c8");
    DrawRoundedRectangle(gr, 1, 1, w - 1, h - 1, 5);
    gr.LineWidth = 1;
    gr.Stroke();

    dcolours = new string[]{"#f0f8ff", "#eff7ff", "#f0f8fd", "#eff6fb", "#eef6fa", "#edf4f8", "#ebf1f7", "#e9f0f6", 
      "#e4edf3", "#e3ebf2", "#e0e9f1", "#d6dee3", "#d7dde3", "#d6dde2", "#d6dce2", "#d5dce2", "#d5dbe1", 
      "#d4dbe2", "#d2dbe2", "#cfdae3", "#cdd8e4"};

    lcolours = new string[]{"#e8f1f9", "#eaf1f8", "#eaf0f6", "#e9eff4", "#e8eef3", "#e6edf1", "#e4eaf0", "#e1e9ef", 
      "#dde7ec", "#dbe5eb", "#d1d9dd", "#d1d9dd", "#d1d8dc", "#d1d7dd", "#d1d8dc", "#d1d7dd", "#d0d7dc", 
      "#cfd6dd", "#ced6dd", "#cbd5dd", "#c9d3de", "#c7d2de"};

    // The 21 dark lines fall on even rows 2 to 42 and the 22 light lines on odd rows 3 to 45, so
    // together they interleave into one gradient.
    for (i = 0; i < dcolours.Length; ++i)
    {
      yy = 2 * i;
      gr.Color = C(dcolours[i]);
      gr.MoveTo(2, 2 + yy);
      gr.LineTo(w, 2 + yy);
      gr.Stroke();
    }

    for (i = 0; i < lcolours.Length; ++i)
    {
      yy = 2 * i;
      gr.Color = C(lcolours[i]);
      gr.MoveTo(2, 3 + yy);
      gr.LineTo(w, 3 + yy);
      gr.Stroke();
    }

    gr.Color = C("#000000");
    gr.LineWidth = 1;
    gr.MoveTo( 5, h/2.0 );
    gr.LineTo(w-10,h/2.0);
    gr.Stroke();

    gr.SelectFontFace("Courier 10 Pitch", Cairo.FontSlant.Normal, Cairo.FontWeight.Normal);
    gr.SetFontSize(10);
    te = gr.TextExtents("Build");
    // Subtracting the full text width puts the text's right end at the centre, with its baseline
    // at a quarter of the height.
    gr.MoveTo(w/2.0 - te.Width, h/4.0);
    gr.ShowText("Build");
    // A new context is created on every expose, so it is disposed here.
    gr.Target.Dispose();
    gr.Dispose();
  }

  public virtual Cairo.Color C ([Cobra.Core.NotNull]string html)
  {
    System.Drawing.Color colour;
      colour = System.Drawing.ColorTranslator.FromHtml(html);

      // FromHtml yields bytes from 0 to 255, and Cairo expects values from 0 to 1: "#606060" gives
      // 96/255, about 0.376, with full opacity.
      return new Cairo.Color(colour.R / 255.0, colour.G / 255.0, colour.B / 255.0, 1);
  }
  /// <summary>
  /// Scans from index 1 and keeps the index of the smallest value, so the array must have at least
  /// one element.
  /// </summary>
  public virtual double Min([Cobra.Core.NotNull]double[] arr)
  {
    int rslt = 0;
    int i = 0;
    for (i = 1; i < arr.Length; i++) {
      if (arr[i] < arr[rslt]) {
        rslt = i;
      }
    }
    return arr[rslt];
  }



  public virtual void DrawRoundedRectangle(Cairo.Context gr, double x, double y, double width, double height, double radius)
  {
    gr.Save();

    // The radius is capped at half the shorter side; for 344x46, a radius of 30 becomes 23.
    if ((radius > height / 2.0) || (radius > width / 2.0)) {
      radius = this.Min(new double[]{height / 2.0, width / 2.0});
    }

    // The path runs clockwise through four corner arcs. Save and Restore leave the path in place,
    // so the caller can stroke it.
    gr.MoveTo(x, y + radius);
    gr.Arc(x + radius, y + radius, radius, Math.PI, -Math.PI / 2);
    gr.LineTo(x + width - radius, y);
    gr.Arc(x + width - radius, y + radius, radius, -Math.PI / 2, 0);
    gr.LineTo(x + width, y + height - radius);
    gr.Arc(x + width - radius, y + height - radius, radius, 0, Math.PI / 2);
    gr.LineTo(x + radius, y + height);
    gr.Arc(x + radius, y + height - radius, radius, Math.PI / 2, Math.PI);
    gr.ClosePath();
    gr.Restore();


  }


    [STAThread]
    public static void Main()
    {
        try {
            Gtk.Window w = null;
            Gtk.Application.Init();
            w = new Gtk.Window("Win");
            w.Resize(200, 120);
            w.Add(new XLcd());
            w.ShowAll();
            w.DeleteEvent += OnQuit;
            Gtk.Application.Run();
        } catch {
            Cobra.Core.CobraCore.PrintDebuggingTips();
            throw;
        }
    }

    public static void OnQuit(object sender, object e)
    {
      Gtk.Application.Quit();
    }

}
