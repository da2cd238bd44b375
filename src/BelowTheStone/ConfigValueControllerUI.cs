/*
 * Reads and writes a field of GameConfig, named in the inspector, through reflection. Passing null
 * as the target means the named field must be static.
 */
using System.Reflection;
using UnityEngine;

namespace BelowTheStone
{
    public class ConfigValueControllerUI : MonoBehaviour
    {
        [SerializeField] private string configVariableName;
        private FieldInfo configVariableField;

        private void Awake()
        {
            if(!string.IsNullOrEmpty(configVariableName))
            {
                configVariableField = typeof(GameConfig).GetField(configVariableName);
            }
        }

        public void SetValue<T>(T value)
        {
            configVariableField.SetValue(null, value);
        }

        public T GetValue<T>()
        {
            return (T)configVariableField.GetValue(null);
        }
    }
}
