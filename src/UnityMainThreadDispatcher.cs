/*
 * Lets any thread queue work that a single persistent instance runs on Unity's main thread.
 * Callers lock a shared static queue to add items, and Update drains it under the same lock,
 * starting each item as a coroutine. Instance throws until Awake has registered an instance.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UnityMainThreadDispatcher : MonoBehaviour {
    private static readonly Queue<Action> _executionQueue = new Queue<Action>();

    private static UnityMainThreadDispatcher current = null;

    public void Update() {
        lock(_executionQueue) {
            while (_executionQueue.Count > 0) {
                _executionQueue.Dequeue().Invoke();
            }
        }
    }

    public void Enqueue(IEnumerator action) {
        lock (_executionQueue) {
            // The coroutine starts later, when Update dequeues this closure on the main thread.
            _executionQueue.Enqueue(() => {
                StartCoroutine(action);
            });
        }
    }

    public void Enqueue(System.Action action){
        Enqueue(ActionWrapper(action));
    }
    IEnumerator ActionWrapper(System.Action action) {
        // The action runs synchronously as StartCoroutine begins, and the yield makes this method
        // a valid coroutine.
        action();
        yield return null;
    }


    public static UnityMainThreadDispatcher Instance() {
        if (current == null) {
            throw new System.Exception("UnityMainThreadDispatcher could not find the UnityMainThreadDispatcher object. Please ensure you have added the MainThreadExecutor Prefab to your scene.");
        }
        return current;
    }


    void Awake() {
        if (current == null) {
            current = this;
            DontDestroyOnLoad(this.gameObject);
        } else {
            Destroy(this.gameObject); // singleton pattern
        }
    }

    void OnDestroy() {
        if (current == this) {
            current = null;
        }
    }
}
