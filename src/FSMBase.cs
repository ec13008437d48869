using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A state machine whose states are names: state "jump" runs jump_Enter, jump_Update and jump_Exit,
/// found on the form's own class first, then on its bases, private ones included.
/// </summary>
public class FSMBase : MonoBehaviour
{
    static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

    string _activeState;

    /// <summary>
    /// Seconds spent in the current state; it starts again from 0 at each change.
    /// </summary>
    public float Timer { get; set; }

    public string ActiveState
    {
        get
        {
            return _activeState;
        }
        set
        {
            if (_activeState != null)
                callState(_activeState + "_Exit");
            _activeState = value;
            Timer = 0;
            // A state set from inside this Enter runs its own Exit and Enter here, and wins.
            callState(value + "_Enter");
        }
    }

    protected virtual string DefaultState { get { return "idle"; } }

    protected virtual void Awake()
    {
    }

    protected virtual void Init()
    {
    }

    protected void Start()
    {
        Init();
        ActiveState = DefaultState;
    }

    protected virtual void Update()
    {
        Timer += Time.deltaTime;
        if (_activeState != null)
            callState(_activeState + "_Update");
    }

    void callState(string name)
    {
        Type type = GetType();
        string key = type.FullName + "." + name;
        MethodInfo method;
        if (!_methods.TryGetValue(key, out method))
        {
            // The most derived class wins, so a form can replace a state of its base.
            for (Type t = type; t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            _methods[key] = method;
        }
        if (method != null)
            method.Invoke(this, null);
    }
}
