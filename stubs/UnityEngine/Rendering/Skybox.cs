// Stand-in for the engine's Skybox component (plain: keeps the material a camera would clear with).
namespace UnityEngine
{
    public class Skybox : Behaviour
    {
        [SerializeField] private Material m_CustomSkybox;

        public Material material
        {
            get { return m_CustomSkybox; }
            set { m_CustomSkybox = value; }
        }
    }
}
