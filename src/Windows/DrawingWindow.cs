/*
 * Shows an image in a modal form and lets the user edit one shape drawn over it: a circle, an
 * axis-aligned rectangle or a rotated rectangle. A caller first calls SetCircleMod,
 * SetRectangle1Mod or SetRectangle2Mod, which stores the image and the starting shape and builds
 * the background bitmap. It then calls ShowWindow. The Shown handler draws the starting shape.
 * Left-button presses and drags first hit-test the pointer against the shape's handles to change
 * the shape's fields, then redraw it. A right click closes the form, and the caller reads the
 * edited shape back through the matching GetFinal method. The overlay is drawn straight onto the
 * form with CreateGraphics rather than in a paint handler, so every repaint erases it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.ToolInterface;
using MvpAlgorithmsApi.MeasureTool;

namespace MvpAlgorithmsApi.Windows
{
    public class DrawingWindow : Form
    {
        /// <summary>
        /// Source image, set by the Set...Mod methods; its width and height bound the mouse area
        /// and size the window, so it must be set before ShowWindow or any mouse event.
        /// </summary>
        private MvpImage img;
        //Circle
        private float RowIn;
        private float ColumnIn;
        private float RadiusIn;
        /// <summary>
        /// Working circle: Row is used as the screen X of the center, Column as the screen Y, and
        /// Radius as the radius. DistanceCircle edits them and GetFinalCircle returns them, while
        /// RowIn, ColumnIn and RadiusIn keep the starting values that are drawn only once, on
        /// Shown.
        /// </summary>
        private float Row;
        private float Column;
        private float Radius;
        //Rectangle1
        private float Row1In;
        private float Column1In;
        private float Row2In;
        private float Column2In;
        /// <summary>
        /// Working corners of the axis-aligned rectangle: Row1 and Column1 are the top-left X and
        /// Y, and Row2 and Column2 the bottom-right X and Y. UpdateRect1 copies them from
        /// rectangleLeftUP and rectangleRightDP on every redraw.
        /// </summary>
        private float Row1;
        private float Column1;
        private float Row2;
        private float Column2;
        //Rectangle2
        private float Phi;
        //矩形角点
        private PointF Rect2LeftUP;
        /// <summary>
        /// With Rect2LeftUP, these corners describe the rotated rectangle before rotation: an
        /// axis-aligned box of rectangleWidth by rectangleHeight around rectangleCenterP. Resizing
        /// moves these points, and GetWhirledPoint rotates them by Phi into the on-screen
        /// rectangle... fields.
        /// </summary>
        private PointF Rect2LeftDP;
        private PointF Rect2RightUP;
        private PointF Rect2RightDP = new PointF();
        //矩形边中点
        private PointF Rect2L;
        /// <summary>
        /// Unrotated edge midpoints: Rect2L is the left edge, Rect2U the top, Rect2D the bottom,
        /// and Rect2WhirlP (declared next) the right edge, which carries the rotation handle.
        /// </summary>
        private PointF Rect2U;
        private PointF Rect2D;
        private PointF Rect2WhirlP = new PointF();
        //矩形角锚点
        private PointF rectangle2L;
        /// <summary>
        /// Rotated, on-screen midpoint anchors that DistanceRectangle2 hit-tests; GetWhirledPoint
        /// and the center-move branch keep them in step with the Rect2 fields.
        /// </summary>
        private PointF rectangle2U;
        private PointF rectangle2D = new PointF();
        //线段
        private MvpLineSeg LineUp;
        /// <summary>
        /// Edge segments, rebuilt from the rotated corners just before each point-to-segment
        /// distance query, so they always match the drawn edges.
        /// </summary>
        private MvpLineSeg LineDown;
        private MvpLineSeg LineLeft;
        private MvpLineSeg LineRight = new MvpLineSeg();

        
        /// <summary>
        /// Set by the Set...Mod methods. Every handler branches on it, so any value other than 0, 1
        /// or 2 makes the window draw and edit nothing.
        /// </summary>
        private int ShapeType;         //0圆，1矩形，2旋转矩形
        //tools
        private ToolInterfaceTool interfaceTool = new ToolInterfaceTool();
        private MvpTypesTool typesTool = new MvpTypesTool();
        /// <summary>
        /// Supplies every point-to-point and point-to-segment distance used for hit-testing.
        /// </summary>
        private MvpMeasureTool measureTool = new MvpMeasureTool();
        //Graphics
        private Graphics graphics;
        /// <summary>
        /// Built once by MvpToMapImage and used as the form's BackgroundImage, so each Refresh
        /// repaints the plain image and wipes the previous overlay.
        /// </summary>
        private Bitmap bitmap;
        //两点参数
        private MvpPoint2D64f mousePoint = new MvpPoint2D64f();
        private MvpPoint2D64f centerPoint = new MvpPoint2D64f();
        /// <summary>
        /// point1 to point10 are reused scratch positions: the nine grid handles in
        /// DistanceRectangle1, and the anchors and nearest edge points in DistanceRectangle2.
        /// </summary>
        private MvpPoint2D64f point1 = new MvpPoint2D64f();
        private MvpPoint2D64f point2 = new MvpPoint2D64f();
        private MvpPoint2D64f point3 = new MvpPoint2D64f();
        private MvpPoint2D64f point4 = new MvpPoint2D64f();
        private MvpPoint2D64f point5 = new MvpPoint2D64f();
        private MvpPoint2D64f point6 = new MvpPoint2D64f();
        private MvpPoint2D64f point7 = new MvpPoint2D64f();
        private MvpPoint2D64f point8 = new MvpPoint2D64f();
        private MvpPoint2D64f point9 = new MvpPoint2D64f();
        private MvpPoint2D64f point10 = new MvpPoint2D64f();
        //角度和距离
        private float angle;
        /// <summary>
        /// Direction outputs of the distance calls. Of these, only angle4, the direction from the
        /// rotated rectangle's center to the mouse, is ever read afterwards.
        /// </summary>
        private float angle1;
        private float angle2;
        private float angle3;
        private float angle4;
        private float angle5 = 0;
        /// <summary>
        /// Candidate distances, sorted ascending; only the first element is read, to find which
        /// handle the pointer is nearest.
        /// </summary>
        private double[] distanceArr;
        private double distance1 = 0;
        private double distance2 = 0;
        private double distance3 = 0;
        private double distance4 = 0;
        private double distance5 = 0;
        private double distance6 = 0;
        private double distance7 = 0;
        private double distance8 = 0;
        private double distance9 = 0;
        private double distance10 = 0;
        //窗口相关
        /// <summary>
        /// 鼠标瞬时坐标
        /// </summary>
        private PointF MouseDownP = new PointF();
        /// <summary>
        /// 中心点
        /// </summary>
        private PointF rectangleCenterP = new PointF();
        /// <summary>
        /// 左上角点
        /// </summary>
        private PointF rectangleLeftUP = new PointF(0, 0);
        /// <summary>
        /// 左下角点
        /// </summary>
        private PointF rectangleLeftDP = new PointF();
        /// <summary>
        /// 右上角点
        /// </summary>
        private PointF rectangleRightUP = new PointF();
        /// <summary>
        /// 右下角点
        /// </summary>
        private PointF rectangleRightDP = new PointF();
        /// <summary>
        /// 旋转点
        /// </summary>
        private PointF rectangleWhirlP = new PointF();
        /// <summary>
        /// 设置矩形宽高
        /// </summary>
        private float rectangleWidth;
        /// <summary>
        /// For the rotated rectangle, rectangleWidth and rectangleHeight are full side lengths
        /// along the rotated X and Y axes. For the axis-aligned rectangle, they are recomputed from
        /// its two corners whenever a corner moves.
        /// </summary>
        private float rectangleHeight;

        private System.ComponentModel.IContainer components = null;

        #region ini
        /// <summary>
        /// Only builds the form and wires its events; a Set...Mod call must follow before
        /// ShowWindow.
        /// </summary>
        public DrawingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        public void ShowWindow()
        {
            // Sizes the form from the image so that the client area can hold the bitmap. This
            // reads img, so a Set...Mod call must come first or img is null here.
            this.Width = img.width + 16;
            this.Height = img.height + 40;
            this.BackgroundImage = bitmap;
            // Blocks until the right-click branch of the mouse-down handler closes the form.
            this.ShowDialog();
        }
        #endregion
        #region event

        /// <summary>
        /// Mouse事件
        /// </summary>
        private void DrawingWindow_MouseDown(object sender, MouseEventArgs e)
        {
            // Turns on user painting with double buffering so that the background repaint forced
            // by Refresh flickers less during editing.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            if (e.Button == MouseButtons.Left)
            {
                MouseDownP = e.Location;
                // Presses outside the image rectangle, with inclusive bounds from 0 to width and 0
                // to height, are ignored, so a shape cannot be dragged by a point off the image.
                if ((MouseDownP.X >= 0) && (MouseDownP.Y >= 0) && (MouseDownP.X <= img.width) && (MouseDownP.Y <= img.height))
                {
                    if (ShapeType == 0)
                    {
                        // Refresh runs first to repaint the plain background, then the shape is
                        // edited and drawn. Drawing before the refresh would have the new overlay
                        // wiped at once.
                        this.Update();
                        this.Refresh();
                        DistanceCircle();
                        UpdateCircle();
                    }
                    if (ShapeType == 1)
                    {
                        this.Update();
                        this.Refresh();
                        DistanceRectangle1();
                        UpdateRect1();
                    }
                    if (ShapeType == 2)
                    {
                        this.Update();
                        this.Refresh();
                        DistanceRectangle2();
                        UpdateRect2();
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Right click ends editing: Refresh clears the overlay and Close ends ShowDialog.
                // The caller then reads the result through GetFinalCircle, GetFinalRectangle1Mod
                // or GetFinalRectangle2Mod.
                this.Refresh();
                if (ShapeType == 0)
                {
                    GetFinalCircle(ref Row, ref Column, ref Radius);
                    Console.WriteLine("画圆已完成！");
                }
                if (ShapeType == 1)
                {
                    GetFinalRectangle1Mod(ref Row1, ref Column1, ref Row2, ref Column2);
                    Console.WriteLine("画矩形已完成！");
                }
                if (ShapeType == 2)
                {
                    float row1Out, column1Out;
                    //这行修复了每次机器启动以后第一次设置矩形时的偏移
                    row1Out = rectangleCenterP.X;
                    column1Out = rectangleCenterP.Y;
                    GetFinalRectangle2Mod(ref row1Out, ref column1Out, ref Phi, ref rectangleWidth, ref rectangleHeight);
                    Console.WriteLine("画矩形已完成！");
                }
                this.Close();
            }
        }

        private void DrawingWindow_MouseMove(object sender, MouseEventArgs e)
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            if (e.Button == MouseButtons.Left)
            {
                // Same edit-and-redraw path as a left press, but only while the left button is
                // held. Dragging therefore re-runs the hit test on each move, and the handle
                // picked can change mid-drag.
                MouseDownP = e.Location;
                if ((MouseDownP.X >= 0) && (MouseDownP.Y >= 0) && (MouseDownP.X <= img.width) && (MouseDownP.Y <= img.height))
                {
                    if (ShapeType == 0)
                    {
                        this.Update();
                        this.Refresh();
                        DistanceCircle();
                        UpdateCircle();
                    }
                    if (ShapeType == 1)
                    {
                        this.Update();
                        this.Refresh();
                        DistanceRectangle1();
                        UpdateRect1();

                    }
                    if (ShapeType == 2)
                    {
                        this.Update();
                        this.Refresh();
                        DistanceRectangle2();
                        UpdateRect2();
                    }
                }
            } 
        }

        private void DrawingWindow_Shown(object sender, EventArgs e)
        {
            // Shown is the only place this field is created lazily; it is disposed and cleared at
            // the end of this handler.
            if (graphics == null)
            {
                graphics = this.CreateGraphics();
            }
            if (ShapeType == 0)
            {
                // The bounding box starts at the center minus the radius. For example, RowIn 100,
                // ColumnIn 80 and RadiusIn 20 give a 40 by 40 box at (80, 60). The second, 2 by 2
                // ellipse marks the center.
                rectangleLeftUP.X = RowIn - RadiusIn;
                rectangleLeftUP.Y = ColumnIn - RadiusIn;
                graphics.DrawEllipse(new Pen(Color.FromArgb(255, 255, 255)), new RectangleF(rectangleLeftUP, new SizeF(RadiusIn * 2, RadiusIn * 2)));
                graphics.DrawEllipse(new Pen(Color.FromArgb(255, 255, 255), 2), new RectangleF(new PointF(RowIn - 1, ColumnIn - 1), new SizeF(2, 2)));
            }
            if (ShapeType == 1)
            {
                rectangleLeftUP.X = Row1In;
                rectangleLeftUP.Y = Column1In;
                rectangleRightDP.X = Row2In;
                rectangleRightDP.Y = Column2In;
                // Width and height come from the two corners; the marker below sits at the
                // midpoint. For example, corners (10,20) and (50,60) give a 40 by 40 box with the
                // 1 by 1 marker at (29.5, 39.5).
                rectangleWidth = rectangleRightDP.X - rectangleLeftUP.X;
                rectangleHeight = rectangleRightDP.Y - rectangleLeftUP.Y;
                graphics.DrawRectangle(new Pen(Color.FromArgb(255, 255, 255)), rectangleLeftUP.X, rectangleLeftUP.Y, rectangleWidth, rectangleHeight);
                graphics.DrawRectangle(new Pen(Color.FromArgb(255, 255, 255), 2), rectangleRightDP.X - rectangleWidth / 2 - 0.5F, rectangleRightDP.Y - rectangleHeight / 2 - 0.5F, 1, 1);
            }
            if (ShapeType == 2)
            {
                // Fills the rotated anchors from the unrotated model before any hit test. The
                // mouse handlers compare against these, not against what is drawn.
                GetWhirledPoint(Rect2LeftUP, Rect2RightUP, Rect2LeftDP, Rect2RightDP, Rect2U, Rect2L, Rect2D, Rect2WhirlP, rectangleCenterP, Phi);
                // The frame is moved to the center and rotated by Phi degrees, so the rectangle is
                // drawn centered on the origin. The small dot at (width/2, 0) is the handle on the
                // right edge midpoint, matching rectangleWhirlP.
                graphics.TranslateTransform(rectangleCenterP.X, rectangleCenterP.Y);
                graphics.RotateTransform(Phi);
                graphics.DrawRectangle(new Pen(Color.FromArgb(255, 255, 255)), 0 - rectangleWidth / 2, 0 - rectangleHeight / 2, rectangleWidth, rectangleHeight);
                graphics.DrawEllipse(new Pen(Color.FromArgb(255, 255, 255), 2), new RectangleF(new PointF(-1, -1), new SizeF(2, 2)));
                graphics.DrawEllipse(new Pen(Color.FromArgb(255, 255, 255), 2), new RectangleF(new PointF(rectangleWidth / 2 - 1.5F, -1.5F), new SizeF(3, 3)));
                graphics.TranslateTransform(0, 0);
            }
            // The Graphics object is disposed and the field is nulled, so later draws create their
            // own.
            graphics.Dispose();
            graphics = null;
        }

        #endregion

        #region update
        /// <summary>
        /// 距离函数
        /// </summary>
        private void DistanceCircle()
        {
            // Distance from the current center to the pointer decides the action. Within half the
            // radius the center moves to the pointer; otherwise the radius becomes that distance.
            // For example, with center (100,80) and radius 20, a press at (105,80) is 5 away,
            // which is at most 10, so the center moves. A press at (130,80) sets the radius to 30.
            centerPoint.x = Row;
            centerPoint.y = Column;
            mousePoint.x = MouseDownP.X;
            mousePoint.y = MouseDownP.Y;
            measureTool.mvpDistancePointPoint(centerPoint, mousePoint, ref distance1, ref angle);
            if (distance1 <= Radius / 2)
            {
                Row = MouseDownP.X;
                Column = MouseDownP.Y;
            }
            else
            {
                Radius = (float)distance1;
            }
        }

        private void DistanceRectangle1()
        {
            mousePoint.x = MouseDownP.X;
            mousePoint.y = MouseDownP.Y;
            // Nine handles on a 3 by 3 grid at 1/6, 1/2 and 5/6 of the width and height. For
            // example, corners (0,0) and (60,30) give X values 10, 30 and 50 and Y values 5, 15
            // and 25. Point1 is near the top-left, point5 is the center and point9 is near the
            // bottom-right.
            point1.x = rectangleLeftUP.X + (rectangleRightDP.X - rectangleLeftUP.X)/6;
            point1.y = rectangleLeftUP.Y + (rectangleRightDP.Y - rectangleLeftUP.Y) / 6;
            point2.x = rectangleLeftUP.X + (rectangleRightDP.X - rectangleLeftUP.X) / 2;
            point2.y = point1.y;
            point3.x = rectangleLeftUP.X + (rectangleRightDP.X - rectangleLeftUP.X) / 6 * 5;
            point3.y = point1.y;
            point4.x = point1.x;
            point4.y = rectangleLeftUP.Y + (rectangleRightDP.Y - rectangleLeftUP.Y) / 2;
            point5.x = point2.x;
            point5.y = point4.y;
            point6.x = point3.x;
            point6.y = point4.y;
            point7.x = point1.x;
            point7.y = rectangleLeftUP.Y + (rectangleRightDP.Y - rectangleLeftUP.Y) / 6 * 5;
            point8.x = point2.x;
            point8.y = point7.y;
            point9.x = point3.x;
            point9.y = point7.y;
            measureTool.mvpDistancePointPoint(mousePoint, point1, ref distance1, ref angle);
            measureTool.mvpDistancePointPoint(mousePoint, point2, ref distance2, ref angle);
            measureTool.mvpDistancePointPoint(mousePoint, point3, ref distance3, ref angle);
            measureTool.mvpDistancePointPoint(mousePoint, point4, ref distance4, ref angle);
            measureTool.mvpDistancePointPoint(mousePoint, point5, ref distance5, ref angle);
            measureTool.mvpDistancePointPoint(mousePoint, point6, ref distance6, ref angle);
            measureTool.mvpDistancePointPoint(mousePoint, point7, ref distance7, ref angle);
            measureTool.mvpDistancePointPoint(mousePoint, point8, ref distance8, ref angle);
            measureTool.mvpDistancePointPoint(mousePoint, point9, ref distance9, ref angle);
            distanceArr = new double[9] { distance1, distance2, distance3, distance4, distance5, distance6, distance7, distance8, distance9 };
            // After sorting, element 0 is the smallest distance, and each branch below compares it
            // with one handle's distance. On an exact tie more than one branch runs, in order.
            Array.Sort(distanceArr);
            // Corner handles move that corner to the pointer; edge handles (2, 4, 6, 8) move only
            // that edge; width and height are then recomputed from the corners.
            if (distanceArr[0] == distance1)
            {
                rectangleLeftUP.X = MouseDownP.X;
                rectangleLeftUP.Y = MouseDownP.Y;
                rectangleWidth = rectangleRightDP.X - rectangleLeftUP.X;
                rectangleHeight = rectangleRightDP.Y - rectangleLeftUP.Y;
            }
            if (distanceArr[0] == distance2)
            {
                rectangleLeftUP.Y = MouseDownP.Y;
                rectangleHeight = rectangleRightDP.Y - rectangleLeftUP.Y;
            }
            if (distanceArr[0] == distance3)
            {
                rectangleLeftUP.Y = MouseDownP.Y;
                rectangleRightDP.X = MouseDownP.X;
                rectangleWidth = rectangleRightDP.X - rectangleLeftUP.X;
                rectangleHeight = rectangleRightDP.Y - rectangleLeftUP.Y;
            }
            if (distanceArr[0] == distance4)
            {
                rectangleLeftUP.X = MouseDownP.X;
                rectangleWidth = rectangleRightDP.X - rectangleLeftUP.X;
            }
            if (distanceArr[0] == distance5)
            {
                // The center handle moves the whole box so it is centered on the pointer while
                // keeping the current width and height. For example, a 60 by 30 box pressed at
                // (100,50) becomes (70,35) to (130,65).
                rectangleLeftUP.X = MouseDownP.X - rectangleWidth / 2;
                rectangleLeftUP.Y = MouseDownP.Y - rectangleHeight / 2;
                rectangleRightDP.X = MouseDownP.X + rectangleWidth / 2;
                rectangleRightDP.Y = MouseDownP.Y + rectangleHeight / 2;
            }
            if (distanceArr[0] == distance6)
            {
                rectangleRightDP.X = MouseDownP.X;
                rectangleWidth = rectangleRightDP.X - rectangleLeftUP.X;
            }
            if (distanceArr[0] == distance7)
            {
                rectangleLeftUP.X = MouseDownP.X;
                rectangleRightDP.Y = MouseDownP.Y;
                rectangleWidth = rectangleRightDP.X - rectangleLeftUP.X;
                rectangleHeight = rectangleRightDP.Y - rectangleLeftUP.Y;
            }
            if (distanceArr[0] == distance8)
            {
                rectangleRightDP.Y = MouseDownP.Y;
                rectangleHeight = rectangleRightDP.Y - rectangleLeftUP.Y;
            }
            if (distanceArr[0] == distance9)
            {
                rectangleRightDP.X = MouseDownP.X;
                rectangleRightDP.Y = MouseDownP.Y;
                rectangleWidth = rectangleRightDP.X - rectangleLeftUP.X;
                rectangleHeight = rectangleRightDP.Y - rectangleLeftUP.Y;
            }
        }
        
        /// <summary>
        /// Picks the nearest of five rotated anchors: top, left, bottom, and right midpoints, plus
        /// the center. The top and bottom edges resize the height symmetrically about the center;
        /// the left and right edges resize the width and also set the rotation; the center
        /// translates everything. Resizes change the unrotated Rect2 model and then re-rotate it
        /// with GetWhirledPoint.
        /// </summary>
        private void DistanceRectangle2()
        {
            mousePoint.x = MouseDownP.X;
            mousePoint.y = MouseDownP.Y;
            point1.x = rectangle2U.X;
            point1.y = rectangle2U.Y;
            measureTool.mvpDistancePointPoint(mousePoint, point1, ref distance1, ref angle);
            point2.x = rectangle2L.X;
            point2.y = rectangle2L.Y;
            measureTool.mvpDistancePointPoint(mousePoint, point2, ref distance2, ref angle1);
            point3.x = rectangle2D.X;
            point3.y = rectangle2D.Y;
            measureTool.mvpDistancePointPoint(mousePoint, point3, ref distance3, ref angle2);
            point4.x = rectangleWhirlP.X;
            point4.y = rectangleWhirlP.Y;
            measureTool.mvpDistancePointPoint(mousePoint, point4, ref distance4, ref angle3);
            point5.x = rectangleCenterP.X;
            point5.y = rectangleCenterP.Y;
            // Center comes first here, so angle4 is the direction from the center to the pointer;
            // the resize branches for the left and right edges turn it into Phi.
            measureTool.mvpDistancePointPoint(point5, mousePoint, ref distance5, ref angle4);
            // Distances to the left and right handles and to the center are scaled by 1.5, so the
            // top and bottom handles win unless the pointer is clearly closer to another one. For
            // example, 10 from the top and 8 from the left compares 10 with 12, and the top is
            // chosen. The branch tests repeat the same product, so the equality matches exactly.
            distanceArr = new double[5] { distance1, distance2*1.5, distance3, distance4*1.5, distance5*1.5};
            Array.Sort(distanceArr);
            if (distanceArr[0] == distance1)
            {
                LineUp.lineSeg.twoPt.pt1.x = rectangleLeftUP.X;
                LineUp.lineSeg.twoPt.pt1.y = rectangleLeftUP.Y;
                LineUp.lineSeg.twoPt.pt2.x = rectangleRightUP.X;
                LineUp.lineSeg.twoPt.pt2.y = rectangleRightUP.Y;
                // Perpendicular distance from the pointer to the on-screen top edge, with the
                // nearest point on the edge in point6. distance10 is that point's distance from
                // the center.
                measureTool.mvpDistancePointSegment(mousePoint, LineUp, ref distance6, ref point6);
                measureTool.mvpDistancePointPoint(point5, point6, ref distance10, ref angle5);
                // If the pointer is nearer the center than the edge point, it lies inside the
                // edge, so the rectangle shrinks; otherwise it grows.
                if (distance5 < distance10)
                {
                    // Both sides move by the pointer's distance, so the height changes by twice
                    // that while the center stays fixed. For example, height 40 with the pointer 5
                    // inside gives 30. A result under 10 returns early and leaves the shape as it
                    // was.
                    if(rectangleHeight- distance6*2>=10)
                    {
                        rectangleHeight -= (float)distance6 * 2;
                        Rect2U.Y += (float)distance6;
                        Rect2D.Y -= (float)distance6;
                        Rect2LeftUP.Y += (float)distance6;
                        Rect2RightUP.Y += (float)distance6;
                        Rect2LeftDP.Y -= (float)distance6;
                        Rect2RightDP.Y -= (float)distance6;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Growing has no upper limit; the unrotated top points move up and the bottom
                    // points move down by the same amount.
                    rectangleHeight += (float)distance6 * 2;
                    Rect2U.Y -= (float)distance6;
                    Rect2D.Y += (float)distance6;
                    Rect2LeftUP.Y -= (float)distance6;
                    Rect2RightUP.Y -= (float)distance6;
                    Rect2LeftDP.Y += (float)distance6;
                    Rect2RightDP.Y += (float)distance6;
                }
                // Re-rotates the changed model so the anchors and corners used by the next hit
                // test match the new height.
                GetWhirledPoint(Rect2LeftUP, Rect2RightUP, Rect2LeftDP, Rect2RightDP, Rect2U, Rect2L, Rect2D, Rect2WhirlP, rectangleCenterP, Phi);
            }
            if (distanceArr[0] == distance2*1.5)
            {
                LineLeft.lineSeg.twoPt.pt1.x = rectangleLeftUP.X;
                LineLeft.lineSeg.twoPt.pt1.y = rectangleLeftUP.Y;
                LineLeft.lineSeg.twoPt.pt2.x = rectangleLeftDP.X;
                LineLeft.lineSeg.twoPt.pt2.y = rectangleLeftDP.Y;
                measureTool.mvpDistancePointSegment(mousePoint, LineLeft, ref distance8, ref point8);
                measureTool.mvpDistancePointPoint(point5, point8, ref distance10, ref angle5);
                // The test is mirrored from the top branch: when the edge point is nearer the
                // center than the pointer, the pointer lies outside and the width grows.
                if (distance5 > distance10)
                {
                    rectangleWidth = rectangleWidth + (float)distance8 * 2;
                    Rect2L.X -= (float)distance8;
                    Rect2WhirlP.X += (float)distance8;
                    Rect2LeftUP.X -= (float)distance8;
                    Rect2LeftDP.X -= (float)distance8;
                    Rect2RightUP.X += (float)distance8;
                    Rect2RightDP.X += (float)distance8;
                }
                else
                {
                    // The same minimum of 10 applies to the width; a shrink that would go below it
                    // returns with nothing changed.
                    if (rectangleWidth - distance8 * 2 >= 10)
                    {
                        rectangleWidth -= (float)distance8 * 2;
                        Rect2L.X += (float)distance8;
                        Rect2WhirlP.X -= (float)distance8;
                        Rect2LeftUP.X += (float)distance8;
                        Rect2LeftDP.X += (float)distance8;
                        Rect2RightUP.X -= (float)distance8;
                        Rect2RightDP.X -= (float)distance8;
                    }
                    else
                    {
                        return;
                    }
                }
                // Dragging a side handle also rotates the rectangle: an angle in [0, 180) is used
                // as is. A negative angle a becomes 360 + a, so -30 gives 330. An angle of 180 or
                // more leaves Phi unchanged.
                if(angle4 >=0 && angle4 < 180)
                {
                    Phi = angle4;
                }
                if (angle4 < 0)
                {
                    Phi = 180 + (180 - (0 - angle4));
                }
                // Rotates the resized model by the possibly new Phi, moving all rotated anchors
                // around the center.
                GetWhirledPoint(Rect2LeftUP, Rect2RightUP, Rect2LeftDP, Rect2RightDP, Rect2U, Rect2L, Rect2D, Rect2WhirlP, rectangleCenterP, Phi);
            }
            if (distanceArr[0] == distance3)
            {
                LineDown.lineSeg.twoPt.pt1.x = rectangleLeftDP.X;
                LineDown.lineSeg.twoPt.pt1.y = rectangleLeftDP.Y;
                LineDown.lineSeg.twoPt.pt2.x = rectangleRightDP.X;
                LineDown.lineSeg.twoPt.pt2.y = rectangleRightDP.Y;
                measureTool.mvpDistancePointSegment(mousePoint, LineDown, ref distance7, ref point7);
                measureTool.mvpDistancePointPoint(point5, point7, ref distance10, ref angle5);
                // Same rule as the left edge: a pointer outside the bottom edge grows the height,
                // and a pointer inside shrinks it down to no less than 10.
                if (distance5 > distance10 )
                {
                    rectangleHeight += (float)distance7 * 2;
                    Rect2U.Y -= (float)distance7;
                    Rect2D.Y += (float)distance7;
                    Rect2LeftUP.Y -= (float)distance7;
                    Rect2RightUP.Y -= (float)distance7;
                    Rect2LeftDP.Y += (float)distance7;
                    Rect2RightDP.Y += (float)distance7;
                }
                else
                {
                    if(rectangleHeight - distance7 * 2 >= 10)
                    {
                        rectangleHeight -= (float)distance7 * 2;
                        Rect2U.Y += (float)distance7;
                        Rect2D.Y -= (float)distance7;
                        Rect2LeftUP.Y += (float)distance7;
                        Rect2RightUP.Y += (float)distance7;
                        Rect2LeftDP.Y -= (float)distance7;
                        Rect2RightDP.Y -= (float)distance7;
                    }
                    else
                    {
                        return;
                    }
                }
                GetWhirledPoint(Rect2LeftUP, Rect2RightUP, Rect2LeftDP, Rect2RightDP, Rect2U, Rect2L, Rect2D, Rect2WhirlP, rectangleCenterP, Phi);
            }
            if (distanceArr[0] == distance4 * 1.5)
            {
                LineRight.lineSeg.twoPt.pt1.x = rectangleRightUP.X;
                LineRight.lineSeg.twoPt.pt1.y = rectangleRightUP.Y;
                LineRight.lineSeg.twoPt.pt2.x = rectangleRightDP.X;
                LineRight.lineSeg.twoPt.pt2.y = rectangleRightDP.Y;
                measureTool.mvpDistancePointSegment(mousePoint, LineRight, ref distance9, ref point9);
                measureTool.mvpDistancePointPoint(point5, point9, ref distance10, ref angle5);
                // Same inside and outside rule as the top edge, here applied to the width through
                // the right edge.
                if (distance5 < distance10)
                {
                    if(rectangleWidth - distance9 * 2 >= 10)
                    {
                        rectangleWidth -= (float)distance9 * 2;
                        Rect2L.X += (float)distance9;
                        Rect2WhirlP.X -= (float)distance9;
                        Rect2LeftUP.X += (float)distance9;
                        Rect2LeftDP.X += (float)distance9;
                        Rect2RightUP.X -= (float)distance9;
                        Rect2RightDP.X -= (float)distance9;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    rectangleWidth += (float)distance9 * 2;
                    Rect2L.X -= (float)distance9;
                    Rect2WhirlP.X += (float)distance9;
                    Rect2LeftUP.X -= (float)distance9;
                    Rect2LeftDP.X -= (float)distance9;
                    Rect2RightUP.X += (float)distance9;
                    Rect2RightDP.X += (float)distance9;
                }
                // Same angle mapping as in the left-edge branch, so either side handle turns the
                // rectangle toward the pointer.
                if (angle4 >= 0 && angle4 < 180)
                {
                    Phi = angle4;
                }
                if (angle4 < 0)
                {
                    Phi = 180 + (180 - (0 - angle4));
                }
                GetWhirledPoint(Rect2LeftUP, Rect2RightUP, Rect2LeftDP, Rect2RightDP, Rect2U, Rect2L, Rect2D, Rect2WhirlP, rectangleCenterP, Phi);
            }
            if (distanceArr[0] == distance5*1.5)
            {
                float offsetX;
                float offsetY;
                // A pure shift keeps the rotation, so every rotated and unrotated point is offset
                // by the same amount instead of being re-rotated. For example, center (100,100)
                // pressed at (110,95) adds (10, -5) to each point.
                offsetX = (float)mousePoint.x - rectangleCenterP.X;
                offsetY = (float)mousePoint.y - rectangleCenterP.Y;
                rectangleCenterP.X = (float)mousePoint.x;
                rectangleCenterP.Y = (float)mousePoint.y;
                rectangle2U.X += offsetX;
                rectangle2U.Y += offsetY;
                rectangle2L.X += offsetX;
                rectangle2L.Y += offsetY;
                rectangle2D.X += offsetX;
                rectangle2D.Y += offsetY;
                rectangleWhirlP.X += offsetX;
                rectangleWhirlP.Y += offsetY;
                rectangleLeftUP.X += offsetX;
                rectangleLeftUP.Y += offsetY;
                rectangleLeftDP.X += offsetX;
                rectangleLeftDP.Y += offsetY;
                rectangleRightUP.X += offsetX;
                rectangleRightUP.Y += offsetY;
                rectangleRightDP.X += offsetX;
                rectangleRightDP.Y += offsetY;
                Rect2U.X += offsetX;
                Rect2U.Y += offsetY;
                Rect2D.X += offsetX;
                Rect2D.Y += offsetY;
                Rect2L.X += offsetX;
                Rect2L.Y += offsetY;
                Rect2WhirlP.X += offsetX;
                Rect2WhirlP.Y += offsetY;
                Rect2LeftUP.X += offsetX;
                Rect2LeftUP.Y += offsetY;
                Rect2LeftDP.X += offsetX;
                Rect2LeftDP.Y += offsetY;
                Rect2RightUP.X += offsetX;
                Rect2RightUP.Y += offsetY;
                Rect2RightDP.X += offsetX;
                Rect2RightDP.Y += offsetY;
            }
        }
        /// <summary>
        /// 更新图像
        /// </summary>
        private void UpdateCircle()
        {
            // A Graphics object and its pens are made for each frame and disposed by using. The
            // field is left holding the disposed instance afterwards.
            using (graphics = CreateGraphics())
            using (Pen pen = new Pen(Color.FromArgb(255, 255, 255)), pen2 = new Pen(Color.FromArgb(255, 255, 255), 2))
            { 
                // Center and radius are truncated to integers before drawing, so the drawn circle
                // can differ from the stored float values by under a pixel. For example, Row 100.7
                // and Radius 20.6 draw a 40 by 40 box whose left edge is at 80.
                rectangleLeftUP.X = (float)((int)Row - (int)Radius);
                rectangleLeftUP.Y = (float)((int)Column - (int)Radius);
                graphics.DrawEllipse(pen, new RectangleF(rectangleLeftUP, new Size((int)Radius * 2, (int)Radius * 2)));
                graphics.DrawEllipse(pen2, new RectangleF(new PointF((float)(((int)Row) - 1), (float)(((int)Column) - 1)), new Size(2, 2)));
            }
        }

        private void UpdateRect1()
        {
            using (graphics = CreateGraphics())
            using (Pen pen = new Pen(Color.FromArgb(255, 255, 255)), pen2 = new Pen(Color.FromArgb(255, 255, 255), 2))
            { 
                // Copying the corners here makes the values returned by GetFinalRectangle1Mod
                // always match the last rectangle drawn.
                Row1 = rectangleLeftUP.X;
                Column1 = rectangleLeftUP.Y;
                Row2 = rectangleRightDP.X;
                Column2 = rectangleRightDP.Y;
                graphics.DrawRectangle(pen, rectangleLeftUP.X, rectangleLeftUP.Y, rectangleWidth, rectangleHeight);
                graphics.DrawRectangle(pen2, rectangleRightDP.X - rectangleWidth / 2 - 0.5F, rectangleRightDP.Y - rectangleHeight / 2 - 0.5F, 1, 1);
            }
        }

        private void UpdateRect2()
        {
            using (graphics = CreateGraphics())
            using (Pen pen = new Pen(Color.FromArgb(255, 255, 255)), pen2 = new Pen(Color.FromArgb(255, 255, 255), 2))
            {
                // Uses the same transform as the Shown handler: translate to the center, rotate by
                // Phi degrees, then draw around the origin with the rotation handle dot on the
                // right edge.
                graphics.TranslateTransform(rectangleCenterP.X, rectangleCenterP.Y);
                graphics.RotateTransform(Phi);
                graphics.DrawRectangle(pen, 0 - rectangleWidth / 2, 0 - rectangleHeight / 2, rectangleWidth, rectangleHeight);
                graphics.DrawEllipse(pen2, new RectangleF(new PointF(-1, -1), new SizeF(2, 2)));
                graphics.DrawEllipse(pen2, new RectangleF(new PointF(rectangleWidth / 2-1.5F, -1.5F), new SizeF(3, 3)));
            }
        }
        #endregion

        #region set_get

        /// <summary>
        /// Set,Circle
        /// </summary>
        public void SetCircleMod(MvpImage srcImg, float rowIn, float columnIn, float radiusIn, int shapeType)
        {
            // Keeps the starting values for the first drawing and copies them into the working
            // fields that the mouse edits and GetFinalCircle returns.
            img = srcImg;
            RowIn = rowIn;
            ColumnIn = columnIn;
            RadiusIn = radiusIn;
            Row = rowIn;
            Column = columnIn;
            Radius = radiusIn;
            ShapeType = shapeType;
            // Builds the background bitmap now, so ShowWindow can assign it.
            MvpToMapImage();
        }

        /// <summary>
        /// 获取circle
        /// </summary>
        public void GetFinalCircle(ref float row, ref float column, ref float radius)
        {
            // Returns the last edited center and radius, or the starting values if nothing was
            // changed.
            row = Row;
            column = Column;
            radius = Radius;
        }
        /// <summary>
        /// setRectangle1
        /// </summary>
        public void SetRectangle1Mod(MvpImage srcImg, float row1In, float column1In, float row2In, float column2In, int shapeType)
        {
            img = srcImg;
            Row1In = row1In;
            Column1In = column1In;
            Row2In = row2In;
            Column2In = column2In;
            // The working corners start equal to the inputs. The Shown handler then copies the
            // inputs into rectangleLeftUP and rectangleRightDP, which the handles edit.
            Row1 = row1In;
            Column1 = column1In;
            Row2 = row2In;
            Column2 = column2In;
            ShapeType = shapeType;
            MvpToMapImage();
        }

        /// <summary>
        /// getRectangle1
        /// </summary>
        public void GetFinalRectangle1Mod(ref float row1, ref float column1, ref float row2, ref float column2)
        {
            // Returns the corners as last drawn by UpdateRect1, or the inputs if no edit happened.
            row1 = Row1;
            column1 = Column1;
            row2 = Row2;
            column2 = Column2;
        }

        /// <summary>
        /// 设置画旋转矩形的方法
        /// </summary>
        /// <param name="srcImg"></param>
        /// <param name="row1In"></param>
        /// <param name="column1In"></param>
        /// <param name="phiIn"></param>
        /// <param name="length1In"></param>
        /// <param name="length2In"></param>
        /// <param name="shapeType"></param>
        public void SetRectangle2Mod(MvpImage srcImg, float row1In, float column1In, float phiIn, float length1In, float length2In, int shapeType)
        {
            img = srcImg;
            rectangleCenterP.X = row1In;
            rectangleCenterP.Y = column1In;
            Phi = phiIn;

            // The longer side always becomes the width. If length2In is longer, the two are
            // swapped and 90 is added to the angle, which describes the same rectangle. For
            // example, lengths 20 and 50 with phi 10 give a width of 50, a height of 20 and Phi
            // 100.
            if (length1In >= length2In)
            {
                rectangleWidth = length1In;
                rectangleHeight = length2In;
            }
            else 
            {
                rectangleWidth = length2In;
                rectangleHeight = length1In;
                Phi = phiIn + 90;
            }

            // Builds the unrotated corners around the center. Both lengths are used as full side
            // lengths, so each corner is half a side away from the center.
            Rect2LeftUP.X = rectangleCenterP.X - rectangleWidth / 2;
            Rect2LeftUP.Y = rectangleCenterP.Y - rectangleHeight / 2;
            Rect2LeftDP.X = Rect2LeftUP.X;
            Rect2LeftDP.Y = rectangleCenterP.Y + rectangleHeight / 2;
            Rect2RightUP.X = rectangleCenterP.X + rectangleWidth / 2;
            Rect2RightUP.Y = Rect2LeftUP.Y;
            Rect2RightDP.X = Rect2RightUP.X;
            Rect2RightDP.Y = Rect2LeftDP.Y;

            // These unrotated anchors are provisional; the Shown handler calls GetWhirledPoint,
            // which replaces them with rotated positions.
            rectangleLeftUP.X = rectangleCenterP.X - rectangleWidth / 2;
            rectangleLeftUP.Y = rectangleCenterP.Y - rectangleHeight / 2;
            rectangleWhirlP.X = rectangleCenterP.X + rectangleWidth / 2;
            rectangleWhirlP.Y = rectangleCenterP.Y;

            Rect2U.X = rectangleCenterP.X;
            Rect2U.Y = rectangleCenterP.Y - rectangleHeight / 2;
            Rect2L.X = rectangleCenterP.X - rectangleWidth / 2;
            Rect2L.Y = rectangleCenterP.Y;
            Rect2D.X = rectangleCenterP.X;
            Rect2D.Y = rectangleCenterP.Y + rectangleHeight / 2;
            Rect2WhirlP.X = rectangleCenterP.X + rectangleWidth / 2;
            Rect2WhirlP.Y = rectangleCenterP.Y;

            // Marks each edge segment as defined by two points, the form the point-to-segment
            // queries read through lineSeg.twoPt.
            LineUp.type = MvpLineSegType.MVP_LINESEG_TOW_POINT;
            LineDown.type = MvpLineSegType.MVP_LINESEG_TOW_POINT;
            LineLeft.type = MvpLineSegType.MVP_LINESEG_TOW_POINT;
            LineRight.type = MvpLineSegType.MVP_LINESEG_TOW_POINT;

            ShapeType = shapeType;
            MvpToMapImage();
        }
        /// <summary>
        /// 获取createRectangle2
        /// </summary>
        /// <param name="rowOut"></param>
        /// <param name="columnOut"></param>
        /// <param name="phiOut"></param>
        /// <param name="length1Out"></param>
        /// <param name="length2Out"></param>
        public void GetFinalRectangle2Mod(ref float rowOut, ref float columnOut, ref float phiOut, ref float length1Out, ref float length2Out)
        {
            // Returns the current center, angle, and full width and height. The width is the
            // longer side as set up, though later resizes can make it the shorter one.
            rowOut = rectangleCenterP.X;
            columnOut = rectangleCenterP.Y;
            phiOut = Phi;
            length1Out = rectangleWidth;
            length2Out = rectangleHeight;
        }
        #endregion

        #region get_toBitmap

        private void MvpToMapImage()
        {
            bool isGrayImage;
            // A single channel is passed as a grayscale flag; any other channel count is treated
            // as color.
            if (img.channel == 1)
            {
                isGrayImage = true;
            }
            else
            {
                isGrayImage = false;
            }
            // The bitmap is built from the image buffer and its dimensions, then kept for the form
            // background.
            bitmap = typesTool.createBitmap(img.imageData, img.width, img.height, isGrayImage);
        }
        #endregion

        #region mathod
        /// <summary>
        /// 获取两点旋转之后的坐标
        /// </summary>
        private void GetWhirledPoint(PointF R2P1, PointF R2P2, PointF R2P3, PointF R2P4, PointF R2UP, PointF R2LP, PointF R2DP, PointF R2WP, PointF R2CP, float whirlPhi)
        {
            // Each point is rotated about R2CP by whirlPhi degrees: x' = dx·cos − dy·sin + cx and
            // y' = dx·sin + dy·cos + cy. With Y pointing down this turns clockwise on screen, the
            // same sense as Graphics.RotateTransform. For example, (cx+10, cy) at 90 degrees lands
            // at (cx, cy+10). The results go to the rotated corner and anchor fields; the
            // arguments are PointF copies.
            rectangleLeftUP.X = (R2P1.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2P1.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangleLeftUP.Y = (R2P1.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2P1.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;

            rectangleLeftDP.X = (R2P3.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2P3.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangleLeftDP.Y = (R2P3.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2P3.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;

            rectangleRightUP.X = (R2P2.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2P2.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangleRightUP.Y = (R2P2.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2P2.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;

            rectangleRightDP.X = (R2P4.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2P4.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangleRightDP.Y = (R2P4.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2P4.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;

            rectangle2U.X = (R2UP.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2UP.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangle2U.Y = (R2UP.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2UP.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;

            rectangle2L.X = (R2LP.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2LP.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangle2L.Y = (R2LP.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2LP.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;

            rectangle2D.X = (R2DP.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2DP.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangle2D.Y = (R2DP.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2DP.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;

            rectangleWhirlP.X = (R2WP.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2WP.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangleWhirlP.Y = (R2WP.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2WP.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;
        }

        /// <summary>
        /// 获取两点旋转之后的坐标
        /// </summary>
        private void GetWhirledPoints( PointF R2UP, PointF R2LP, PointF R2DP, PointF R2WP, PointF R2CP, float whirlPhi)
        {
            // Applies the same rotation about R2CP to the four edge-midpoint anchors only, leaving
            // the rotated corner fields as they are.
            rectangle2U.X = (R2UP.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2UP.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangle2U.Y = (R2UP.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2UP.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;

            rectangle2L.X = (R2LP.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2LP.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangle2L.Y = (R2LP.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2LP.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;

            rectangle2D.X = (R2DP.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2DP.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangle2D.Y = (R2DP.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2DP.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;

            rectangleWhirlP.X = (R2WP.X - R2CP.X) * (float)Math.Cos(whirlPhi / 180 * Math.PI) - (R2WP.Y - R2CP.Y) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + R2CP.X;
            rectangleWhirlP.Y = (R2WP.X - R2CP.X) * (float)Math.Sin(whirlPhi / 180 * Math.PI) + (R2WP.Y - R2CP.Y) * (float)Math.Cos(whirlPhi / 180 * Math.PI) + R2CP.Y;
        }

        #endregion

        #region winform_set
        /// <summary>
        /// Standard form disposal: disposes the components container when present, then the base
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets a fixed dialog border with no minimize or maximize box, so the size that ShowWindow
        /// sets is kept. It also wires the Shown handler for the first drawing and the mouse
        /// handlers for editing. The client size set here is replaced when ShowWindow sizes the
        /// form.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // DrawingWindow
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DrawingWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DrawingWindow";
            this.TransparencyKey = System.Drawing.Color.Empty;
            this.Shown += new System.EventHandler(this.DrawingWindow_Shown);
            // 窗口事件
            this.MouseDown += this.DrawingWindow_MouseDown;
            this.MouseMove += this.DrawingWindow_MouseMove;

            this.ResumeLayout(false);
        }
        #endregion
    }
}
