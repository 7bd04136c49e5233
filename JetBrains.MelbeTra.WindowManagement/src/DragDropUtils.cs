using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.WindowManagement;

namespace JetBrains.MelbeTra.WindowManagement
{
    internal class DragDropUtils
    {
        /// <summary>
        /// Ширина полосы, по которой мы определяем принадлежность заданной точки одному из квадрантов в DockZone.
        /// </summary>
        public static int ZONE_WIDTH = 5;

        /// <summary>
        /// Определяет, в какой квадрант окна попали переданные координаты.
        /// </summary>
        /// <param name="r">Прямоугольник окна.</param>
        /// <param name="pt">Точка, попадание в одну из областей Прямоугольника которую нужно определить.</param>
        /// <param name="sz">Ширина ZONE_WIDTH.</param>
        /// <returns>Идентификатор зоны, в которую попали координаты.</returns>
        public static DockZone GetDockZone(Rectangle r, Point pt, int sz)
        {
            // сначала проверим, что указанная точка вообще
            // попадает в прямоугольник
            if (pt.X < r.Left || r.Right<=pt.X || pt.Y < r.Top || r.Bottom<=pt.Y)
            {
                // Right and bottom edges are exclusive, as with Rectangle.Contains.
                return DockZone.ZONE_OUT;
            }

            // Corners win over edges: a point within sz of two edges gets a corner zone.
            if (pt.X < r.Left + sz)
            {
                // левые углы
                // верхний левый?
                if (pt.Y < r.Top + sz)
                {
                    return DockZone.ZONE_LEFT_TOP;
                }

                //или все-таки левый
                if (pt.Y + sz < r.Bottom)
                {
                    return DockZone.ZONE_LEFT;
                }

                // или нижний левый?
                return DockZone.ZONE_LEFT_BOTTOM;
            }

            // Equality with Right falls to the right band, so the band is sz wide on both sides.
            if (pt.X + sz < r.Right)
            {
                // через центр тоже разобьемся на три зоны
                // верхняя центральная
                if (pt.Y < r.Top + sz)
                {
                    return DockZone.ZONE_TOP;
                }

                // центральная центральная
                if (pt.Y + sz < r.Bottom)
                {
                    return DockZone.ZONE_IN;
                }
                
                // нижняя центральная
                return DockZone.ZONE_BOTTOM;
            }

            // правый край
            // сперва проверяем верхний правый
            if (pt.Y < r.Top + sz)
            {
                return DockZone.ZONE_RIGHT_TOP;
            }

            // потом - правый правый
            if (pt.Y + sz < r.Bottom)
            {
                return DockZone.ZONE_RIGHT;
            }

            // и в самом конце - правый нижний
            return DockZone.ZONE_RIGHT_BOTTOM;
        }

        /// <summary>
        /// Определяет, в какой квадрант окна попали переданные координаты.
        /// </summary>
        /// <param name="r">Прямоугольник окна.</param>
        /// <param name="pt">Точка, попадание в одну из областей Прямоугольника которую нужно определить.</param>
        /// <returns>Идентификатор зоны, в которую попали координаты.</returns>
        public static DockZone GetDockZone(Rectangle r, Point pt)
        {
            return GetDockZone(r, pt, ZONE_WIDTH);
        }

        public static DockZone GetDockZone(Control This, Point screenPoint, int zoneWidth)
        {
            return GetDockZone(This.ClientRectangle, This.PointToClient(screenPoint), zoneWidth);
        }

        public static DockZone GetDockZone(Control This, Point screenPoint)
        {
            return GetDockZone(This.ClientRectangle, This.PointToClient(screenPoint), ZONE_WIDTH);
        }

        public static bool IsParentControl(Control parent, Control child)
        {
            // A control counts as its own parent.
            for(Control c = child; c != null; c = c.Parent)
            {
                if (c == parent)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
