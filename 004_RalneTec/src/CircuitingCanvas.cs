using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace RalneTec
{
    public class CircuitingCanvas
    {
        //параметры размещения труб в поле расчета (Pl - шаг по горизонтали, Pt - переменный шаг по вертикали)
        private const double Pl = 24;
        private const double Pt = 48;

        private const double elDiam = 8;
        private const double bigDiam = 14;

        //создание и заполнение данными основного холста
        private static Canvas cnv;
        private Line lnhor;
        private Line lnvert;

        //параметры холста (количество труб в высоту, количество рядов и контуров, с какой стороны коллектор)
        public int TubesPerHeight { get; private set; }
        public int RowsNumber { get; private set; }
        public int CircuitsNumber { get; private set; }
        public int InspSide { get; private set; }

        //конструктор с четырьмя параметрами
        public CircuitingCanvas(int tubes, int rows, int circuits, int insp)
        {
            TubesPerHeight = tubes;
            RowsNumber = rows;
            CircuitsNumber = circuits;
            InspSide = insp;
        }

        //метод, отрисовывающий основное поле расчета
        public Canvas drawCanvas()
        {
            //создаем холст
            cnv = new Canvas();
            cnv.VerticalAlignment = VerticalAlignment.Center;
            cnv.HorizontalAlignment = HorizontalAlignment.Center;
            cnv.Background = Brushes.Transparent;

            TubeHole th;

            DoubleCollection dashArray = new DoubleCollection() { 1, 2 };
            double thick = 0.4;

            //в зависимости от типа калькулятора:
            switch (InspSide)
            {
                //0 - 1203, 2004, 01$ (коллектор справа);
                case 0:
                    cnv.Width = Pl * RowsNumber;
                    cnv.Height = Pt * (TubesPerHeight);

                    for (int i = 1; i <= RowsNumber; i++)
                    {
                        DrawVerticalLine(dashArray, thick, i);
                        // Each tube height holds two grid lines, since the vertical step is Pt/2,
                        // giving 2 * TubesPerHeight lines over a height of Pt * TubesPerHeight.
                        for (int j = 1; j <= 2 * TubesPerHeight; j++)
                        {
                            DrawHorizontalLine(dashArray, thick, j);
                            // With an even row count, holes go where i + j is even; with an odd
                            // count, where it is odd. This keeps the staggered pattern anchored
                            // the same way whatever the row count.
                            if (RowsNumber % 2 == 0)
                            {
                                if ((i + j) % 2 == 0)
                                {
                                    SetNewTubeHole(i, j, out th);
                                }
                            }
                            else
                            {
                                if ((i + j) % 2 != 0)
                                {
                                    SetNewTubeHole(i, j, out th);
                                }
                            }
                        }
                    }
                    break;
                case 1: //1004 (коллектор слева)
                    cnv.Width = Pl * RowsNumber;
                    cnv.Height = Pt * (TubesPerHeight);

                    for (int i = 1; i <= RowsNumber; i++)
                    {
                        DrawVerticalLine(dashArray, thick, i);
                        for (int j = 1; j <= 2 * TubesPerHeight; j++)
                        {
                            DrawHorizontalLine(dashArray, thick, j);
                            if ((i + j) % 2 != 0)
                            {
                                SetNewTubeHole(i, j, out th);
                            }
                        }
                    }
                    break;
                case 2: //ИС5, 05 (коллектор сверху)
                    cnv.Width = Pt * (TubesPerHeight);
                    cnv.Height = Pl * RowsNumber;

                    // With the header on top the axes swap. The vertical pitch runs across and the
                    // rows run downwards, so width and height trade formulas.
                    for (int i = 1; i <= 2 * TubesPerHeight; i++)
                    {
                        DrawVerticalLine(dashArray, thick, i);
                        for (int j = 1; j <= RowsNumber; j++)
                        {
                            DrawHorizontalLine(dashArray, thick, j);
                            if ((i + j) % 2 == 0)
                            {
                                SetNewTubeHoleIS5(i, j, out th);
                            }
                        }
                    }
                    break;
            }

            return cnv;
        }

        //метод, расставляющий точки для ИС5, 05
        private static void SetNewTubeHoleIS5(int x, int y, out TubeHole th)
        {
            th = new TubeHole();
            th.Xpos = x;
            th.Ypos = y;
            // Same position as in SetNewTubeHole with x and y swapped. Centres sit at Pt/4 +
            // (x-1)*Pt/2, for example 12, 36, 60, and the shift by bigDiam/2 centres the 14-wide
            // hole on the grid crossing.
            Canvas.SetLeft(th, Pt * (0.25 + 0.5 * (x - 1)) - bigDiam / 2);
            Canvas.SetTop(th, Pl * (y - 0.5) - bigDiam / 2);
            // ZIndex 1 puts holes above the grid lines at 0 and below the filled links at 2.
            Panel.SetZIndex(th, 1);
            cnv.Children.Add(th);
        }

        //метод, расставляющий точки
        private static void SetNewTubeHole(int x, int y, out TubeHole th)
        {
            th = new TubeHole();
            th.Xpos = x;
            th.Ypos = y;
            //указываем левый и верхний края точек (правый и нижний ставить не обязательно, т.к. ширина и высота фиксированы)
            Canvas.SetLeft(th, Pl * (x - 0.5) - bigDiam / 2);
            Canvas.SetTop(th, Pt * (0.25 + 0.5 * (y - 1)) - bigDiam / 2);

            Panel.SetZIndex(th, 1);
            cnv.Children.Add(th);
        }

        //метод, отрисовывающий вертикальные линии
        private void DrawVerticalLine(DoubleCollection dashArray, double thick, int x)
        {
            lnvert = new Line();
            if (InspSide == 0 || InspSide == 1) { lnvert.X1 = Pl * (x - 0.5); }
            else { lnvert.X1 = Pt * (0.25 + 0.5 * (x - 1)); }
            lnvert.X2 = lnvert.X1;
            //начинаются и кончаются вертикальные линии вверху и внизу сетки соответственно
            lnvert.Y1 = 0;
            // Line lengths come from cnv.Width and cnv.Height, so the size must be set before any
            // grid line is drawn.
            lnvert.Y2 = cnv.Height;

            lnvert.StrokeDashArray = dashArray;
            lnvert.StrokeThickness = thick;

            // A resource reference lets the stroke follow later theme changes to ForegroundBrush.
            lnvert.SetResourceReference(Line.StrokeProperty, "ForegroundBrush");
            Panel.SetZIndex(lnvert, 0);
            cnv.Children.Add(lnvert);
        }

        //метод, отрисовывающий горизонтальные линии
        private void DrawHorizontalLine(DoubleCollection dashArray, double thick, int y)
        {
            lnhor = new Line();
            //начинаются и кончаются горизонтальные линии слева и справа сетки соответственно
            lnhor.X1 = 0;
            lnhor.X2 = cnv.Width;

            if (InspSide == 0 || InspSide == 1) { lnhor.Y1 = Pt * (0.25 + 0.5 * (y - 1)); }
            else { lnhor.Y1 = Pl * (y - 0.5); }
            lnhor.Y2 = lnhor.Y1;

            lnhor.StrokeDashArray = dashArray;
            lnhor.StrokeThickness = thick;

            lnhor.SetResourceReference(Line.StrokeProperty, "ForegroundBrush");
            Panel.SetZIndex(lnhor, 0);
            cnv.Children.Add(lnhor);

        }

        //метод, прорисовывающий контур
        public static void DrawRectangle(Canvas programCnv, TubeHole activeTubeHole)
        {
            double tl = 10;//расстояние между точками

            //получаем доступ к коллекции всех трубок на холсте
            IEnumerable<TubeHole> allSomeTubeHoles = programCnv.Children.OfType<TubeHole>();

            //выбираем из всех трубок предыдущую трубку в цепи, 
            //опираясь на активную трубку для простоты обращения к компонентам выбранной трубки
            TubeHole previousTubeHole = allSomeTubeHoles.Where(x => x.CircuitNumber == activeTubeHole.CircuitNumber).
                                        Where(y => y.PointNumber == activeTubeHole.PointNumber - 1).First();

            Ellipse previousTH = previousTubeHole.myTubeHole;
            //координаты точки предыдущей трубки
            Point prevThPos = previousTubeHole.TranslatePoint(new Point(0, 0), programCnv);
            //координаты линии (точки начала - конец предыдущей трубки).
            prevThPos = new Point(prevThPos.X + 3, prevThPos.Y + 3);
            if (previousTubeHole.PointNumber == 1)
            {
                prevThPos = new Point(prevThPos.X - 1, prevThPos.Y - 1);
            }

            Ellipse activeTH = activeTubeHole.myTubeHole;
            //координаты точки активной трубки
            Point actThPos = activeTH.TranslatePoint(new Point(0, 0), programCnv);

            //Чтобы не строить контур от точки до соседней кружочки почти идеального контура,
            //строится вспомогательная линия по стороне максимального контура прилегания
            double hypotenuse = Math.Sqrt(Math.Pow(actThPos.X + activeTH.Width * 0.5 - prevThPos.X - previousTH.Width * 0.5, 2)
                + Math.Pow(actThPos.Y + activeTH.Height * 0.5 - prevThPos.Y - previousTH.Height * 0.5, 2));

            //дополнительная длина линии к гипотенузе, чтобы определить положение той точки прямоугольника,
            //через которую пойдет радиус поворота
            double legHypo = Math.Sqrt(Math.Pow(actThPos.X + activeTH.Width * 0.5 - prevThPos.X - previousTH.Width * 0.5 - tl, 2)
                + Math.Pow(actThPos.Y + activeTH.Height * 0.5 - prevThPos.Y - previousTH.Height * 0.5, 2));

            Rectangle FakeRect = new Rectangle();
            // Adding elDiam lets the rounded ends, each elDiam/2 long, reach past both tube
            // centres. For example, tubes 24 apart give a link 32 wide.
            FakeRect.Width = hypotenuse + elDiam;
            FakeRect.Height = elDiam;
            FakeRect.RadiusX = elDiam / 2;
            FakeRect.RadiusY = elDiam / 2;

            // Links leaving odd-numbered tubes are dashed outlines under the grid, and links from
            // even-numbered tubes are filled above the tubes, so the two kinds can be told apart.
            if (previousTubeHole.PointNumber % 2 != 0)
            {
                // ZIndex -1 puts the dashed link beneath the grid lines and tube holes.
                Panel.SetZIndex(FakeRect, -1);
                FakeRect.StrokeThickness = 1;
                FakeRect.StrokeDashArray = new DoubleCollection(new double[2] { 6, 2 });
                FakeRect.SetResourceReference(Line.StrokeProperty, "ForegroundBrush");
            }
            else
            {
                Panel.SetZIndex(FakeRect, 2);
                FakeRect.SetResourceReference(Line.FillProperty, "ForegroundBrush");
            }

            //угол поворота контура в зависимости от положения активной трубки относительно предыдущей
            double angle;
            // When the active tube lies below the previous one the acos angle is used as is;
            // otherwise it is mirrored to 360 minus it, because acos alone only returns 0..180
            // degrees and cannot tell up from down.
            if (actThPos.Y + activeTH.Height * 0.5 >= prevThPos.Y - previousTH.Height * 0.5)
            {
                // Law of cosines on sides tl, hypotenuse and legHypo gives the angle between the
                // link and the horizontal. Rounding to 5 places keeps the ratio from drifting just
                // past 1, where Math.Acos would return NaN.
                angle = 180 * (Math.Acos(Math.Round((tl * tl + hypotenuse * hypotenuse - legHypo * legHypo)
                    / (2 * tl * hypotenuse), 5, MidpointRounding.AwayFromZero))) / Math.PI;
            }
            else
            {
                angle = 360 - 180 * (Math.Acos(Math.Round((tl * tl + hypotenuse * hypotenuse - legHypo * legHypo)
                    / (2 * tl * hypotenuse), 5, MidpointRounding.AwayFromZero))) / Math.PI;
            }

            // The pivot (4, 4) is half of elDiam, so the link turns about the centre of its
            // rounded left end, which sits at the previous tube's centre.
            RotateTransform rotateTransform = new RotateTransform(angle, 4.0, 4.0);
            FakeRect.RenderTransform = rotateTransform;

            //контур начинается с предыдущей трубки
            double rctTop = prevThPos.Y + previousTH.Height * 0.5 - 4;
            double rctLeft = prevThPos.X + previousTH.Width * 0.5 - 4;
            Canvas.SetTop(FakeRect, rctTop);
            Canvas.SetLeft(FakeRect, rctLeft);

            programCnv.Children.Add(FakeRect);
        }

        //метод, снабжающий метод TubeHole_MouseUp функциональностью удаления отрисованных контуров
        public static void RemoveRectangle(Canvas programCnv, TubeHole activeTubeHole)
        {
            IEnumerable<TubeHole> allSomeTubeHoles = programCnv.Children.OfType<TubeHole>();

            TubeHole previousTubeHole = allSomeTubeHoles.Where(x => x.CircuitNumber == activeTubeHole.CircuitNumber).
                                        Where(y => y.PointNumber == activeTubeHole.PointNumber - 1).FirstOrDefault();

            // A tube with no predecessor in its circuit has no link to remove.
            if (previousTubeHole == null) { return; }

            Ellipse previousTH = previousTubeHole.myTubeHole;
            Point prevThPos = previousTH.TranslatePoint(new Point(0, 0), programCnv);

            Ellipse activeTH = activeTubeHole.myTubeHole;
            Point actThPos = activeTH.TranslatePoint(new Point(0, 0), programCnv);

            double rctTop = previousTH.TranslatePoint(new Point(0, 0), programCnv).Y
                + previousTH.Height * 0.5 - 4;

            double rctLeft = previousTH.TranslatePoint(new Point(0, 0), programCnv).X
                + previousTH.Width * 0.5 - 4;

            //доступ к коллекции контуров
            IEnumerable<Rectangle> allRectangles = programCnv.Children.OfType<Rectangle>();

            //выбираем среди всех контуров на холсте такой, который имеет соответствующие координаты Left и Top
            Rectangle searchedRectangle = allRectangles.Where(r => (
                 Math.Abs(Canvas.GetLeft(r) - rctLeft) < 0.01 && Math.Abs(Canvas.GetTop(r) - rctTop) < 0.01)).First();

            programCnv.Children.Remove(searchedRectangle);
        }
    }
}
