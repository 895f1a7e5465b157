/*
 * Holds a mutable pair of float coordinates, X and Y, which the parameterless constructor leaves
 * at 0 and the other constructor sets directly.
 */
#nullable enable

namespace MobileSheetsPro
{
    public class FloatingPoint
    {
        private float m_x = 0;
        private float m_y = 0;

        public FloatingPoint()
        {
        }

        public FloatingPoint(float x, float y)
        {
            m_x = x;
            m_y = y;
        }

        public float X
        {
            get
            {
                return m_x;
            }
            set
            {
                m_x = value;
            }
        }

        public float Y
        {
            get
            {
                return m_y;
            }
            set
            {
                m_y = value;
            }
        }
    }
}
