// Stand-in for the engine's Light component (plain: colour and intensity are kept, nothing is lit).
namespace UnityEngine
{
    public class Light : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_Intensity = 1f;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
    }
}
