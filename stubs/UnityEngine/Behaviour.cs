// Stand-in for UnityEngine's Behaviour (the engine is absent here): a component with an enabled switch that sends OnEnable/OnDisable.
namespace UnityEngine
{
    /// <summary>A Component that can be switched on and off.</summary>
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }
}
