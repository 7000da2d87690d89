/*
 * Static routines that draw lines, triangle outlines, circles, anti-aliased circles and lines, and
 * quadratic and cubic Bézier curves into a Unity Texture2D, one pixel at a time with SetPixel. The
 * anti-aliased routines route each pixel through drawAlphaPixel, which reads the current pixel and
 * blends the colour over it by a coverage weight. No routine calls Apply, so the writes stay in
 * the texture's CPU copy until the caller applies it.
 */
using UnityEngine;

namespace AlvoRia
{
	public class Raster
	{
		public Raster ()
		{
		}

		//bresenham's
		public static void line (Texture2D bmp, int x0, int y0, int x1, int y1, Color32 c)
		{  //Bresenham's line algorithm
			// Error accumulator. Tracing (0,0) to (4,2): dx=4, dy=2 and tmp starts at 2, so the
			// pixels are (0,0),(1,1),(2,1),(3,2),(4,2), which is max(dx,dy)+1 pixels with both
			// endpoints included.
			int tmp;
			int x = x0;
			int y = y0;
			int dx = x1 - x0;
			int dy = y1 - y0;
					
			// The sign only matters on an axis that actually moves. When a delta is zero, that
			// axis's step is never taken.
			int sx = (dx > 0) ? 1 : -1;
			int sy = (dy > 0) ? 1 : -1;
					
			dx = Mathf.Abs (dx);
			dy = Mathf.Abs (dy);
					
			bmp.SetPixel (x, y, c);
				
			//starts at the longer axis (sx and sy can be swapped depending on your loop c). Both have the same result though
			if (dx > dy) {
				tmp = dx / 2;
						
				for (int i = 1; i <= dx; i++) {
					x += sx;
					tmp += dy;
							
					if (tmp >= dx) {
						tmp -= dx;
						y += sy;
					}
							
					bmp.SetPixel (x, y, c);
				}
			} else {
				tmp = dy / 2;
						
				for (int i = 1; i <= dy; i++) {
					y += sy;
					tmp += dx;
							
					if (tmp >= dy) {
						tmp -= dy;
						x += sx;
					}
							
					bmp.SetPixel (x, y, c);
				}
			}
				
		}

		/// <summary>
		/// Draws only the outline. Each vertex is written twice because neighbouring edges share
		/// endpoints.
		/// </summary>
		public static void triangle (Texture2D bmp, int x0, int y0, int x1, int y1, int x2, int y2, Color32 c)
		{
			line (bmp, x0, y0, x1, y1, c);
			line (bmp, x1, y1, x2, y2, c);
			line (bmp, x2, y2, x0, y0, c);
		}

		public static void circle (Texture2D bmp, int px, int py, int r, Color32 c)
		{  //bresenham's / midpoint circle algorithm
			// d is the midpoint decision value; d=1-r is the integer form of 5/4-r.
			int x = 0, y = r;
			int d = 1 - r;
					
			// Marks the four axis points (top, bottom, left, right) before the loop, which only
			// advances x.
			bmp.SetPixel (px + x, py + y, c);
			bmp.SetPixel (px + x, py - y, c);
			bmp.SetPixel (px - y, py + x, c);
			bmp.SetPixel (px + y, py + x, c);
					
			// Runs one octant until y<=x. Each step plots that point mirrored into all eight
			// octants.
			while (y > x) {
				if (d < 0) { 
					d += 2 * x + 3;  //45 degree
				} else {
					d += 2 * (x - y) + 5;  //45-90 degree
					y--;
				}
							
				x++;
						
				bmp.SetPixel (px + x, py + y, c);
				bmp.SetPixel (px - x, py + y, c);
				bmp.SetPixel (px + x, py - y, c);
				bmp.SetPixel (px - x, py - y, c);
				bmp.SetPixel (px - y, py + x, c);
				bmp.SetPixel (px - y, py - x, c);
				bmp.SetPixel (px + y, py - x, c);
				bmp.SetPixel (px + y, py + x, c);
			}
		}
				
