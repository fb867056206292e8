/*
 * Keeps an ordered list of Direct3D draw callbacks and provides 2D point math for cubic Bezier
 * curves and rotation. DrawingMediation's event accessors add handlers to the end of a linked list
 * and remove them from it, so the list keeps subscription order. PointManager's static helpers
 * share no state: two of them place the inner control points, CalculateBezier evaluates the curve,
 * and the others rotate a point or offset a corner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using System.Data.SQLite;

namespace CoverStationDX
{
    internal class DrawingMediation
    {
        public delegate void DrawHandler(Device device);

        public event DrawHandler ReserveDrawer
        {
            add
            {
                // Duplicates are kept; LinkedList.Remove drops only the first matching entry.
                DrawChain.AddLast(value);
            }
            remove
            {
                DrawChain.Remove(value);
            }
        }

        LinkedList<DrawHandler> chain;
        public LinkedList<DrawHandler> DrawChain
        {
            get
            {
                return this.chain;
            }
        }
        public DrawingMediation()
        {
            chain = new LinkedList<DrawHandler>();
        }

        public void Clear()
        {
            this.chain.Clear();
        }
    }

    internal class PointManager
    {
        public static Point CalculateBezier(Point p1, Point p2, Point p3, Point p4, float t)
        {
            Point p = new Point();
            // Cubic Bernstein form, so t=0 yields p1 and t=1 yields p4; Convert.ToInt32 rounds to
            // nearest, with ties going to even.
            p.X = Convert.ToInt32(p1.X * Math.Pow(1-t, 3) + 3 * p2.X * t * Math.Pow(1 - t, 2)
                        + 3 * p3.X * Math.Pow(t, 2) * (1 - t) + p4.X * Math.Pow(t, 3));
            p.Y = Convert.ToInt32(p1.Y * Math.Pow(1 - t, 3) + 3 * p2.Y * t * Math.Pow(1 - t, 2)
                        + 3 * p3.Y * Math.Pow(t, 2) * (1 - t) + p4.Y * Math.Pow(t, 3));
            return p;
        }


        public static Point CreateP2StartPos(Point p1, Point p4, int height)
        {
            Point p2 = new Point();
            // Integer division truncates, e.g. p1.X=0, p4.X=10 gives 3.
            p2.X = p1.X + (p4.X - p1.X) / 3;
            // The height is added when p4 lies right of p1 and subtracted otherwise, including
            // equal X.
            p2.Y = p1.Y + (p4.Y - p1.Y) / 3 + height*((p1.X-p4.X)<0?1:-1);//offset calculation required for higher or further than p1
            return p2;
        }

        public static Point CreateP3StartPos(Point p1, Point p4, int height)
        {
            Point p3 = new Point();
            // Dividing before doubling gives 10/3*2 = 6, not 7.
            p3.X = p1.X + (p4.X - p1.X) / 3 * 2;
            p3.Y = p1.Y + (p4.Y - p1.Y) / 3 * 2 + height*((p1.X-p4.X)<0?1:-1);
            return p3;
        }

        public static Point TransformRotation(Point center, Point outer, int angle)
        {
            Point conv = new Point(outer.X - center.X, outer.Y - center.Y);
            Point newPoint = new Point();
            //rotate about origin (Affine Transformation)  = [cos0 -sin0; sin0 cos0]
            double radian = (angle / 180.0f) * Math.PI;
            newPoint.X = Convert.ToInt32(conv.X * Math.Cos(radian) - conv.Y * Math.Sin(radian) + center.X);
            newPoint.Y = Convert.ToInt32(conv.X * Math.Sin(radian) + conv.Y * Math.Cos(radian) + center.Y);
            return newPoint;
        }

        public static Point ConvertToCenter(PictureInfo picture,Point corner)
        {
            Point cen = new Point(corner.X,corner.Y);
            // Width 5 at corner X 10 gives 7.5, which rounds to 8.
            cen.X = Convert.ToInt32(corner.X - (picture.Width / 2f));
            cen.Y = Convert.ToInt32(corner.Y - (picture.Height / 2f));
            return cen;
        }
    }
}
