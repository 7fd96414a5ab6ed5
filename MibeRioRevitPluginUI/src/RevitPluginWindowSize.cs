/*
 * Holds a window's width, height, screen position and minimum size as a plain mutable record.
 * After construction, the minimums can only be changed from within this assembly.
 */
namespace MibeRio.Revit.Plugin.UI
{
  internal class RevitPluginWindowSize
  {
    public RevitPluginWindowSize(int Width, int Height, double PosX, double PosY, int MinWidth, int MinHeight)
    {
      this.Width = Width;
      this.Height = Height;
      this.PosX = PosX;
      this.PosY = PosY;
      this.MinWidht = MinWidth;
      this.MinHeight = MinHeight;
    }
    public int Width { get; set; }
    public int Height { get; set; }
    public double PosX { get; set; }
    public double PosY { get; set; }
    public int MinWidht { get; internal set; }
    public int MinHeight { get; internal set; }
  }
}
