// Stand-in for the engine's UnityEngine.Rect: a 2D rectangle given by position and size.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float a_x, float a_y, float a_width, float a_height)
        {
            x = a_x;
            y = a_y;
            width = a_width;
            height = a_height;
        }

        public Rect(Vector2 a_position, Vector2 a_size)
        {
            x = a_position.x;
            y = a_position.y;
            width = a_size.x;
            height = a_size.y;
        }

        public Rect(Rect a_source)
        {
            this = a_source;
        }

        public static Rect zero { get { return new Rect(0f, 0f, 0f, 0f); } }

        public Vector2 position
        {
            get { return new Vector2(x, y); }
            set { x = value.x; y = value.y; }
        }

        public Vector2 size
        {
            get { return new Vector2(width, height); }
            set { width = value.x; height = value.y; }
        }

        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
            set { x = value.x - width / 2f; y = value.y - height / 2f; }
        }

        public Vector2 min
        {
            get { return new Vector2(xMin, yMin); }
            set { xMin = value.x; yMin = value.y; }
        }

        public Vector2 max
        {
            get { return new Vector2(xMax, yMax); }
            set { xMax = value.x; yMax = value.y; }
        }

        public float xMin
        {
            get { return x; }
            set { float oldMax = xMax; x = value; width = oldMax - x; }
        }

        public float yMin
        {
            get { return y; }
            set { float oldMax = yMax; y = value; height = oldMax - y; }
        }

        public float xMax
        {
            get { return x + width; }
            set { width = value - x; }
        }

        public float yMax
        {
            get { return y + height; }
            set { height = value - y; }
        }

        public void Set(float a_x, float a_y, float a_width, float a_height)
        {
            x = a_x;
            y = a_y;
            width = a_width;
            height = a_height;
        }

        public static Rect MinMaxRect(float a_xmin, float a_ymin, float a_xmax, float a_ymax)
        {
            return new Rect(a_xmin, a_ymin, a_xmax - a_xmin, a_ymax - a_ymin);
        }

        public bool Contains(Vector2 a_point)
        {
            return a_point.x >= xMin && a_point.x < xMax && a_point.y >= yMin && a_point.y < yMax;
        }

        public bool Contains(Vector3 a_point)
        {
            return Contains(new Vector2(a_point.x, a_point.y));
        }

        public bool Overlaps(Rect a_other)
        {
            return a_other.xMax > xMin && a_other.xMin < xMax && a_other.yMax > yMin && a_other.yMin < yMax;
        }

        public bool Overlaps(Rect a_other, bool a_allowInverse)
        {
            Rect self = this;
            if (a_allowInverse)
            {
                self = Normalized(self);
                a_other = Normalized(a_other);
            }
            return self.Overlaps(a_other);
        }

        private static Rect Normalized(Rect a_rect)
        {
            return MinMaxRect(Math.Min(a_rect.xMin, a_rect.xMax), Math.Min(a_rect.yMin, a_rect.yMax), Math.Max(a_rect.xMin, a_rect.xMax), Math.Max(a_rect.yMin, a_rect.yMax));
        }

        public static Vector2 NormalizedToPoint(Rect a_rect, Vector2 a_normalizedRectCoordinates)
        {
            return new Vector2(Mathf.Lerp(a_rect.x, a_rect.xMax, a_normalizedRectCoordinates.x), Mathf.Lerp(a_rect.y, a_rect.yMax, a_normalizedRectCoordinates.y));
        }

        public static Vector2 PointToNormalized(Rect a_rect, Vector2 a_point)
        {
            return new Vector2(Mathf.InverseLerp(a_rect.x, a_rect.xMax, a_point.x), Mathf.InverseLerp(a_rect.y, a_rect.yMax, a_point.y));
        }

        public static bool operator ==(Rect a_lhs, Rect a_rhs) { return a_lhs.Equals(a_rhs); }
        public static bool operator !=(Rect a_lhs, Rect a_rhs) { return !a_lhs.Equals(a_rhs); }

        public bool Equals(Rect a_other) { return x == a_other.x && y == a_other.y && width == a_other.width && height == a_other.height; }
        public override bool Equals(object a_other) { return a_other is Rect && Equals((Rect)a_other); }
        public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(x:" + x.ToString("F2", c) + ", y:" + y.ToString("F2", c) + ", width:" + width.ToString("F2", c) + ", height:" + height.ToString("F2", c) + ")";
        }
    }
}
