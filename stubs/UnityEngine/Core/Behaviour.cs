// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled (OnEnable/OnDisable on change).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField != value)
                {
                    enabledField = value;
                    EngineCore.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;
    }
}
