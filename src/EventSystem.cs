/*
 * Provides a scene-wide event bus keyed by EventKey, reached through a lazily found singleton
 * component. Parameterless listeners share one UnityEvent per key. Listeners that take one
 * argument are grouped per key into a list that holds one GenericUnityEvent<T> for each argument
 * type. StartListening creates the dictionary entries on demand, TriggerEvent invokes whatever
 * matches the key and type, and StopListening only removes listeners. Because every call goes
 * through the instance property, the first use searches the scene for the component and
 * initialises both dictionaries.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

public class EventSystem : MonoBehaviour
{
    [System.Serializable]
    public class GenericUnityEvent<T> : UnityEvent<T> {}

    /// <summary>
    /// One UnityEvent per key for parameterless listeners; an entry is never removed, even after
    /// its last listener is gone.
    /// </summary>
    public Dictionary<EventKey, UnityEvent> events;
    /// <summary>
    /// For each key, a list of GenericUnityEvent&lt;T&gt; objects stored as object, with at most
    /// one per argument type, because StartListening&lt;T&gt; reuses an existing entry of the same
    /// type before adding a new one.
    /// </summary>
    public Dictionary<EventKey, List<object>> eventsWithParam;

    // Singleton для EventSystem
    private static EventSystem eventSystem;
    /// <summary>
    /// On first access it searches the scene and runs Init on what it finds; if nothing is found it
    /// logs an error and returns null, so later dictionary accesses through it will throw.
    /// </summary>
    public static EventSystem instance
    {
        get
        {
            if (!eventSystem)
            {
                eventSystem = FindObjectOfType<EventSystem>();

                if (!eventSystem)
                {
                    Debug.LogError("На сцене должен быть один GameObject с этим скриптом");
                }
                else
                {
                    eventSystem.Init();
                }
            }
            return eventSystem;
        }
    }

    /// <summary>
    /// Creates only the dictionaries that are still null, so contents already present are kept.
    /// </summary>
    void Init()
    {//создаем словарик
        if (events == null)
        {
            events = new Dictionary<EventKey, UnityEvent>();
        }
        if (eventsWithParam == null)
        {
            eventsWithParam = new Dictionary<EventKey, List<object>>();
        }
    }

    /* слушание события с одним параметром
        ключ - слушаемое событие, нужно всить заглушку обработчика
    */
    public static void StartListening<T>(EventKey eventName, UnityAction<T> listener)
    {
        GenericUnityEvent<T> eventEx = null;
        List<object> events = null;

        if (instance.eventsWithParam.TryGetValue(eventName, out events))
        {
            foreach (var item in events)
            {
                // Matching is on the exact runtime type, so for a given key listeners for int and
                // for float end up in two separate events in the same list.
                if (item.GetType().Equals(typeof(GenericUnityEvent<T>)))
                {
                    eventEx = (GenericUnityEvent<T>)item;
                    eventEx.AddListener(listener);
                    return;
                }
            }

            eventEx = new GenericUnityEvent<T>();
            eventEx.AddListener(listener);
            events.Add(eventEx);
        }
        else
        {
            eventEx = new GenericUnityEvent<T>();
            eventEx.AddListener(listener);

            List<object> newEvents = new List<object>();
            newEvents.Add(eventEx);

            instance.eventsWithParam.Add(eventName, newEvents);
        }
    }

    /* слушание событие без параметров
    ключ - слушаемое событие, нужно всить заглушку обработчика
    */
    public static void StartListening(EventKey eventName, UnityAction listener)
    {
        UnityEvent eventEx = null;
        if (instance.events.TryGetValue(eventName, out eventEx))
        {
            eventEx.AddListener(listener);
        }
        else
        {
            eventEx = new UnityEvent();
            eventEx.AddListener(listener);
            instance.events.Add(eventName, eventEx);
        }
    }

    /* не слушать событие с одним параметром
    ключ - слушаемое событие, нужно всить заглушку обработчика
    */
    public static void StopListening<T>(EventKey eventName, UnityAction<T> listener)
    {
        // Returns early if the singleton was never resolved, so unsubscribing, for example from
        // OnDisable during teardown, never starts a scene search.
        if (eventSystem == null) return;

        List<object> eventsEx = null;

        if (instance.eventsWithParam.TryGetValue(eventName, out eventsEx))
        {
            foreach (var item in eventsEx)
            {
                if (item.GetType().Equals(typeof(GenericUnityEvent<T>)))
                {
                    GenericUnityEvent<T> eventEx = (GenericUnityEvent<T>)item;
                    eventEx.RemoveListener(listener);
                }
            }
        }
    }

    /*
    не слушать определенное событие
    ключ - событие, которое нужно исключить из списка
    */
    public static void StopListening(EventKey eventName, UnityAction listener)
    {
        if (eventSystem == null) return;

        UnityEvent eventEx = null;
        if (instance.events.TryGetValue(eventName, out eventEx))
        {
            eventEx.RemoveListener(listener);
        }
    }

    /*
        вые... событие без параметров
        ключ - событие, которое нужно вызвать, в любом скрипте где нужно вызывать событие без параметров
    */
    public static void TriggerEvent(EventKey eventName)
    {
        UnityEvent eventEx = null;
        // Only a missing key is logged; a key whose listeners were all removed still invokes its
        // empty event silently.
        if (instance.events.TryGetValue(eventName, out eventEx))
        {
            eventEx.Invoke();
        }
        else
        {
            Debug.Log("Ну ты мудила, вызвал событие, а подписчиков на него нет...");
        }
    }

    /*
        вые... событие c одним параметром
        ключ - событие, которое нужно вызвать, в любом скрипте где нужно вызывать событие с одним параметром типа T
    */
    public static void TriggerEvent<T>(EventKey eventName, T arg)
    {
        List<object> eventsEx = null;

        // If the key exists but no entry matches T, nothing is invoked and nothing is logged.
        if (instance.eventsWithParam.TryGetValue(eventName, out eventsEx))
        {
            foreach (var item in eventsEx)
            {
                // T comes from the caller's compile-time type, so TriggerEvent(key, 5) reaches
                // UnityAction<int> listeners while TriggerEvent<object>(key, 5) does not.
                if (item.GetType().Equals(typeof(GenericUnityEvent<T>)))
                {
                    GenericUnityEvent<T> eventEx = (GenericUnityEvent<T>)item;
                    eventEx.Invoke(arg);
                }
            }

        }
        else
        {
            Debug.Log("Ну ты еблан, нет же подписчиков на событие - " + eventName);
        }

    }
}
