// Stand-in for the Unity engine (not Unity's code): math types (Rect).
namespace UnityEngine
{
    // Screen/GUI rectangle: position (x, y) of the top-left corner, and its size.
    public struct Rect
    {
        float m_x, m_y, m_w, m_h;
        public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_w = width; m_h = height; }
        public Rect(Rect source) : this(source.m_x, source.m_y, source.m_w, source.m_h) { }

        public float x { get => m_x; set => m_x = value; }
        public float y { get => m_y; set => m_y = value; }
        public float width { get => m_w; set => m_w = value; }
        public float height { get => m_h; set => m_h = value; }

        // Setting a min edge keeps the opposite edge in place.
        public float xMin { get => m_x; set { float r = xMax; m_x = value; m_w = r - m_x; } }
        public float yMin { get => m_y; set { float b = yMax; m_y = value; m_h = b - m_y; } }
        public float xMax { get => m_x + m_w; set => m_w = value - m_x; }
        public float yMax { get => m_y + m_h; set => m_h = value - m_y; }

        public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
    }
}
