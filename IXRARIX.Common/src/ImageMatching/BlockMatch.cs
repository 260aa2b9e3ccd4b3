/*
 * Holds a rectangle in background pixel coordinates and a similarity score for it.
 */
using System.Drawing;

namespace IXRARIX.Common.ImageMatching
{
  public class BlockMatch
  {
    public Rectangle Bounds;
    public float Similarity;
    public BlockMatch(Rectangle r, float similarity)
    {
      Bounds = r;
      Similarity = similarity;
    }
  }
}
