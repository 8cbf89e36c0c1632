/*
 * Makes an object into a key that the user can click, carry and drop into a ZalreviaReceiver.
 * Click down runs the pick-up events, cancels any running tweens and releases the current
 * receiver. Click up raycasts for the nearest receiver and asks it to take the key through
 * TryToSetKey, running the fit events if it succeeds. Otherwise the key tweens back to a marker
 * left at its start pose, or is thrown with physics. Thrown keys can also fit on collision, and
 * every event entry calls EnterStep on the StepSetupObj components of its listed GameObjects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Verifica se está sobre um receptor compatível: tagCompatible >> receptorAcceptsMultiple(new key or no key) >> fit()
/// </summary>
public class ZalreviaKey : MonoBehaviour
{
    public List<string>                         tags;
    public bool                                 allowRigidBodyThrow = false;
    public bool                                 hideLaserWhenHeld = false;

    // Empty unless throwing is allowed; a key thrown or falling without it has no recorded path.
    List<Vector3>                               lastPositions = new List<Vector3>();
    List<Quaternion>                            lastRotations = new List<Quaternion>();
    /// <summary>
    /// The newest pose is kept at index 0, so with framesToRecord at 4 the lists hold at most the
    /// last four frames' poses, with the oldest last.
    /// </summary>
    int                                         framesToRecord = 4;

    Transform                                   originalPlace;
    Transform                                   originalParent;
    public ZalreviaReceiver                          myReceiver;

    Collider                                    myCollider;
    Rigidbody                                   myRigidBody;

    [Tooltip("Move to the closest fit position close to the fit position, before making the final fit.")]
    public float                                moveTweenTime = 0.5f;

    public float                                timeToReturnAfterThrow = 3.0f;
    Coroutine                                   returnAfterThrow;
    /// <summary>
    /// Multiplies the averaged per-frame displacement before it is divided by mass;
    /// maxThrowVelocity then caps the result.
    /// </summary>
    float                                       userForce = 60;
    float                                       maxThrowVelocity = 15;

    public bool                                 pullToHand = true;

    public bool                                 returnToOriginal = true;

    public OnKeyFitEvents[]                     fitEvents;
    public OnKeyRemoveEvents[]                  removeEvents;
    public OnKeyPickedUpEvents[]                keyPickedUpEvents;

    // Use this for initialization
    void Start()
    {
        originalParent = transform.parent;

        DragGOWithinBounds dragScript = gameObject.GetComponent<DragGOWithinBounds>();
        // Without the drag script's move collider there is nothing to register clicks on, so the
        // key disables itself before it creates its marker or listeners.
        if(dragScript == null || dragScript.myMoveCollider == null)
        {
            Debug.LogError("Improperly setup ZalreviaKey, disabling self. (DragGOWithinBounds with moveCollider is required for keys)");
            enabled = false;
            return;
        }

        myCollider = dragScript.myMoveCollider;

        myRigidBody = gameObject.GetComponent<Rigidbody>();

        // An empty marker object placed as a sibling with the key's start pose. Return tweens aim
        // at it, and OnDestroy removes it.
        GameObject originalPlaceObj = new GameObject(gameObject.name + "_OriginalPlace");
        originalPlace = originalPlaceObj.transform;
        originalPlace.transform.parent = transform.parent;
        originalPlace.transform.localScale = transform.localScale;
        originalPlace.transform.rotation = transform.rotation;
        originalPlace.transform.localPosition = transform.localPosition;
        
        InputManager.RegisterClickInputListener(myCollider, clickDownListener: KeyPickedByUser, clickUpListener: KeyReleasedByUser);

        if(allowRigidBodyThrow == true)
        {
            lastPositions = new List<Vector3>();
            lastRotations = new List<Quaternion>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(allowRigidBodyThrow == true)
        {
            lastPositions.Insert(0,transform.position);
            lastRotations.Insert(0,transform.rotation);
            while(lastPositions.Count > framesToRecord)
            {
                lastPositions.RemoveAt(framesToRecord); //se a framesToRecord for grande, pode ser ineficiente
                lastRotations.RemoveAt(framesToRecord);
            }
        }
    }


    public void OnCollisionEnter(Collision collision)
    {
        // Only a non-kinematic body, that is a thrown or falling key, can fit by collision. The
        // ray runs from the current position toward the oldest recorded position, or toward the
        // world origin when nothing was recorded. It passes rigidBodyFit as true, so receivers
        // that accept only rigid-body fits can take the key.
        if(myRigidBody.isKinematic == false)
        {
            ZalreviaReceiver receiver = collision.gameObject.GetComponent<ZalreviaReceiver>();
            if(receiver != null)
            {
                Vector3 lastPosition = Vector3.zero;
                if(lastPositions.Count != 0)
                    lastPosition = lastPositions[lastPositions.Count-1];

                bool success = receiver.TryToSetKey(this, new Ray(transform.position, lastPosition - transform.position), 0, rigidBodyFit : true);

                if(success == true)
                {
                    myReceiver = receiver;
                    // A fitted key no longer returns from its throw.
                    if(returnAfterThrow != null)
                        StopCoroutine(returnAfterThrow);

                    foreach(OnKeyFitEvents fitEvent in fitEvents)
                    {
                        if(myReceiver.allowedTags.Contains(fitEvent.requiredReceiverTag) == true)
                        {
                            foreach(GameObject SSObj in fitEvent.SSToExecuteEnter)
                            {
                                StepSetupObj[] setupScripts = SSObj.GetComponents<StepSetupObj>();
                                foreach(StepSetupObj script in setupScripts)
                                    script.EnterStep();
                            }
                        }
                    }
                }
            }
        }
    }

    void KeyPickedByUser(Ray ray, int button, string axis)
    {
        foreach(OnKeyPickedUpEvents pickUpEvt in keyPickedUpEvents)
        {
            foreach(GameObject SSObj in pickUpEvt.SSToExecuteEnter)
            {
                StepSetupObj[] setupScripts = SSObj.GetComponents<StepSetupObj>();
                foreach(StepSetupObj script in setupScripts)
                    script.EnterStep();
            }
        }

        // Stops return and fit tweens, including the ones a receiver started on this key, so a key
        // that is grabbed is not pulled away.
        StopAllCoroutines();

        if(allowRigidBodyThrow == true)
        {
            lastPositions.Clear();
            lastRotations.Clear();

            if(myRigidBody != null)
            {
                // The key is kinematic while held, so the hand moves it rather than physics. The
                // pose history restarts, so a throw uses only the movement since this grab.
                myRigidBody.isKinematic = true;
                myRigidBody.velocity = Vector3.zero;
            }
        }

        if(myReceiver != null)
        {
            // Remove events are matched against this receiver's tags, so the reference is cleared
            // only after they run.
            myReceiver.KeyRemoved(this);

            foreach(OnKeyRemoveEvents removeEvt in removeEvents)
            {
                if(myReceiver.allowedTags.Contains(removeEvt.requiredReceiverTag) == true)
                {
                    foreach(GameObject SSObj in removeEvt.SSToExecuteEnter)
                    {
                        StepSetupObj[] setupScripts = SSObj.GetComponents<StepSetupObj>();
                        foreach(StepSetupObj script in setupScripts)
                            script.EnterStep();
                    }
                }
            }

            myReceiver = null;
        }
    }

    void KeyReleasedByUser(Ray ray, int button, string axis)
    {
        ZalreviaReceiver receiver = CheckIfReceiverHit(ray);

        if(receiver == null)
        {
            //main ray failed, try again from the camera
            Ray myRay = new Ray(MainCameraManager.mainCam.transform.position, transform.position - MainCameraManager.mainCam.transform.position);
            receiver = CheckIfReceiverHit(myRay);
        }


        if(receiver != null)
        {
            bool success = receiver.TryToSetKey(this,ray,button);

            if(success == true)
            {
                myReceiver = receiver;

                foreach(OnKeyFitEvents fitEvent in fitEvents)
                {
                    if(myReceiver.allowedTags.Contains(fitEvent.requiredReceiverTag) == true)
                    {
                        foreach(GameObject SSObj in fitEvent.SSToExecuteEnter)
                        {
                            StepSetupObj[] setupScripts = SSObj.GetComponents<StepSetupObj>();
                            foreach(StepSetupObj script in setupScripts)
                                script.EnterStep();
                        }
                    }
                }
            }
            else
            {
                // Whether it was refused or missed, a non-throwable key with returnToOriginal
                // tweens straight home. Every other case goes through ThrowObjectByUser, which
                // still schedules a return when timeToReturnAfterThrow is positive, even with
                // returnToOriginal false.
                if(allowRigidBodyThrow == false && returnToOriginal == true)
                    StartCoroutine(MoveKeyTowardsTarget(originalPlace,0.0f,moveTweenTime,false));
                else
                    ThrowObjectByUser();
            }
        }
        else
        {
            if(allowRigidBodyThrow == false && returnToOriginal == true)
                StartCoroutine(MoveKeyTowardsTarget(originalPlace,0.0f,moveTweenTime,false));
            else
                ThrowObjectByUser();
        }
    }


    void ThrowObjectByUser()
    {
        if(myRigidBody != null)
        {
            myRigidBody.isKinematic = false;
            // The differences add up to the newest minus the oldest position, which is then
            // divided by the number of gaps. Poses at z 3, 2, 1 and 0 give (0,0,3)/3 = (0,0,1) per
            // frame. Times 60 over a mass of 1 that is 60, which is capped to 15. With fewer than
            // two poses, as when throwing is off, the body is released with its current velocity.
            if(lastPositions.Count >= 2)
            {
                Vector3 myVelocity = Vector3.zero;
                for(int i = 0 ; i < lastPositions.Count-1 ; i++)
                {
                    myVelocity = myVelocity + (lastPositions[i] - lastPositions[i+1]);
                }
                myVelocity /= (lastPositions.Count-1);
                myRigidBody.velocity = myVelocity * userForce / myRigidBody.mass;

                if(myRigidBody.velocity.magnitude > maxThrowVelocity)
                    myRigidBody.velocity = myRigidBody.velocity.normalized * maxThrowVelocity;
            }
        }

        if(timeToReturnAfterThrow > 0.0f)
            returnAfterThrow = StartCoroutine(MoveKeyTowardsTarget(originalPlace,timeToReturnAfterThrow,moveTweenTime,false));
    }

    ZalreviaReceiver CheckIfReceiverHit(Ray ray)
    {
        float minDist = float.MaxValue;
        ZalreviaReceiver finalRecv = null;

        // RaycastAll returns hits in no set order, so the closest matching hit is tracked by
        // distance. Disabled colliders, inactive objects and objects without a receiver are
        // skipped.
        RaycastHit[] colHits = Physics.RaycastAll(ray);
        foreach(RaycastHit hitInfo in colHits)
        {
            if(hitInfo.collider.enabled == true && hitInfo.collider.gameObject.activeInHierarchy == true &&
                hitInfo.collider.gameObject.GetComponent<ZalreviaReceiver>() != null && hitInfo.distance < minDist)
            {
                minDist = hitInfo.distance;
                finalRecv = hitInfo.collider.gameObject.GetComponent<ZalreviaReceiver>();
            }
        }
        return finalRecv;
    }

    public IEnumerator MoveKeyTowardsTarget(Transform target, float delay, float time, bool keepParent = false)
    {
        // WaitForSeconds yields at least one frame even with zero delay. So code that runs after
        // StartCoroutine, such as the caller of TryToSetKey setting myReceiver, runs before the
        // collider is disabled.
        yield return new WaitForSeconds(delay);
        myCollider.enabled = false;

        // Taking the target's parent, and setting it again every frame, makes the key follow that
        // parent while it moves.
        transform.parent = target.parent;

        Vector3 initPos = transform.position;
        Vector3 initScale = transform.localScale;
        Vector3 initRot = transform.eulerAngles;

        if(myRigidBody != null)
        {
            myRigidBody.isKinematic = true;
            myRigidBody.velocity = Vector3.zero;
        }

        float tween = time; // if tween < 0 means its complete
        // A zero time skips the loop and snaps straight to the target. Position, scale and Euler
        // angles move in a straight line, so with time 0.5 and a 0.1 s frame the first step covers
        // 20%.
        while(tween > 0)
        {
            yield return null;

            transform.parent = target.parent;

            tween -= Time.deltaTime;
            float perc = (time-tween)/time;

            transform.position = initPos + (target.position - initPos) * perc;
            transform.localScale = initScale + (target.localScale - initScale) * perc;
            transform.eulerAngles = initRot + (target.eulerAngles - initRot) * perc;
        }

        // The last frame can step past zero, so the exact target pose is set afterwards.
        transform.position = target.position;
        transform.localScale = target.localScale;
        transform.eulerAngles = target.eulerAngles;

        // The collider, which is off during the move, comes back only when the key is free or its
        // receiver allows removal. A key fitted where removal is not allowed stays unclickable.
        if(myReceiver == null || myReceiver.allowKeyRemove == true)
            myCollider.enabled = true;

        // With keepParent true the key stays under the target's parent; receivers pass true when
        // removal is not allowed.
        if(keepParent == false)
            transform.parent = originalParent;
    }

    //used to imediately remove a key by instruction
    public void RemoveKey()
    {
        //check if has a receiver
        if(myReceiver != null)
        {
            // Runs the same release and remove-event sequence as a user pickup, followed by a
            // tween back to the start marker. A key that is not in a receiver is left where it is.
            myReceiver.KeyRemoved(this);

            foreach(OnKeyRemoveEvents removeEvt in removeEvents)
            {
                if(myReceiver.allowedTags.Contains(removeEvt.requiredReceiverTag) == true)
                {
                    foreach(GameObject SSObj in removeEvt.SSToExecuteEnter)
                    {
                        StepSetupObj[] setupScripts = SSObj.GetComponents<StepSetupObj>();
                        foreach(StepSetupObj script in setupScripts)
                            script.EnterStep();
                    }
                }
            }

            myReceiver = null;
            StartCoroutine(MoveKeyTowardsTarget(originalPlace,0.0f,moveTweenTime,false));
        }
    }

    void OnDestroy()
    {
        if(originalPlace != null)
            Destroy(originalPlace.gameObject);
    }
}

/// <summary>
/// A fit entry fires only when its requiredReceiverTag is among the receiving object's allowedTags,
/// and several entries can fire for one fit.
/// </summary>
[System.Serializable]
public class OnKeyFitEvents{

    public string requiredReceiverTag;
    public GameObject[] SSToExecuteEnter;
}

/// <summary>
/// Matched against the receiver being left, in the same way as fit entries.
/// </summary>
[System.Serializable]
public class OnKeyRemoveEvents{

    public string requiredReceiverTag;
    public GameObject[] SSToExecuteEnter;
}

/// <summary>
/// Has no tag, so every entry fires on every pickup, before any receiver is released.
/// </summary>
[System.Serializable]
public class OnKeyPickedUpEvents{
    public GameObject[] SSToExecuteEnter;
}