		public static void aaCircle (Texture2D bmp, float px, float py, int r, Color c)
		{
			//bresenham's / midpoint circle algorithm with anti-alias
			int x = r, y = 0;
			// er holds the previous step's error, so x moves inward once when the fraction wraps.
			float er = 0.0f;
			
			//run once to set the axis
			bmp.SetPixel ((int)px + x, (int)py + y, c);
			bmp.SetPixel ((int)px - x, (int)py + y, c);
			bmp.SetPixel ((int)px + y, (int)py + x, c);
			bmp.SetPixel ((int)px + y, (int)py - x, c);
	
			while (x > y + 1) {			
				y++;
				
				// e is ceil(s)-s, where s is the true x at height y. The pixel at x gets weight
				// 1-e and the one inside it gets e. For r=5: y=2 gives e≈0.417 with x=5, then y=3
				// gives s=4 and e=0<0.417, so x drops to 4 with full weight.
				float e = Mathf.Ceil (Mathf.Sqrt (r * r - y * y)) - Mathf.Sqrt (r * r - y * y);
				
				if (e < er)
					x--;
								
				// Sixteen writes per step: two weighted pixels in each of the eight octants.
				// Centre coordinates are truncated to int.
				drawAlphaPixel (bmp, (int)px + x, (int)py + y, 1 - e, c);						
				drawAlphaPixel (bmp, (int)px + x - 1, (int)py + y, e, c);						
				drawAlphaPixel (bmp, (int)px - x, (int)py + y, 1 - e, c);						
				drawAlphaPixel (bmp, (int)px - x + 1, (int)py + y, e, c);
				drawAlphaPixel (bmp, (int)px + x, (int)py - y, 1 - e, c);						
				drawAlphaPixel (bmp, (int)px + x - 1, (int)py - y, e, c);						
				drawAlphaPixel (bmp, (int)px - x, (int)py - y, 1 - e, c);						
				drawAlphaPixel (bmp, (int)px - x + 1, (int)py - y, e, c);
				
				drawAlphaPixel (bmp, (int)px + y, (int)py + x, 1 - e, c);						
				drawAlphaPixel (bmp, (int)px + y, (int)py + x - 1, e, c);						
				drawAlphaPixel (bmp, (int)px - y, (int)py + x, 1 - e, c);						
				drawAlphaPixel (bmp, (int)px - y, (int)py + x - 1, e, c);
				drawAlphaPixel (bmp, (int)px + y, (int)py - x, 1 - e, c);						
				drawAlphaPixel (bmp, (int)px + y, (int)py - x + 1, e, c);						
				drawAlphaPixel (bmp, (int)px - y, (int)py - x, 1 - e, c);						
				drawAlphaPixel (bmp, (int)px - y, (int)py - x + 1, e, c);
	
				er = e;	
			}	
		}

		public static void aaLine (Texture2D bmp, int x1, int y1, int x2, int y2, Color32 c)
		{  //xiaolin wu's line algorithm
   			// Steep lines are handled with x and y swapped, so the loop always walks the longer
   			// axis.
   			bool steep = Mathf.Abs (y2 - y1) > Mathf.Abs (x2 - x1);
   			int tmp;

   			if (steep) {  //swap the coordinate values
       			tmp = x1;
       			x1 = y1; 
       			y1 = tmp;
       
       			tmp = x2;  
       			x2 = y2; 
       			y2 = tmp;
   			}

   			if (x1 > x2) {
       			tmp = x1; 
       			x1 = x2; 
       			x2 = tmp;

       			tmp = y1; 
       			y1 = y2; 
       			y2 = tmp;
   			}
   
   			int dx = x2 - x1;
   			int dy = y2 - y1;
   			// After the swaps, |gradient| is at most 1 and x1<=x2.
   			float gradient = (float)dy / (float)dx;

   			int xend = x1;
   			// Since xend equals x1, yend is just y1, so the loop's first pixel lands on an integer
   			// row with full weight.
   			float yend = y1 + gradient * (xend - x1);
   			int xpx1 = xend;
   			double itmp = 0;

   			float intery = yend;  // first y-intersection for the main loop
   
   			//handle second endpoint
   			xend = x2;
   			yend = y2 + gradient * (xend - x2);
   			// For integer x2 this is always 0.5, so the second endpoint gets half coverage.
   			double xgap = (x2 + 0.5) % 1;
   			int xpx2 = xend;
   			int ypx2 = Mathf.FloorToInt (yend);
   
   			// yend equals integer y2, so its fraction is 0. The endpoint pixel gets 0.5 and the
   			// pixel above gets 0.
   			itmp = (1 - (yend % 1)) * xgap;
   			if (steep)
       			drawAlphaPixel (bmp, ypx2, xpx2, (float)itmp, c);
   			else
       			drawAlphaPixel (bmp, xpx2, ypx2, (float)itmp, c);

   			itmp = (yend % 1) * xgap ;
   			if (steep)
       			drawAlphaPixel (bmp, ypx2 + 1, xpx2, (float)itmp, c);
   			else
       			drawAlphaPixel (bmp, xpx2, ypx2 + 1, (float)itmp, c);

   			//main loop

   			for (int x = xpx1; x < xpx2; x++) {
       			//fpart and 1-fpart equals to 1
       
       			itmp = (1 - (intery % 1));
       			// The two rows straddling intery split coverage by its fractional part. For
       			// (0,0)-(4,2): x=1 gives 0.5/0.5, and x=2 gives full weight on row 1.
       			if (steep)
           			drawAlphaPixel (bmp, (int)intery, x, (float)itmp, c);
       			else
           			drawAlphaPixel (bmp, x, (int)intery, (float)itmp, c);

       			itmp = (intery % 1);
       			if (steep)
           			drawAlphaPixel (bmp, (int)intery + 1, x, (float)itmp, c);
       			else
           			drawAlphaPixel (bmp, x, (int)intery + 1, (float)itmp, c);
       
					intery = intery + gradient;
			}
		}

