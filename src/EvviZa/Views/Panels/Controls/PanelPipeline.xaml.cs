/*
 * Displays one pipeline as a group box with a control strip and draws its layout from coloured
 * TextBlock blocks on a canvas. SetPipeline stores the pipeline, titles the box with its name and
 * wires the strip's open button to the pipeline's DoOpenEvent. UpdateControlStatus has to come
 * after it, because the strip is only created there. The Create*Module methods wrap a set of
 * blocks in a rotated container added to the given canvas: a straight row, a row with a stepped
 * sloped edge, or a fan of blocks turning by equal angle steps. DoDrawTetragonum draws every block
 * and registers it by name so later lookups can find it.
 */
using CalraNor;
using CalraNor.Common.Utils;
using CalraNor.Heper;
using EvviZa.Views.Panels.Controls;
using EvviZa.Views.Panels.Controls.Items;
using EvviZa.Views.Panels.Pipelines.Base;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvviZa.Views.Panels.Controls
{
    /// <summary>
    /// PanelPipeline.xaml 的交互逻辑
    /// </summary>
    public partial class PanelPipeline : UserControl
    {
        BasePipeline pipeline = null;
        PanelPipelineControl control = null;

        public PanelPipeline()
        {
            InitializeComponent();
        }

        private void BtnOpen_Click(object sender, RoutedEventArgs e)
        {
            // This handler is only wired in SetPipeline, so pipeline is set whenever it fires.
            pipeline.DoOpenEvent();
        }

        public void SetPipeline(BasePipeline pipeline)
        {
            this.pipeline = pipeline;
            // A null pipeline name gives an empty header.
            GbLine.Header = pipeline.GetName() ?? "";
            control = new PanelPipelineControl();
            // Each call builds a fresh strip and wires its button, and the new strip replaces the
            // earlier one as content.
            control.AddOpenEvent(BtnOpen_Click);
            SpControl.Content = control;
        }

        public void Refresh()
        {
         
            UpdateResolution();
        }

        public void UpdateResolution()
        {
            AutoResolution();
        }

        private void AutoResolution()
        {
            if (pipeline == null)
            {
                return;
            }

        }

        /// <summary>
        /// Call only after SetPipeline, since control is created there.
        /// </summary>
        public void UpdateControlStatus(string name,string ip,string port, bool status)
        {
            // The status row is found by server name, and the same name is then written as its
            // label.
            PanelItemStatus statusItem = control.GetStatusItem(name);
            statusItem.SetItemValue(name, ip, port, status);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
          
        }

        /// <summary>
        /// Draws strips of equal width whose heights shrink by width*tan(angle) until they reach
        /// zero, giving a sloped edge. With width 10, height 30 and angle 45, the heights are 30,
        /// 20, 10. An angle of 0 or a width of 0 never ends the loop. An empty brushes array throws
        /// on the modulo.
        /// </summary>
        public Border CreateTriangleModule(Canvas can,string key,double angle,double width,double height,double left,double top,double rotateAngle,double centerX,double centerY,double originX,double originY,Brush[] brushes, VerticalAlignment va = VerticalAlignment.Bottom)
        {
            // When Util.IsNull rejects the key, nothing is drawn and null is returned.
            if (Util.IsNull(key)) return null;

            Border border = new Border();
            // With Bottom alignment the gray line runs under the strips. Any other value puts it
            // on top, on the side where the strips line up.
            if (va == VerticalAlignment.Bottom)
            {
                border.BorderThickness = new Thickness(0, 0, 0, 1);
            }
            else
            {
                border.BorderThickness = new Thickness(0, 1, 0, 0);
            }
          
            border.BorderBrush = Brushes.Gray;
            border.Margin = new Thickness(left, top, 0, 0);
            border.RenderTransformOrigin = new Point(originX, originY);
            border.RenderTransform = new RotateTransform(rotateAngle, centerX, centerY);
            StackPanel spMain = new StackPanel();
            // The fixed panel height lets the shorter strips align against the side chosen by va.
            spMain.Height = height;
            spMain.Name = key;
            spMain.Orientation = Orientation.Horizontal;
            border.Child = spMain;
            can.Children.Add(border);

            double residual = 0.0;
            int index = 0;
            // The tangent is inexact (tan 45° is just under 1), so a remainder of rounding size
            // ends the loop too.
            for (; height - width * residual > 1e-9; index++)
            {
                DoDrawTetragonum(spMain, width, height - width * residual,0,0,0,0,0, key + index,"", brushes[index % brushes.Length],va);
                // The angle is given in degrees and converted to radians here. The same tangent is
                // added on every pass, so the heights shrink in equal steps.
                residual += System.Math.Tan(System.Math.PI * angle / 180);
            }

            return border;
        }

        /// <summary>
        /// Draws childNum equal blocks side by side in a gray frame, cycling through brushes.
        /// </summary>
        public Border CreateStraightModule(Canvas can, string key,int childNum,double width,double height,double left, double top, double rotateAngle, double centerX, double centerY, double originX, double originY, Brush[] brushes)
        {
            if (Util.IsNull(key)) return null;

            Border border = new Border();
            border.BorderThickness = new Thickness(1, 1, 1, 1);
            border.BorderBrush = Brushes.Gray;
            border.Margin = new Thickness(left, top, 0, 0);
            border.RenderTransformOrigin = new Point(originX, originY);
            border.RenderTransform = new RotateTransform(rotateAngle, centerX, centerY);
            StackPanel spMain = new StackPanel();
            spMain.Name = key;
            spMain.Orientation = Orientation.Horizontal;
            border.Child = spMain;
            can.Children.Add(border);

            // A childNum of 0 or less leaves the frame empty. Brushes cycle by index, so an empty
            // array throws as soon as the first block is drawn.
            for (int i = 0; i < childNum; i++)
            {
                DoDrawTetragonum(spMain, width, height, 0, 0, 0, 0, 0, key + i, "", brushes[i % brushes.Length]);
            }
            return border;
        }

        /// <param name="angle">弯曲角度</param>
        public Canvas CreateBendModule(Canvas can, string key, double angle,int childNum, double width, double height, double left,double top,double rotateAngle, double centerX, double centerY, double originX, double originY,Brush[] brushes)
        {
            if (Util.IsNull(key)) return null;

            Canvas newCan = new Canvas();
            newCan.RenderTransformOrigin = new Point(originX, originY);
            newCan.Name = key;
            newCan.Margin = new Thickness(left, top, 0, 0);
            newCan.RenderTransform = new RotateTransform(rotateAngle, centerX, centerY);
            can.Children.Add(newCan);

            double xResidual = 0.0f;
            double yResidual = 0.0f;

            // perAngle splits the bend into childNum equal steps.
            double perAngle = angle / childNum;
            double tempAngle = 0;

            double xTempResidual = 0;
            double yTempResidual = 0;

            // The loop runs childNum+1 times, so there is one more block than there are steps, and
            // the last block sits at the full angle. With angle 90 and childNum 2, blocks are
            // drawn at 0, 45 and 90 degrees.
            for (int i = 0; i < childNum+1; i++)
            {
                tempAngle = i * perAngle;
                // Each block is placed at the running offsets, scaled by width, and turned about
                // its bottom-left corner at (0, height).
                DoDrawTetragonum(newCan, width, height, width * xResidual, width * yResidual, tempAngle, 0, height,key+i, "", brushes[i % brushes.Length]);
                //这里的y坐标是反的，所以y的投影用sin(90-perangle)
                xTempResidual = width * xResidual;
                yTempResidual = width * yResidual;

                // x advances by the cosine of the block's angle, written as sin(90 - a), and y by
                // its sine, so the next block starts where the turned one ends. With steps of 45
                // degrees, the offsets in widths run (0,0), (1,0), then (1.707,0.707).
                xResidual += System.Math.Sin(System.Math.PI * (90-i * perAngle) / 180);

                //这里的y坐标是反的，所以y的投影用sin(perangle)
                yResidual += System.Math.Sin(System.Math.PI * (i * perAngle) / 180);
            }

            // Width adds the last block's height projected sideways at the full angle, and Height
            // adds one block height. For angle 90 and childNum 2, both residuals end at 1.707,
            // giving Width = 1.707*width + height and Height = 1.707*width + height.
            newCan.Width = width * xResidual + height * System.Math.Sin(System.Math.PI * (childNum * perAngle) / 180);
            newCan.Height = width * yResidual + height;
            return newCan;
        }

        public TextBlock DoDrawTetragonum(Panel panel, double width, double height, double left, double top, double angle,double centerX,double centerY,string name, string text, Brush brush,VerticalAlignment va = VerticalAlignment.Bottom)
        {
            TextBlock textBlock = new TextBlock();
            // In a Canvas the margin moves the block from the top-left corner. In a horizontal
            // StackPanel it adds space before the block.
            textBlock.Margin = new Thickness(left, top, 0, 0);
            textBlock.Width =width;
            textBlock.Height = height;
            textBlock.FontSize = 14;
            textBlock.Text = text;
            textBlock.Name = "number" + name;
            textBlock.VerticalAlignment = va;
            textBlock.HorizontalAlignment = HorizontalAlignment.Center;
            textBlock.Padding = new Thickness(2, 5, 2, 2);
            textBlock.RenderTransform = new RotateTransform(angle,centerX,centerY);
            textBlock.Background = brush;
            panel.Children.Add(textBlock);

            // RegisterName throws when a name is already taken, so an existing registration is
            // removed first. The earlier block stays on screen, but the name now finds the new
            // one.
            TextBlock existing = panel.FindName(textBlock.Name) as TextBlock;
            if (existing != null)
            {
                panel.UnregisterName(textBlock.Name);
            }
            panel.RegisterName(textBlock.Name, textBlock);
            return textBlock;
        }
       
    }
}
