using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Queues actions from any thread and runs them in Update on the main thread. Only the first
/// instance survives, and Run needs that instance to have already woken.
/// </summary>
public class MainThread : MonoBehaviour {

	static MainThread inst;

	static object queueLock = new object();

	Queue<Action> actions;

	void Awake() {
		if (inst == null) {
			inst = this;
			actions = new Queue<Action>();
		}
		else
			Destroy (gameObject);
	}


	// Update is called once per frame 
	//   Make sure to add MainThread to the main scene in the editor

	void Update() {

		// The whole queue is drained while the lock is held, so an action that calls Run waits on
		// a lock it already owns. Because the lock is reentrant it succeeds, and the new action
		// runs in the same frame.
		lock (queueLock) {
			while (actions.Count > 0) {
				actions.Dequeue().Invoke();
			}
		}
	}

	public static void Run(Action action) {

		if (action == null)
			return;

		lock (queueLock) {
			inst.actions.Enqueue(action);
		}
	}


}
