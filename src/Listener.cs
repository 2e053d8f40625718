/*
 * Base for components that receive named notifications. __Init must be called by hand: it asks
 * Listeners() for names and, only when that is not null, registers this object in
 * Notifications.listeners under Name. Name falls back to the runtime type name when unset.
 */
using UnityEngine;

public class Listener : MonoBehaviour
{
    string _name;
    public string Name
    {
        get
        {
            if (string.IsNullOrEmpty(_name))
            {
                _name = this.GetType().Name;
            }
            return _name;
        }

        set
        {
            _name = value;
        }
    }

    // 当前监听内容
    [HideInInspector]
    public string[] notificationNames;

    // 做个初始化标记,手动调用
    public void __Init()
    {
        notificationNames = Listeners();

        // The base Listeners returns null, so subclasses that do not override it are never
        // registered.
        if (notificationNames == null)
        {
            return;
        }

        // The first object registered under a Name is kept; later ones with the same Name are not
        // added.
        if (!Notifications.listeners.ContainsKey(Name))
        {
            Notifications.listeners.Add(Name, this);
        }
    }

    public virtual string[] Listeners()
    {
        return null;
    }
    public virtual void HandleNotifications(string notificationName, params object[] data)
    {
    }
}
