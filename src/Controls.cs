/*
 * Wraps an input action asset and exposes its "Paguro" action map with the Movement and Use
 * actions, plus the Gamepad and Keyboard control schemes. Actions are looked up by name on the
 * first read of Paguro and cached in fields. SetAsset clears that cache when the asset changes, so
 * the next read of Paguro looks them up in the new asset. Scheme indices are cached separately on
 * their first read.
 */
using System;
using UnityEngine;
using UnityEngine.Experimental.Input;
using UnityEngine.Experimental.Input.Utilities;


[Serializable]
public class Controls : InputActionAssetReference
{
    private bool m_Initialized;
    private InputActionMap m_Paguro;
    private InputAction m_Paguro_Movement;
    private InputAction m_Paguro_Use;
    private int m_GamepadSchemeIndex = -1;
    private int m_KeyboardSchemeIndex = -1;
    public Controls()
    {
    }
 
    public Controls(InputActionAsset asset)
        : base(asset)
    {
    }
 
    /// <summary>
    /// The asset must contain a map named "Paguro" with actions "Movement" and "Use", since lookups
    /// are by those names.
    /// </summary>
    private void Initialize()
    {
        // Paguro
        m_Paguro = asset.GetActionMap("Paguro");
        m_Paguro_Movement = m_Paguro.GetAction("Movement");
        m_Paguro_Use = m_Paguro.GetAction("Use");
        m_Initialized = true;
    }
 
    private void Uninitialize()
    {
        m_Paguro = null;
        m_Paguro_Movement = null;
        m_Paguro_Use = null;
        m_Initialized = false;
    }
 
    /// <summary>
    /// Returns early for the same asset so cached actions stay valid; otherwise it drops them so
    /// Paguro looks them up again in newAsset.
    /// </summary>
    public void SetAsset(InputActionAsset newAsset)
    {
        if (newAsset == asset)
            return;
        if (m_Initialized)
            Uninitialize();
        asset = newAsset;
    }
 
    /// <summary>
    /// Clones the asset with ScriptableObject.Instantiate and switches to the clone, so later
    /// changes go to the copy, not the shared asset.
    /// </summary>
    public override void MakePrivateCopyOfActions()
    {
        SetAsset(ScriptableObject.Instantiate(asset));
    }
 
    /// <summary>
    /// Holds only the wrapper and reads its fields on every call, so a struct obtained before
    /// SetAsset sees null actions until Paguro is read again.
    /// </summary>
    public struct PaguroActions
    {
        private Controls m_Wrapper;
        public PaguroActions(Controls wrapper) { m_Wrapper = wrapper; }
        public InputAction @Movement { get { return m_Wrapper.m_Paguro_Movement; } }
        public InputAction @Use { get { return m_Wrapper.m_Paguro_Use; } }
        public InputActionMap Get() { return m_Wrapper.m_Paguro; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        public bool enabled { get { return Get().enabled; } }
        public InputActionMap Clone() { return Get().Clone(); }
        public static implicit operator InputActionMap(PaguroActions set) { return set.Get(); }
    }
 
    public PaguroActions @Paguro
    {
        get
        {
            if (!m_Initialized) Initialize();
            return new PaguroActions(this);
        }
    }
 
    public InputControlScheme GamepadScheme
    {
        get
        {
            // -1 means not yet looked up; the index is fetched by name once and then reused.
            if (m_GamepadSchemeIndex == -1) m_GamepadSchemeIndex = asset.GetControlSchemeIndex("Gamepad");
            return asset.controlSchemes[m_GamepadSchemeIndex];
        }
    }
 
    public InputControlScheme KeyboardScheme
    {
        get
        {
            if (m_KeyboardSchemeIndex == -1) m_KeyboardSchemeIndex = asset.GetControlSchemeIndex("Keyboard");
            return asset.controlSchemes[m_KeyboardSchemeIndex];
        }
    }
}
