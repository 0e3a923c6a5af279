// Stand-in for Unity's experimental Input System (UnityEngine.Experimental.Input), not Unity itself: assets load from JSON, and the host raises the actions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine.Experimental.Input.Utilities;

namespace UnityEngine.Experimental.Input
{
    public abstract class InputActionAssetReference(InputActionAsset asset = null)
    {
        public InputActionAsset asset { get; protected set; } = asset;
        public void Enable() => asset.maps.ForEach(m => m.Enable());
        public void Disable() => asset.maps.ForEach(m => m.Disable());
        public abstract void MakePrivateCopyOfActions();
    }

    public class InputActionAsset : ScriptableObject
    {
        static JsonSerializerOptions options = new() { IncludeFields = true };
        public List<InputActionMap> maps;
        public ReadOnlyArray<InputControlScheme> controlSchemes;
        public static InputActionAsset FromJson(string json) => JsonSerializer.Deserialize<InputActionAsset>(json, options);
        internal static T Copy<T>(T value) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, options), options);
        internal override Object Clone() => Copy(this);
        public InputActionMap GetActionMap(string name) => maps.First(m => m.name == name);
        public int GetControlSchemeIndex(string name) => controlSchemes.FindIndex(s => s.name == name);
    }

    public class InputActionMap
    {
        public string name;
        public List<InputAction> actions;
        public bool enabled { get; private set; }
        public InputAction GetAction(string name) => actions.First(a => a.name == name);
        public void Enable() => Set(true);
        public void Disable() => Set(false);
        public InputActionMap Clone() => InputActionAsset.Copy(this);

        void Set(bool value)
        {
            enabled = value;
            actions.ForEach(a => a.enabled = value);
        }
    }

    public class InputAction
    {
        public string name;
        public bool enabled { get; internal set; }
        public event Action<CallbackContext> performed;

        /// <summary>
        /// Raise does not exist in Unity's Input System; here the host calls it in place of a
        /// device, and it reaches performed handlers only while the action is enabled.
        /// </summary>
        public void Raise(object value)
        {
            if (enabled)
                performed?.Invoke(new CallbackContext { value = value });
        }

        public struct CallbackContext
        {
            internal object value;
            public T ReadValue<T>() => (T)value;
        }
    }

    public struct InputControlScheme
    {
        public string name;
    }
}