		//https://de.wikipedia.org/wiki/Bézierkurve
		public static void quadBezier (Texture2D bmp, int x0, int y0, int x1, int y1, int x2, int y2, Color32 c, int resolution)
		{
			// First pass estimates the curve's pixel length from resolution samples on truncated
			// integer points. Second pass takes floor(length)+1 samples, about one per pixel.
			float px = x0, py = y0;
			int tmpX, tmpY;
			float length = 0;
			float step = 1f / resolution;
			float t, t2, mt, mt2;
			
			int i = 0;
			while ((++i) <= resolution) {
				t = step * i;
				t2 = t * t;
				mt = (1 - t);
				mt2 = mt * mt;
								
				// Quadratic Bernstein form. For (0,0),(5,0),(10,0) it reduces to x=10t, so with
				// resolution 10 the length is 10 and 11 pixels are drawn.
				tmpX = (int)(mt2 * x0 + 2 * t * mt * x1 + t2 * x2);
				tmpY = (int)(mt2 * y0 + 2 * t * mt * y1 + t2 * y2);
								
				length += Mathf.Sqrt ((tmpX - px) * (tmpX - px) + (tmpY - py) * (tmpY - py));
													
				px = tmpX;
				py = tmpY;
			}
			
			int linelength = (int)Mathf.Floor (length);
			step = 1f / linelength;
			           			
			// Starts at -1 so that t=0 is plotted, drawing both endpoints.
			i = -1;
			while ((++i) <= linelength) {
				t = step * i;
				t2 = t * t;
				mt = (1 - t);
				mt2 = mt * mt;
								
				tmpX = (int)(mt2 * x0 + 2 * t * mt * x1 + t2 * x2);
				tmpY = (int)(mt2 * y0 + 2 * t * mt * y1 + t2 * y2);
	
				bmp.SetPixel (tmpX, tmpY, c);
			}
		}
		
		/// <summary>
		/// Same two-pass scheme as quadBezier, using the cubic Bernstein weights over four control
		/// points.
		/// </summary>
		public static void cubicBezier (Texture2D bmp, int x0, int y0, int x1, int y1, int x2, int y2, int x3, int y3, Color32 c, int resolution)
		{
			float px = x0, py = y0;
			int tmpX, tmpY;
			float length = 0;
			float step = 1f / resolution;
			float t, t2, t3, mt, mt2, mt3;
			
			int i = 0;
			while ((++i) <= resolution) {
				t = step * i;
				t2 = t * t;
				t3 = t2 * t;
				mt = (1 - t);
				mt2 = mt * mt;
				mt3 = mt2 * mt;
								
				tmpX = (int)(mt3 * x0 + 3 * t * mt2 * x1 + 3 * x2 * t2 * mt + x3 * t3);
				tmpY = (int)(mt3 * y0 + 3 * t * mt2 * y1 + 3 * y2 * t2 * mt + y3 * t3);
								
				length += Mathf.Sqrt ((tmpX - px) * (tmpX - px) + (tmpY - py) * (tmpY - py));
													
				px = tmpX;
				py = tmpY;
			}
			
			int linelength = (int)Mathf.Floor (length);						
			step = 1f / linelength;
			
			i = -1;
			while ((++i) <= linelength) {
				t = step * i;
				t2 = t * t;
				t3 = t2 * t;
				mt = (1 - t);
				mt2 = mt * mt;
				mt3 = mt2 * mt;
								
				tmpX = (int)(mt3 * x0 + 3 * t * mt2 * x1 + 3 * x2 * t2 * mt + x3 * t3);
				tmpY = (int)(mt3 * y0 + 3 * t * mt2 * y1 + 3 * y2 * t2 * mt + y3 * t3);
	
				bmp.SetPixel (tmpX, tmpY, c);	
			}
		}
		
		private static void drawAlphaPixel (Texture2D bmp, int x, int y, float a, Color32 c)
		{//needs a 2DTexture/Image where all raster algorithms are organized properly
			// Blends per channel as c*a + bg*(1-a). For example, a=0.25 with foreground 200 over
			// background 40 gives 50+30=80.
			Color32 bg = bmp.GetPixel (x, y);
			uint bg_r = bg.r;
			uint bg_g = bg.g;
			uint bg_b = bg.b;
			uint f_r = c.r;
			uint f_g = c.g;
			uint f_b = c.b;
			// The result is always written opaque; c's alpha is ignored.
			uint alpha = 255;
			
			uint r = (uint)(f_r * a + bg_r * (1 - a));
			uint g = (uint)(f_g * a + bg_g * (1 - a));
			uint b = (uint)(f_b * a + bg_b * (1 - a));			

			Color32 bg1 = new Color32 ((byte)r, (byte)g, (byte)b, (byte)alpha);		            
			bmp.SetPixel (x, y, bg1);
		}
	}
}
