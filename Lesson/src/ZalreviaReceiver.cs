/*
 * Accepts keys whose tags overlap allowedTags, and can be limited to one key at a time or to
 * physics collisions only. When it accepts a key, it records the key, raises onKeyFitted with the
 * key, ray and button, and starts two tweens on the key. The first goes to initFit, and the second
 * goes to endFit after timeToInitFit. Keys report their removal through KeyRemoved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class ZalreviaReceiver : MonoBehaviour
{
    public List<string> 			allowedTags;

    public Transform 				initFit;
    public Transform 				endFit;

    List<ZalreviaKey>					currKeys;

    public bool						allowMultipleKeys;
    public bool						allowOnlyRigidBodyFits;

    [Tooltip("After the initial fit, move closer to the end fit, before making the final fit.")]
    public float                     timeToInitFit = 0.2f;
    [Tooltip("After the end fit, move closer to the center of the ZalreviaReceiver.")]
    public float                     timeToEndFit = 0.5f;
    public bool                     allowKeyRemove = true;

    public ZalreviaKeyFittedEvent 			onKeyFitted;

    // Use this for initialization
    void Start()
    {
        // The list is created here, which is why NumberOfKeysBeingHeld guards against being called
        // before Start.
        currKeys = new List<ZalreviaKey>();

        if(initFit == null)
            initFit = transform;
        if(endFit == null)
            endFit = transform;
    }


    public bool TryToSetKey(ZalreviaKey key, Ray ray, int button, bool rigidBodyFit = false)
    {
        // The checks run in order: capacity, then the physics-only limit, then tag overlap. Any
        // key tag found in allowedTags passes.
        if(allowMultipleKeys == false && currKeys.Count > 0)
        {
            return false;
        }

        if(allowOnlyRigidBodyFits == true && rigidBodyFit == false)
        {
            return false;
        }

        bool passedTagCheck = false;
        foreach(string tag in key.tags)
        {
            if(allowedTags.Contains(tag) == true)
                passedTagCheck = true;
        }
        if(passedTagCheck == false)
        {
            return false;
        }


        currKeys.Add(key);

        if(onKeyFitted != null)
            onKeyFitted.Invoke(key,ray,button);

        // These run on the key, so its StopAllCoroutines on pickup cancels them. Both start now,
        // and the second waits timeToInitFit first. Passing !allowKeyRemove makes the key keep the
        // fit point's parent.
        key.StartCoroutine(key.MoveKeyTowardsTarget(initFit,0,timeToInitFit,!allowKeyRemove));
        key.StartCoroutine(key.MoveKeyTowardsTarget(endFit,timeToInitFit,timeToEndFit,!allowKeyRemove));

        return true;
    }



    public void KeyRemoved(ZalreviaKey key)
    {
        // Removes one occurrence; a key that is not in the list is ignored.
        currKeys.Remove(key);
    }

    public void RegisterKeyFitListener(UnityAction<ZalreviaKey,Ray,int> listener)
    {
        if(onKeyFitted == null)
            onKeyFitted = new ZalreviaKeyFittedEvent();

        onKeyFitted.AddListener(listener);
    }

    public int NumberOfKeysBeingHeld()
    {
        if(currKeys == null)
            return 0;
        return currKeys.Count;
    }
}

/// <summary>
/// A concrete subclass, so the generic UnityEvent can be serialized and shown in the inspector.
/// </summary>
[System.Serializable]
public class ZalreviaKeyFittedEvent : UnityEvent<ZalreviaKey,Ray,int>{}
