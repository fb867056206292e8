/*
 * Moves a picture along a cubic Bezier curve from a start point to an end point, one step per
 * timer tick, rotating each curve point about a center by the picture's current angle.
 * ChangeSmooth stores the path, builds the two control points through PointManager and starts a
 * timer. Each tick writes the picture's Left and Top and calls InvokeProcessingEvent. When the
 * curve is done, it also calls InvokeAfterStopEvent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CoverStationDX
{
    internal class CycloneInEffect : AbstractEffect
    {
        private Angle actualAngle;

        private Point center;
        private Point startPoint;
        private Point p2;
        private Point p3;
        private Point endPoint;

        private float step;
        private float tCount;

        private CycloneInEffect() :
            base()
        {
            this.actualAngle = new Angle(0);
        }

        public CycloneInEffect(PictureInfo info) :
            this()
        {
            this.pictureInfo = info;
        }

        public void ChangeSmooth(Point center, Point start, Point end, Angle angle, float stepReverse, int delay)
        {
            this.center = center;
            this.startPoint = start;
            this.endPoint = end;
            this.actualAngle = angle;
            this.tCount = 0;
            // stepReverse is the number of steps: 16 gives a step of 0.0625, so ticks run t
            // through 0, 0.0625 and on up to 1, and the tick after that ends the move.
            this.step = 1.0f / stepReverse;

            // The control points sit a third and two thirds of the way, bulged sideways.
            this.p2 = PointManager.CreateP2StartPos(start, end, 128);
            this.p3 = PointManager.CreateP3StartPos(start, end, 128);

            this.timer = new Timer();
            this.timer.Tick += new EventHandler(ChangeSmoothProcessor);
            this.timer.Interval = delay;

            this.timer.Start();
        }

        public void ChangeSmooth(Point center, Point start, Point end, Angle angle, int delay)
        {
            this.ChangeSmooth(center, start, end, angle, 16f, delay);
        }

        private void ChangeSmoothProcessor(object sender, EventArgs e)
        {
            // The stop branch does not return: the same tick still places the picture at the
            // rotated curve end, t = 1, and raises the processing event after the stop event.
            if (this.tCount > 1f)
            {
                this.pictureInfo.Left = this.endPoint.X;
                this.pictureInfo.Top = this.endPoint.Y;
                this.tCount = 1F;

                (sender as Timer).Stop();
                this.InvokeAfterStopEvent();
            }

            Point nextPos = PointManager.CalculateBezier(this.startPoint, this.p2, this.p3, this.endPoint, tCount);
            Point rotationPos = PointManager.TransformRotation(this.center, nextPos, this.pictureInfo.Angle.Value);

            this.pictureInfo.Left = rotationPos.X;
            this.pictureInfo.Top = rotationPos.Y;

            this.tCount += step;

            this.InvokeProcessingEvent();
        }
    }
}
